/// <summary>
/// Table change callbacks each take the table name, a SysUtils.VarList of arguments, and a
/// startIndex into that list. Add, change, single-cell change and delete also take row and column
/// counts, with a row index or a cell position where one applies.
/// </summary>
public interface ITable
{
	void on_table_add(string tableName, SysUtils.VarList args, int iRows, int Cols, int startIndex);
	void on_table_change_single(string tableName, SysUtils.VarList args, int iRow, int Col, int Rows, int Cols, int startIndex);
	void on_table_change(string tableName, SysUtils.VarList args, int iRow, int Rows, int Cols, int startIndex);
	void on_table_delete(string tableName, SysUtils.VarList args, int iRow, int Rows, int Cols, int startIndex);
	void on_table_clear(string tableName, SysUtils.VarList args, int startIndex);
}
