/*
 * Keeps a list of FriendItemData entries that mirrors one named record table on the current
 * player, and calls one callback after each change so a view can redraw. The constructor fetches
 * the player, registers this handler with RecordSystem, and replays any existing rows through
 * on_record_add_row. After that, the on_record_* methods keep the list in step with the table. On
 * removal, a row number is used directly as a list index, so the list order must match the table
 * order.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class BasicRec : IRecord
{
    /// <summary>
    /// Selects the column layout. When it is 1, the row ends with guild name and then an online
    /// flag. Any other value reads only the guild name, and online keeps its starting value of 1.
    /// </summary>
    public int type;

    protected string recordName = string.Empty;	// name of the record table this handler responds to
    protected IGameSceneObj mPlayer;
    protected List<object> mList = new List<object>();
    /// <summary>
    /// Receives this handler after each add, remove, single-row update or clear; it may be null.
    /// </summary>
    protected DelegateFunction mCallMothed;

    public delegate void DelegateFunction(BasicRec value);

    /// <summary>
    /// Registration happens once the player is fetched, so the handler is subscribed even when no
    /// table exists yet; rows already on the player are loaded once here.
    /// </summary>
    public BasicRec(string name, DelegateFunction callFunction, int type)
    {
        this.type = type;
        this.recordName = name;

        this.mCallMothed = callFunction;
        this.mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

        // With no player, nothing is registered and the list stays empty.
        if (null == this.mPlayer)
            return;

        RecordSystem.RegistRecordCallback(name, this);

        if (!this.mPlayer.FindRecord(name))
            return;

        // Each existing row is fed in as a one-row add, so the callback fires once per row: three
        // rows give three calls.
        int rows = this.mPlayer.GetRecordRows(name);

        for (int i = 0; i < rows; ++i)
        {
            on_record_add_row(name, i, 1);
        }
    }

    public string RecordName
    {
        get { return recordName; }
    }

    public List<object> List
    {
        get { return mList; }
    }

    /// <summary>
    /// The handler is unregistered before the name is cleared, because that name is the
    /// registration key. Afterwards mList is null, so no other method may run on this instance.
    /// </summary>
    virtual public void Destroy()
    {
        RecordSystem.UnRegistRecordCallback(RecordName, this);
        this.recordName = string.Empty;
        if (null != this.mList)
        {
            this.mList.Clear();
            this.mList = null;
        }
        this.mPlayer = null;
        this.mCallMothed = null;
    }

    /// <summary>
    /// Reads rows nRow through nRow+nRows-1; for example, nRow 4 and nRows 2 reads rows 4 and 5.
    /// Each row is appended to the end of the list whatever nRow is, so list order follows table
    /// order only when rows arrive at the tail.
    /// </summary>
    virtual public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        for (int i = nRow; i < nRow + nRows; ++i)
        {
            string id = string.Empty;
            string name = string.Empty;
            int country = 1;
            int level = 1;
            int job = 1;
            int sex = 1;
            int power = 0;
            int online = 1;
            string guildname = string.Empty;

            // j is the running column index, and the post-increments fix the column order.
            int j = 0;
            mPlayer.QueryRecordString(this.recordName, i, j++, ref id);
            mPlayer.QueryRecordStringW(this.recordName, i, j++, ref name);
            mPlayer.QueryRecordInt(this.recordName, i, j++, ref country);
            mPlayer.QueryRecordInt(this.recordName, i, j++, ref level);
            mPlayer.QueryRecordInt(this.recordName, i, j++, ref job);
            mPlayer.QueryRecordInt(this.recordName, i, j++, ref sex);
            mPlayer.QueryRecordInt(this.recordName, i, j++, ref power);

            if (type == 1)
            {
                mPlayer.QueryRecordStringW(this.recordName, i, j++, ref guildname);
                mPlayer.QueryRecordInt(this.recordName, i, j++, ref online);
            }
            else
                mPlayer.QueryRecordStringW(this.recordName, i, j++, ref guildname);

            FriendItemData data = new FriendItemData(id, name, level, country, job, sex, power, type, online, guildname);
            mList.Add(data);
        }

        // The callback fires once, after all rows have been added.
        if (null != mCallMothed)
            mCallMothed(this);
    }

    virtual public void on_record_grid(string strRecordName, int nCount)
    {

    }

    virtual public void on_record_table(int nRecordCount)
    {

    }

    /// <summary>
    /// If the table no longer exists, the whole list is dropped. Otherwise nRow is a list index; an
    /// out-of-range index removes nothing, but the callback still fires.
    /// </summary>
    virtual public void on_record_remove_row(string strRecordName, int nRow)
    {
        if (!mPlayer.FindRecord(strRecordName))
        {
            mList.Clear();
            if (null != mCallMothed)
                mCallMothed(this);
            return;
        }
        if (nRow >= 0 && nRow < this.mList.Count)
        {
            this.mList.RemoveAt(nRow);
        }

        if (null != mCallMothed)
            mCallMothed(this);
    }

    /// <summary>
    /// Re-reads the whole row instead of only column nCol, then overwrites the list entry with the
    /// same id. If no entry matches, nothing changes, but the callback still fires.
    /// </summary>
    virtual public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        string id = string.Empty;
        string name = string.Empty;
        int country = 1;
        int level = 1;
        int job = 1;
        int sex = 1;
        int power = 0;
        int online = 1;
        string guildname = string.Empty;

        int i = 0;
        mPlayer.QueryRecordString(this.recordName, nRow, i++, ref id);
        mPlayer.QueryRecordStringW(this.recordName, nRow, i++, ref name);
        mPlayer.QueryRecordInt(this.recordName, nRow, i++, ref level);
        mPlayer.QueryRecordInt(this.recordName, nRow, i++, ref country);
        mPlayer.QueryRecordInt(this.recordName, nRow, i++, ref job);
        mPlayer.QueryRecordInt(this.recordName, nRow, i++, ref sex);
        mPlayer.QueryRecordInt(this.recordName, nRow, i++, ref power);

        if (type == 1)
        {
            mPlayer.QueryRecordStringW(this.recordName, nRow, i++, ref guildname);
            mPlayer.QueryRecordInt(this.recordName, nRow, i++, ref online);
        }
        else
            mPlayer.QueryRecordStringW(this.recordName, nRow, i++, ref guildname);

        // Linear search; only the first entry with a matching id is updated.
        for (int j = 0; j < mList.Count; j++)
        {
            FriendItemData data = mList[j] as FriendItemData;

            if (data.id == id)
            {
                data.name = name;
                data.level = level;
                data.country = country;
                data.job = job;
                data.sex = sex;
                data.power = power;
                data.online = online;
                data.guildname = guildname;
                break;
            }
        }

        if (null != mCallMothed)
            mCallMothed(this);
    }

    virtual public void on_record_clear(string strRecordName)
    {
        this.mList.Clear();

        if (null != mCallMothed)
            mCallMothed(this);
    }
}

class FriendRecord : BasicRec
{
    public FriendRecord(DelegateFunction callFunction, int type)
        : base("friend_rec", callFunction, type)
    {

    }
}

class RecommendRecord : BasicRec
{
    public RecommendRecord(DelegateFunction callFunction, int type)
        : base("friend_recommend_rec", callFunction, type)
    {

    }
}

class EnemyRecord : BasicRec
{
    public EnemyRecord(DelegateFunction callFunction, int type)
        : base("enemy_rec", callFunction, type)
    {

    }
}

class NearbyRecord : BasicRec
{
    public NearbyRecord(DelegateFunction callFunction, int type)
        : base("nearby_recommend_rec", callFunction, type)
    {

    }
}
