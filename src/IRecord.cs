/// <summary>
/// Record callbacks: one takes a table count; the others name the record and pass row, row-count,
/// grid-count or cell coordinates.
/// </summary>
public interface IRecord
{
	void on_record_table(int nRecordCount);
	void on_record_add_row(string strRecordName, int nRow, int nRows);
	void on_record_remove_row(string strRecordName, int nRow);
	void on_record_grid(string strRecordName, int nCount);
	void on_record_single_grid(string strRecordName, int nRow, int nCol);
	void on_record_clear(string strRecordName);
}
