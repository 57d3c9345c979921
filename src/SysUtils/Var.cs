/*
 * Holds one value tagged by mType, stored in the field shared by its kind: bool, int and int64 in
 * mInt (bool as 0 or 1), float and double in mDouble, both string kinds in mString and identities
 * in mObject. The From factories set the tag and the matching field; the getters branch on the tag
 * to convert, so a value made as one number type can be read as another, and StoreArchive and
 * LoadArchive use the tag to pick the wire format.
 */
using System;

namespace SysUtils
{
    /// <summary>
    /// One typed value of a property, a record cell or a message argument. Getters convert between
    /// the number types; a getter of another kind gives its default.
    /// </summary>
    public class Var
    {
        public enum VType
        {
            VTYPE_UNKNOWN = 0,
            VTYPE_BOOL = 1,
            VTYPE_INT = 2,
            VTYPE_INT64 = 3,
            VTYPE_FLOAT = 4,
            VTYPE_DOUBLE = 5,
            VTYPE_STRING = 6,
            VTYPE_WIDESTR = 7,
            VTYPE_OBJECT = 8,
        }

        /// <summary>
        /// An empty value; callers hand it on as a default and receive a new Var in its place.
        /// </summary>
        public static Var zero = new Var();

        /// <summary>
        /// Holds a VType value; a new Var has 0, the unknown type.
        /// </summary>
        private int mType;
        private long mInt;
        private double mDouble;
        private string mString;
        private ObjectID mObject;

        public Var()
        {
        }

        public int Type
        {
            get { return mType; }
        }

        public static Var FromBool(bool value) { Var v = new Var(); v.mType = (int)VType.VTYPE_BOOL; v.mInt = value ? 1 : 0; return v; }
        public static Var FromInt(int value) { Var v = new Var(); v.mType = (int)VType.VTYPE_INT; v.mInt = value; return v; }
        public static Var FromInt64(long value) { Var v = new Var(); v.mType = (int)VType.VTYPE_INT64; v.mInt = value; return v; }
        /// <summary>
        /// A float is widened to double for storage; GetFloat narrows it back to the same float.
        /// </summary>
        public static Var FromFloat(float value) { Var v = new Var(); v.mType = (int)VType.VTYPE_FLOAT; v.mDouble = value; return v; }
        public static Var FromDouble(double value) { Var v = new Var(); v.mType = (int)VType.VTYPE_DOUBLE; v.mDouble = value; return v; }
        /// <summary>
        /// A null string is stored as empty, so GetString never returns null for a string Var made
        /// here.
        /// </summary>
        public static Var FromString(string value) { Var v = new Var(); v.mType = (int)VType.VTYPE_STRING; v.mString = value ?? string.Empty; return v; }
        public static Var FromWideStr(string value) { Var v = new Var(); v.mType = (int)VType.VTYPE_WIDESTR; v.mString = value ?? string.Empty; return v; }
        public static Var FromObject(ObjectID value) { Var v = new Var(); v.mType = (int)VType.VTYPE_OBJECT; v.mObject = value; return v; }

        private bool IsInteger
        {
            get { return mType == (int)VType.VTYPE_BOOL || mType == (int)VType.VTYPE_INT || mType == (int)VType.VTYPE_INT64; }
        }

        private bool IsReal
        {
            get { return mType == (int)VType.VTYPE_FLOAT || mType == (int)VType.VTYPE_DOUBLE; }
        }

        public bool GetBool()
        {
            if (IsInteger) return mInt != 0;
            if (IsReal) return mDouble != 0;
            return false;
        }

        public int GetInt()
        {
            // The cast truncates: an int64 of 4294967297 gives 1, a real 2.9 gives 2 and -2.9
            // gives -2.
            if (IsInteger) return (int)mInt;
            if (IsReal) return (int)mDouble;
            return 0;
        }

        public long GetInt64()
        {
            if (IsInteger) return mInt;
            if (IsReal) return (long)mDouble;
            return 0;
        }

        public float GetFloat()
        {
            if (IsReal) return (float)mDouble;
            if (IsInteger) return mInt;
            return 0f;
        }

        public double GetDouble()
        {
            if (IsReal) return mDouble;
            if (IsInteger) return mInt;
            return 0.0;
        }

        /// <summary>
        /// Strings of either kind; a number gives its invariant text, as the server's string
        /// columns are often read from number cells.
        /// </summary>
        public string GetString()
        {
            if (mType == (int)VType.VTYPE_STRING || mType == (int)VType.VTYPE_WIDESTR) return mString;
            // A bool yields "1" or "0", not "True" or "False".
            if (IsInteger) return mInt.ToString();
            if (IsReal) return mDouble.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (mType == (int)VType.VTYPE_OBJECT) return mObject.ToString();
            return string.Empty;
        }

        public string GetWideStr()
        {
            return GetString();
        }

        public ObjectID GetObject()
        {
            if (mType == (int)VType.VTYPE_OBJECT) return mObject;
            // Parses the dash form, so a string "5-7" gives (5, 7); text that does not parse gives
            // zero.
            if (mType == (int)VType.VTYPE_STRING || mType == (int)VType.VTYPE_WIDESTR) return ObjectID.FromString(mString);
            return ObjectID.zero;
        }

        public Var Clone()
        {
            // The shallow copy is independent, since every field is a value type or an immutable
            // string.
            return (Var)MemberwiseClone();
        }

        public override string ToString()
        {
            return GetString();
        }
    }
}
