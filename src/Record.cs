using System;
using System.Collections.Generic;
using ZenvaLor.Interface;

/// <summary>
/// A typed copy of one server record: one T a row, kept in step with the record's events. A
/// role record (bRole) is the player's; otherwise it is the scene's. Subclasses read a row's
/// columns into T in ReadItemData; callbacks hear of each row added, removed or updated, and of
/// clears, through DelegateFunction&lt;T&gt;.
/// </summary>
public class Record<T> : IRecord
{
    protected string m_recordName;
    protected bool m_bRole;
    protected List<T> m_data = new List<T>();
    private List<DelegateFunction<T>> m_callbacks = new List<DelegateFunction<T>>();

    public Record(string recordName, bool bRole = true)
    {
        m_recordName = recordName;
        m_bRole = bRole;
        RecordSystem.RegistRecordCallback(m_recordName, this);
        // A copy made after its record came holds the rows already there.
        QueryData();
    }

    public List<T> Data
    {
        get { return m_data; }
    }

    /// <summary>
    /// The object the record is read from: the player or the scene; null when there is none yet.
    /// </summary>
    protected IGameObj GetRecordObj()
    {
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameClient == null)
            return null;
        if (m_bRole)
            return game.mGameClient.GetCurrentPlayer();
        return game.mGameClient.GetScene();
    }

    protected virtual void ReadItemData(int row, T item, IGameObj record)
    {
    }

    /// <summary>
    /// Reads every row again, each told to the callbacks as added (a screen registers its
    /// callback, then queries to fill itself).
    /// </summary>
    public void QueryData()
    {
        m_data.Clear();
        IGameObj obj = GetRecordObj();
        if (obj == null)
            return;
        int rows = obj.GetRecordRows(m_recordName);
        for (int i = 0; i < rows; i++)
        {
            T item = Activator.CreateInstance<T>();
            ReadItemData(i, item, obj);
            m_data.Add(item);
            SendCallFunc(RecordMode.ADD, this, item, i);
        }
    }

    public void RegistCallback(DelegateFunction<T> callback)
    {
        if (callback != null && !m_callbacks.Contains(callback))
            m_callbacks.Add(callback);
    }

    public void UnRegistCallback(DelegateFunction<T> callback)
    {
        m_callbacks.Remove(callback);
    }

    protected void SendCallFunc(RecordMode mode, Record<T> record, T item, int row)
    {
        DelegateFunction<T>[] calls = m_callbacks.ToArray();
        for (int i = 0; i < calls.Length; i++)
        {
            try
            {
                calls[i](mode, record, item, row);
            }
            catch (Exception e)
            {
                LogSystem.LogError("Record ", m_recordName, ": ", e.ToString());
            }
        }
    }

    public virtual void Clear()
    {
        m_data.Clear();
    }

    /// <summary>
    /// Stops listening to the record and forgets its rows and callbacks.
    /// </summary>
    public virtual void Destory()
    {
        RecordSystem.UnRegistRecordCallback(m_recordName, this);
        m_callbacks.Clear();
        m_data.Clear();
    }

    /// <summary>
    /// The whole record came: a clear, then each row as added.
    /// </summary>
    public virtual void on_record_table(int nRecordCount)
    {
        Clear();
        SendCallFunc(RecordMode.CLEAR, this, default(T), -1);
        QueryData();
    }

    public virtual void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        IGameObj obj = GetRecordObj();
        if (obj == null)
            return;
        for (int i = 0; i < nRows; i++)
        {
            int row = nRow + i;
            if (row < 0 || row > m_data.Count)
                row = m_data.Count;
            T item = Activator.CreateInstance<T>();
            ReadItemData(nRow + i, item, obj);
            m_data.Insert(row, item);
            SendCallFunc(RecordMode.ADD, this, item, row);
        }
    }

    public virtual void on_record_remove_row(string strRecordName, int nRow)
    {
        if (nRow < 0 || nRow >= m_data.Count)
            return;
        T item = m_data[nRow];
        m_data.RemoveAt(nRow);
        SendCallFunc(RecordMode.REMOVE, this, item, nRow);
    }

    public virtual void on_record_grid(string strRecordName, int nCount)
    {
    }

    /// <summary>
    /// A changed cell reads its whole row again.
    /// </summary>
    public virtual void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        IGameObj obj = GetRecordObj();
        if (obj == null || nRow < 0 || nRow >= m_data.Count)
            return;
        ReadItemData(nRow, m_data[nRow], obj);
        SendCallFunc(RecordMode.UPDATE, this, m_data[nRow], nRow);
    }

    public virtual void on_record_clear(string strRecordName)
    {
        Clear();
        SendCallFunc(RecordMode.CLEAR, this, default(T), -1);
    }
}
