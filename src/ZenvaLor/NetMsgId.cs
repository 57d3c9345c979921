namespace ZenvaLor
{
    /// <summary>
    /// Ids of the messages between the client and the server; the first value of each message.
    /// Every message goes as a 4-byte little-endian length and then that many bytes written with
    /// StoreArchive. CS_ ids go from the client to the server, SC_ ids back.
    /// </summary>
    public enum NetMsgId
    {
        // account, password, validate string
        CS_LOGIN = 1,
        // VarList: slot, name, job, sex, nation
        CS_CREATE_ROLE = 2,
        // role name
        CS_DELETE_ROLE = 3,
        // role name
        CS_CHOOSE_ROLE = 4,
        CS_CLIENT_READY = 5,
        // VarList: header, arguments
        CS_CUSTOM = 6,
        // object, function id
        CS_SELECT = 7,
        // mode, VarList of coordinates
        CS_REQUEST_MOVE = 8,

        // error code
        SC_ERROR_CODE = 101,
        // role count, then per role: index, name, deleted, parameter string
        SC_LOGIN_SUCCEED = 102,
        // scene object, player object, scene property count and name/value pairs
        SC_ENTRY_SCENE = 103,
        SC_EXIT_SCENE = 104,
        // object, position (x, y, z, orient), property count and name/value pairs
        SC_ADD_OBJECT = 105,
        // object
        SC_REMOVE_OBJECT = 106,
        // target, property count and name/value pairs
        SC_PROPERTY = 107,
        // target, record name, column count, row count, then every cell
        SC_RECORD_TABLE = 108,
        // target, record name, first row, row count, then every cell of the new rows
        SC_RECORD_ADD_ROW = 109,
        // target, record name, row
        SC_RECORD_REMOVE_ROW = 110,
        // target, record name, cell count, then row, column and value of each
        SC_RECORD_GRID = 111,
        // target, record name
        SC_RECORD_CLEAR = 112,
        // view id, capacity, property count and name/value pairs
        SC_CREATE_VIEW = 113,
        // view id
        SC_DELETE_VIEW = 114,
        // view id, item index, property count and name/value pairs
        SC_VIEW_ADD = 115,
        // view id, item index
        SC_VIEW_REMOVE = 116,
        // object, position (x, y, z, orient)
        SC_LOCATION = 117,
        // object, destination (x, y, z, orient), move speed, mode
        SC_MOVING = 118,
        // VarList: header, arguments
        SC_CUSTOM = 119,
        // VarList: function name, sender's name, data (wide strings): a message of the GM service
        SC_FROM_GMCC = 120,
    }
}
