/*
 * Builds a byte buffer in which AddString and AddInt append to one shared list in call order, so
 * fields come back out only in that same order.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class StructType
{
    public const int TYPE_INT = 4;
    public const int TYPE_STRING = 1;
}
public class EncoderStruct
{ 
    List<byte> m_bytes = new List<byte>();

    public EncoderStruct()
    {

    }

    public void AddString(string value)
    {
        // The length prefix is the UTF-8 byte count, not the character count: "ab" writes 4 prefix
        // bytes from AddInt and then 2 data bytes, 6 in all.
        int byteCount = Encoding.UTF8.GetByteCount(value);
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        AddInt(byteCount);
        m_bytes.AddRange(bytes);
    }

    public void AddInt(int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        m_bytes.AddRange(bytes);
    }

    public void AddFloat(float value)
    {
    }
}
