using System;
using System.Collections.Generic;
using SysUtils;

namespace ZenvaLor
{
    /// <summary>
    /// A record of a server object: a named table with a fixed number of columns. Rows are
    /// numbered from 0; adding or removing a row moves the rows after it.
    /// </summary>
    public class GameRecord
    {
        private readonly string mName;
        private readonly int mCols;
        private readonly List<Var[]> mRows = new List<Var[]>();

        public GameRecord(string name, int cols)
        {
            mName = name;
            mCols = Math.Max(cols, 0);
        }

        public string GetName()
        {
            return mName;
        }

        public int GetColCount()
        {
            return mCols;
        }

        public int GetRowCount()
        {
            return mRows.Count;
        }

        /// <summary>
        /// Inserts a row before row (at the end when row is out of range) from the first
        /// GetColCount values of list starting at start; missing values stay empty. Returns the
        /// row it took.
        /// </summary>
        public int AddRow(int row, VarList list, int start)
        {
            Var[] cells = new Var[mCols];
            for (int c = 0; c < mCols; c++)
                cells[c] = list != null && start + c < list.GetCount() ? list.GetVar(start + c) : new Var();
            if (row < 0 || row > mRows.Count)
                row = mRows.Count;
            mRows.Insert(row, cells);
            return row;
        }

        public bool RemoveRow(int row)
        {
            if (row < 0 || row >= mRows.Count)
                return false;
            mRows.RemoveAt(row);
            return true;
        }

        public bool SetValue(int row, int col, Var value)
        {
            if (row < 0 || row >= mRows.Count || col < 0 || col >= mCols)
                return false;
            mRows[row][col] = value ?? new Var();
            return true;
        }

        public void Clear()
        {
            mRows.Clear();
        }

        /// <summary>
        /// The cell, or null when row or col is out of range.
        /// </summary>
        public Var GetCell(int row, int col)
        {
            if (row < 0 || row >= mRows.Count || col < 0 || col >= mCols)
                return null;
            return mRows[row][col];
        }

        public bool GetValue(int row, int col, ref Var value)
        {
            Var cell = GetCell(row, col);
            if (cell == null)
                return false;
            value = cell;
            return true;
        }

        public bool GetInt(int row, int col, ref int value)
        {
            Var cell = GetCell(row, col);
            if (cell == null)
                return false;
            value = cell.GetInt();
            return true;
        }

        public string GetString(int row, int col)
        {
            Var cell = GetCell(row, col);
            return cell == null ? string.Empty : cell.GetString();
        }

        public string GetWideStr(int row, int col)
        {
            Var cell = GetCell(row, col);
            return cell == null ? string.Empty : cell.GetWideStr();
        }
    }
}
