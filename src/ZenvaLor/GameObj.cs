/*
 * Client copy of one server object: an id, a name-keyed table of Var properties and a name-keyed
 * table of GameRecord tables. SetProp and AddRecord replace whatever already has the same name.
 * Readers come in two forms. QueryProp and QueryRecord always return a Var, an empty one when
 * nothing is found. The typed Query methods instead return false and leave the ref argument
 * untouched when nothing is found, and otherwise convert the stored Var.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// Base of every mirrored server object: its identity, properties and records, as the server
    /// last sent them.
    /// </summary>
    public class GameObj : IGameObj
    {
        /// <summary>
        /// Left at its default by the parameterless constructor; subclasses can read and assign it.
        /// </summary>
        protected ObjectID mObjId;
        /// <summary>
        /// Both tables are private and readonly, so within this class they change only through
        /// SetProp and AddRecord.
        /// </summary>
        private readonly Dictionary<string, Var> mProps = new Dictionary<string, Var>();
        private readonly Dictionary<string, GameRecord> mRecords = new Dictionary<string, GameRecord>();

        public GameObj()
        {
        }

        public GameObj(ObjectID ident)
        {
            mObjId = ident;
        }

        public ObjectID GetObjId()
        {
            return mObjId;
        }

        /// <summary>
        /// Called when the object leaves the set that holds it.
        /// </summary>
        public virtual void onRemoveObject()
        {
        }

        public void SetProp(string name, Var value)
        {
            // Null or empty names are dropped, so nothing is ever stored under them. A null value
            // is stored as an empty Var, so the table never holds null.
            if (string.IsNullOrEmpty(name))
                return;
            mProps[name] = value ?? new Var();
        }

        public bool FindProp(string name)
        {
            return name != null && mProps.ContainsKey(name);
        }

        public int GetPropCount()
        {
            return mProps.Count;
        }

        /// <summary>
        /// The property's value, or an empty Var when there is none.
        /// </summary>
        public Var QueryProp(string name)
        {
            // A fresh empty Var is returned on a miss, so a missing property looks the same as one
            // set to an empty Var. FindProp or a typed query tells them apart.
            Var v;
            if (name != null && mProps.TryGetValue(name, out v))
                return v;
            return new Var();
        }

        /// <summary>
        /// Unlike QueryProp, this returns null on a miss. Since SetProp never stores null, the
        /// typed queries can use null as their only not-found signal.
        /// </summary>
        private Var Prop(string name)
        {
            Var v;
            if (name != null && mProps.TryGetValue(name, out v))
                return v;
            return null;
        }

        /// <summary>
        /// On a miss the ref argument keeps the caller's value, so a default can be preset. For
        /// example, value 5 with no such property stays 5, and the call returns false.
        /// </summary>
        public bool QueryPropInt(string name, ref int value)
        {
            Var v = Prop(name);
            if (v == null) return false;
            value = v.GetInt();
            return true;
        }

        public bool QueryPropInt64(string name, ref long value)
        {
            Var v = Prop(name);
            if (v == null) return false;
            value = v.GetInt64();
            return true;
        }

        public bool QueryPropFloat(string name, ref float value)
        {
            Var v = Prop(name);
            if (v == null) return false;
            value = v.GetFloat();
            return true;
        }

        public bool QueryPropString(string name, ref string value)
        {
            Var v = Prop(name);
            if (v == null) return false;
            value = v.GetString();
            return true;
        }

        /// <summary>
        /// Same lookup as QueryPropString, but the stored Var is converted with GetWideStr.
        /// </summary>
        public bool QueryPropStringW(string name, ref string value)
        {
            Var v = Prop(name);
            if (v == null) return false;
            value = v.GetWideStr();
            return true;
        }

        public bool QueryPropObject(string name, ref ObjectID value)
        {
            Var v = Prop(name);
            if (v == null) return false;
            value = v.GetObject();
            return true;
        }

        /// <summary>
        /// Replaces a record of the same name.
        /// </summary>
        public void AddRecord(GameRecord record)
        {
            // Keyed by record.GetName(); a null record is ignored.
            if (record != null)
                mRecords[record.GetName()] = record;
        }

        public bool FindRecord(string name)
        {
            return name != null && mRecords.ContainsKey(name);
        }

        public GameRecord GetGameRecordByName(string name)
        {
            GameRecord rec;
            if (name != null && mRecords.TryGetValue(name, out rec))
                return rec;
            return null;
        }

        /// <summary>
        /// Row count, or 0 for a record that is not there.
        /// </summary>
        public int GetRecordRows(string name)
        {
            GameRecord rec = GetGameRecordByName(name);
            return rec == null ? 0 : rec.GetRowCount();
        }

        /// <summary>
        /// Column count, or 0 when the record is not there.
        /// </summary>
        public int GetRecordCols(string name)
        {
            GameRecord rec = GetGameRecordByName(name);
            return rec == null ? 0 : rec.GetColCount();
        }

        /// <summary>
        /// Returns null for a missing record and otherwise whatever GetCell returns. The record
        /// queries treat null as not found.
        /// </summary>
        private Var Cell(string name, int row, int col)
        {
            GameRecord rec = GetGameRecordByName(name);
            return rec == null ? null : rec.GetCell(row, col);
        }

        /// <summary>
        /// The cell's value, or an empty Var when there is no such cell.
        /// </summary>
        public Var QueryRecord(string name, int row, int col)
        {
            return Cell(name, row, col) ?? new Var();
        }

        /// <summary>
        /// As with the property queries, the ref argument is written only when a cell is found.
        /// </summary>
        public bool QueryRecordInt(string name, int row, int col, ref int value)
        {
            Var v = Cell(name, row, col);
            if (v == null) return false;
            value = v.GetInt();
            return true;
        }

        public bool QueryRecordInt64(string name, int row, int col, ref long value)
        {
            Var v = Cell(name, row, col);
            if (v == null) return false;
            value = v.GetInt64();
            return true;
        }

        public bool QueryRecordFloat(string name, int row, int col, ref float value)
        {
            Var v = Cell(name, row, col);
            if (v == null) return false;
            value = v.GetFloat();
            return true;
        }

        public bool QueryRecordString(string name, int row, int col, ref string value)
        {
            Var v = Cell(name, row, col);
            if (v == null) return false;
            value = v.GetString();
            return true;
        }

        public bool QueryRecordStringW(string name, int row, int col, ref string value)
        {
            Var v = Cell(name, row, col);
            if (v == null) return false;
            value = v.GetWideStr();
            return true;
        }
    }
}
