/*
 * A comparable pair of unsigned numbers used as a key: equality and hashing look at both fields,
 * parsing and formatting round-trip through the dash form, and a shared comparer lets hashed
 * collections compare keys through EqualTo.
 */
using System;
using System.Collections.Generic;

namespace SysUtils
{
    /// <summary>
    /// Identity of a server object: an index and a serial that tells reuses of the index apart.
    /// Both zero is the null identity. The text form is "index-serial".
    /// </summary>
    public struct ObjectID
    {
        public uint m_nIdent;
        public uint m_nSerial;

        public static readonly ObjectID zero = new ObjectID(0, 0);

        /// <summary>
        /// Dictionaries given this comparer call EqualTo directly instead of Equals(object), which
        /// would box every key.
        /// </summary>
        public static readonly IEqualityComparer<ObjectID> objectIDComparer = new ObjectIDComparer();

        public ObjectID(uint ident, uint serial)
        {
            m_nIdent = ident;
            m_nSerial = serial;
        }

        public bool IsNull()
        {
            return m_nIdent == 0 && m_nSerial == 0;
        }

        public bool EqualTo(ObjectID other)
        {
            return m_nIdent == other.m_nIdent && m_nSerial == other.m_nSerial;
        }

        /// <summary>
        /// Reads the text form; anything else gives the null identity.
        /// </summary>
        public static ObjectID FromString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return zero;
            // Splits at the first dash: "12-34" gives (12, 34), while "12-3-4", "-5" and "12-"
            // each fail a parse and give zero.
            int dash = value.IndexOf('-');
            uint ident, serial;
            if (dash < 0
                || !uint.TryParse(value.Substring(0, dash), out ident)
                || !uint.TryParse(value.Substring(dash + 1), out serial))
                return zero;
            return new ObjectID(ident, serial);
        }

        public override string ToString()
        {
            return m_nIdent + "-" + m_nSerial;
        }

        public override bool Equals(object obj)
        {
            // A null or non-ObjectID argument gives false.
            return obj is ObjectID && EqualTo((ObjectID)obj);
        }

        public override int GetHashCode()
        {
            // The multiply wraps in unsigned arithmetic before the XOR; (1, 2) hashes to 397 ^ 2 =
            // 399.
            return (int)(m_nIdent * 397 ^ m_nSerial);
        }

        public static bool operator ==(ObjectID a, ObjectID b)
        {
            return a.EqualTo(b);
        }

        public static bool operator !=(ObjectID a, ObjectID b)
        {
            return !a.EqualTo(b);
        }

        private class ObjectIDComparer : IEqualityComparer<ObjectID>
        {
            public bool Equals(ObjectID a, ObjectID b)
            {
                return a.EqualTo(b);
            }

            public int GetHashCode(ObjectID id)
            {
                return id.GetHashCode();
            }
        }
    }
}
