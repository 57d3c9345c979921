using SysUtils;

namespace ZenvaLor.Interface
{
    /// <summary>
    /// An object the server mirrors to the client: named properties and records (tables of rows).
    /// Each Query returns false, leaving its target as it was, when the property or cell is not
    /// there.
    /// </summary>
    public interface IGameObj
    {
        ObjectID GetObjId();

        bool FindProp(string name);
        Var QueryProp(string name);
        bool QueryPropInt(string name, ref int value);
        bool QueryPropInt64(string name, ref long value);
        bool QueryPropFloat(string name, ref float value);
        bool QueryPropString(string name, ref string value);
        bool QueryPropStringW(string name, ref string value);
        bool QueryPropObject(string name, ref ObjectID value);

        bool FindRecord(string name);
        GameRecord GetGameRecordByName(string name);
        int GetRecordRows(string name);
        int GetRecordCols(string name);
        Var QueryRecord(string name, int row, int col);
        bool QueryRecordInt(string name, int row, int col, ref int value);
        bool QueryRecordInt64(string name, int row, int col, ref long value);
        bool QueryRecordFloat(string name, int row, int col, ref float value);
        bool QueryRecordString(string name, int row, int col, ref string value);
        bool QueryRecordStringW(string name, int row, int col, ref string value);
    }
}
