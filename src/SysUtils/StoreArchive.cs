/*
 * Appends each value's bytes to one growing memory stream in call order; nothing marks where a
 * value ends, so the reader must make the same calls in the same order. GetData hands back a copy
 * of everything written so far, and writing may continue after it.
 */
using System;
using System.IO;
using System.Text;

namespace SysUtils
{
    /// <summary>
    /// Writes values for LoadArchive to read back in the same order: numbers little-endian,
    /// strings as a byte count and UTF-8, a Var as its type byte and value, a VarList as a count
    /// and its values.
    /// </summary>
    public class StoreArchive
    {
        private readonly MemoryStream mStream = new MemoryStream();

        public void WriteInt8(byte value)
        {
            mStream.WriteByte(value);
        }

        public void WriteInt(int value)
        {
            byte[] b = BitConverter.GetBytes(value);
            // GetBytes gives machine order; reversing on big-endian machines keeps the output
            // little-endian, so 1 is written as 01 00 00 00.
            if (!BitConverter.IsLittleEndian) Array.Reverse(b);
            mStream.Write(b, 0, 4);
        }

        public void WriteInt64(long value)
        {
            byte[] b = BitConverter.GetBytes(value);
            if (!BitConverter.IsLittleEndian) Array.Reverse(b);
            mStream.Write(b, 0, 8);
        }

        public void WriteFloat(float value)
        {
            WriteInt(BitConverter.SingleToInt32Bits(value));
        }

        public void WriteDouble(double value)
        {
            WriteInt64(BitConverter.DoubleToInt64Bits(value));
        }

        public void WriteString(string value)
        {
            // A null string is written as empty, so it reads back as "" rather than null; the
            // prefix counts bytes, so "é" gets length 2.
            byte[] b = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WriteInt(b.Length);
            mStream.Write(b, 0, b.Length);
        }

        public void WriteObject(ObjectID value)
        {
            // The casts keep the bit pattern, so identities above int.MaxValue survive the round
            // trip.
            WriteInt((int)value.m_nIdent);
            WriteInt((int)value.m_nSerial);
        }

        public void WriteVar(Var value)
        {
            // A null Var is written as Var.zero: its type byte alone, with no payload.
            if (value == null)
                value = Var.zero;
            // The unknown type has no case below, so for it only this byte is written.
            WriteInt8((byte)value.Type);
            switch ((Var.VType)value.Type)
            {
                case Var.VType.VTYPE_BOOL: WriteInt8((byte)(value.GetBool() ? 1 : 0)); break;
                case Var.VType.VTYPE_INT: WriteInt(value.GetInt()); break;
                case Var.VType.VTYPE_INT64: WriteInt64(value.GetInt64()); break;
                case Var.VType.VTYPE_FLOAT: WriteFloat(value.GetFloat()); break;
                case Var.VType.VTYPE_DOUBLE: WriteDouble(value.GetDouble()); break;
                case Var.VType.VTYPE_STRING:
                case Var.VType.VTYPE_WIDESTR: WriteString(value.GetString()); break;
                case Var.VType.VTYPE_OBJECT: WriteObject(value.GetObject()); break;
            }
        }

        public void WriteVarList(VarList list)
        {
            // A null list is written as an empty one, a count of 0.
            int count = list == null ? 0 : list.GetCount();
            WriteInt(count);
            for (int i = 0; i < count; i++)
                WriteVar(list.GetVar(i));
        }

        public int GetLength()
        {
            return (int)mStream.Length;
        }

        public byte[] GetData()
        {
            return mStream.ToArray();
        }
    }
}
