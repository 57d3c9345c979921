using System;
using System.Collections.Generic;

namespace SysUtils
{
    /// <summary>
    /// An ordered list of typed values: the arguments of a message from or to the server, and the
    /// cells of a record row. GetVarList hands out a pooled list and Collect gives it back.
    /// </summary>
    public class VarList
    {
        private static readonly Stack<VarList> mPool = new Stack<VarList>();
        private readonly List<Var> mValues = new List<Var>();

        public VarList()
        {
        }

        public static VarList GetVarList()
        {
            lock (mPool)
            {
                if (mPool.Count > 0)
                    return mPool.Pop();
            }
            return new VarList();
        }

        /// <summary>
        /// Empties the list and returns it to the pool; the caller must not use it afterwards.
        /// </summary>
        public void Collect()
        {
            mValues.Clear();
            lock (mPool)
            {
                if (!mPool.Contains(this))
                    mPool.Push(this);
            }
        }

        public int GetCount()
        {
            return mValues.Count;
        }

        public void Clear()
        {
            mValues.Clear();
        }

        public VarList Clone()
        {
            VarList list = new VarList();
            list.Copy(this);
            return list;
        }

        /// <summary>
        /// Replaces this list's values with those of src.
        /// </summary>
        public void Copy(VarList src)
        {
            if (src == this)
                return;
            mValues.Clear();
            if (src == null)
                return;
            for (int i = 0; i < src.mValues.Count; i++)
                mValues.Add(src.mValues[i].Clone());
        }

        /// <summary>
        /// Appends the values of src from index start up to (not including) end.
        /// </summary>
        public void Copy(VarList src, int start, int end)
        {
            if (src == null)
                return;
            end = Math.Min(end, src.mValues.Count);
            for (int i = Math.Max(start, 0); i < end; i++)
                mValues.Add(src.mValues[i].Clone());
        }

        public void AddVar(Var value)
        {
            mValues.Add(value != null ? value : new Var());
        }

        public void AddBool(bool value) { mValues.Add(Var.FromBool(value)); }
        public void AddInt(int value) { mValues.Add(Var.FromInt(value)); }
        public void AddInt64(long value) { mValues.Add(Var.FromInt64(value)); }
        public void AddFloat(float value) { mValues.Add(Var.FromFloat(value)); }
        public void AddDouble(double value) { mValues.Add(Var.FromDouble(value)); }
        public void AddString(string value) { mValues.Add(Var.FromString(value)); }
        public void AddWideStr(string value) { mValues.Add(Var.FromWideStr(value)); }
        public void AddObject(ObjectID value) { mValues.Add(Var.FromObject(value)); }

        /// <summary>
        /// The value at index, or an empty Var when the index is out of range, so a short message
        /// reads as defaults rather than throwing.
        /// </summary>
        public Var GetVar(int index)
        {
            if (index < 0 || index >= mValues.Count)
                return Var.zero;
            return mValues[index];
        }

        public bool GetBool(int index) { return GetVar(index).GetBool(); }
        public int GetInt(int index) { return GetVar(index).GetInt(); }
        public long GetInt64(int index) { return GetVar(index).GetInt64(); }
        public float GetFloat(int index) { return GetVar(index).GetFloat(); }
        public double GetDouble(int index) { return GetVar(index).GetDouble(); }
        public string GetString(int index) { return GetVar(index).GetString(); }
        public string GetWideStr(int index) { return GetVar(index).GetWideStr(); }
        public ObjectID GetObject(int index) { return GetVar(index).GetObject(); }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < mValues.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                sb.Append(mValues[i].GetString());
            }
            return sb.ToString();
        }
    }
}
