// The callers name VarStore plainly in files without "using SysUtils;" (and as SysUtils.VarStore
// elsewhere); this one line lets the plain name reach the same class from every file.
global using SysUtils;

using System;
using System.Collections.Generic;

namespace SysUtils
{
    /// <summary>
    /// A pooled bag of arguments handed to load callbacks and triggers: CreateVarStore takes one
    /// from the pool and Collect gives it back.
    /// </summary>
    public class VarStore
    {
        private static readonly Stack<VarStore> mPool = new Stack<VarStore>();
        private readonly List<object> mParams = new List<object>();

        public static VarStore CreateVarStore()
        {
            lock (mPool)
            {
                if (mPool.Count > 0)
                    return mPool.Pop();
            }
            return new VarStore();
        }

        public void Collect()
        {
            mParams.Clear();
            lock (mPool)
            {
                if (!mPool.Contains(this))
                    mPool.Push(this);
            }
        }

        public void PushParams(params object[] args)
        {
            if (args == null)
            {
                mParams.Add(null);
                return;
            }
            mParams.AddRange(args);
        }

        public int GetParamsCount()
        {
            return mParams.Count;
        }

        /// <summary>
        /// The parameter at index, or null when there is none.
        /// </summary>
        public object GetParams(int index)
        {
            if (index < 0 || index >= mParams.Count)
                return null;
            return mParams[index];
        }

        public object this[int index]
        {
            get { return GetParams(index); }
        }
    }
}
