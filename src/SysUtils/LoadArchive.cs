/*
 * Walks a read position through a fixed window of a byte buffer, and each Read consumes bytes only
 * when it succeeds, so callers can test each result and stop at the first false. Compound reads
 * (strings, Vars, lists) remember where they started and restore that position on any failure, so
 * a truncated or unrecognised value leaves the archive where it was. Float and double are rebuilt
 * from the integer reads, and Var and VarList decoding is built on the primitive reads in the
 * layout StoreArchive produces.
 */
using System;
using System.Text;

namespace SysUtils
{
    /// <summary>
    /// Reads the values that StoreArchive writes, in the same order, from a byte buffer: numbers
    /// little-endian, strings as a byte count and UTF-8. Each Read returns false, leaving its
    /// target as it was, when the buffer has too few bytes left.
    /// </summary>
    public class LoadArchive
    {
        private readonly byte[] mData;
        private readonly int mEnd;
        private int mPos;

        public LoadArchive(byte[] data)
            : this(data, 0, data == null ? 0 : data.Length)
        {
        }

        public LoadArchive(byte[] data, int offset, int length)
        {
            // A null buffer becomes an empty one, so every read returns false instead of throwing.
            mData = data ?? new byte[0];
            mPos = offset;
            // The end is clipped to the buffer, so a length running past the array only shortens
            // the window; e.g. 10 bytes, offset 4, length 100 gives end 10 and 6 bytes left.
            mEnd = Math.Min(mData.Length, offset + length);
        }

        public int GetRemain()
        {
            return mEnd - mPos;
        }

        private bool Has(int count)
        {
            // The count >= 0 test matters for lengths taken from the data: a negative string
            // length would otherwise pass, since any remaining count is at least a negative
            // number.
            return count >= 0 && mEnd - mPos >= count;
        }

        public bool ReadInt8(ref byte value)
        {
            if (!Has(1)) return false;
            value = mData[mPos++];
            return true;
        }

        public bool ReadInt(ref int value)
        {
            if (!Has(4)) return false;
            // BitConverter reads in machine order; the swap below makes the value little-endian
            // everywhere, so bytes 01 00 00 00 give 1.
            value = BitConverter.ToInt32(mData, mPos);
            if (!BitConverter.IsLittleEndian) value = System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(value);
            mPos += 4;
            return true;
        }

        public bool ReadInt64(ref long value)
        {
            if (!Has(8)) return false;
            value = BitConverter.ToInt64(mData, mPos);
            if (!BitConverter.IsLittleEndian) value = System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(value);
            mPos += 8;
            return true;
        }

        public bool ReadFloat(ref float value)
        {
            int bits = 0;
            if (!ReadInt(ref bits)) return false;
            // The bits are reinterpreted, not converted, so the value comes back exactly as
            // written, NaN and infinities included.
            value = BitConverter.Int32BitsToSingle(bits);
            return true;
        }

        public bool ReadDouble(ref double value)
        {
            long bits = 0;
            if (!ReadInt64(ref bits)) return false;
            value = BitConverter.Int64BitsToDouble(bits);
            return true;
        }

        public bool ReadString(ref string value)
        {
            int start = mPos;
            int len = 0;
            // A length of 0 yields an empty string; the length counts UTF-8 bytes, not characters.
            if (!ReadInt(ref len)) return false;
            if (!Has(len))
            {
                // Rewinds over the length prefix too: with 6 bytes left and a length of 5, four
                // bytes are read, only 2 remain, and the position returns to start.
                mPos = start;
                return false;
            }
            value = Encoding.UTF8.GetString(mData, mPos, len);
            mPos += len;
            return true;
        }

        public bool ReadObject(ref ObjectID value)
        {
            // Both halves are checked up front, so the two reads below cannot fail and their
            // results need no test.
            if (!Has(8)) return false;
            int ident = 0, serial = 0;
            ReadInt(ref ident);
            ReadInt(ref serial);
            // The casts keep the bits, so a stored -1 becomes 4294967295.
            value = new ObjectID((uint)ident, (uint)serial);
            return true;
        }

        /// <summary>
        /// A type byte and then the value of that type.
        /// </summary>
        public bool ReadVar(ref Var value)
        {
            int start = mPos;
            byte type = 0;
            if (!ReadInt8(ref type)) return false;
            Var result = null;
            switch ((Var.VType)type)
            {
                case Var.VType.VTYPE_BOOL: { byte b = 0; if (ReadInt8(ref b)) result = Var.FromBool(b != 0); break; }
                case Var.VType.VTYPE_INT: { int i = 0; if (ReadInt(ref i)) result = Var.FromInt(i); break; }
                case Var.VType.VTYPE_INT64: { long l = 0; if (ReadInt64(ref l)) result = Var.FromInt64(l); break; }
                case Var.VType.VTYPE_FLOAT: { float f = 0; if (ReadFloat(ref f)) result = Var.FromFloat(f); break; }
                case Var.VType.VTYPE_DOUBLE: { double d = 0; if (ReadDouble(ref d)) result = Var.FromDouble(d); break; }
                case Var.VType.VTYPE_STRING: { string s = null; if (ReadString(ref s)) result = Var.FromString(s); break; }
                case Var.VType.VTYPE_WIDESTR: { string s = null; if (ReadString(ref s)) result = Var.FromWideStr(s); break; }
                case Var.VType.VTYPE_OBJECT: { ObjectID o = ObjectID.zero; if (ReadObject(ref o)) result = Var.FromObject(o); break; }
                // An unknown-type Var has no payload after its type byte.
                case Var.VType.VTYPE_UNKNOWN: result = new Var(); break;
            }
            // A type byte outside the enum reaches here with result null, as does a short payload;
            // both rewind over the type byte too.
            if (result == null)
            {
                mPos = start;
                return false;
            }
            value = result;
            return true;
        }

        /// <summary>
        /// A count and then that many values, appended to list.
        /// </summary>
        public bool ReadVarList(ref VarList list)
        {
            int start = mPos;
            int count = 0;
            if (!ReadInt(ref count) || count < 0)
            {
                mPos = start;
                return false;
            }
            // Values go into a scratch list first, so list gains nothing unless every value reads.
            VarList result = new VarList();
            for (int i = 0; i < count; i++)
            {
                Var v = null;
                if (!ReadVar(ref v))
                {
                    mPos = start;
                    return false;
                }
                result.AddVar(v);
            }
            // Entries already in a passed list are kept and the new ones appended; a null list is
            // replaced by a new one.
            if (list == null)
                list = new VarList();
            for (int i = 0; i < result.GetCount(); i++)
                list.AddVar(result.GetVar(i));
            return true;
        }
    }
}
