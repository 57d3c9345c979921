/*
 * Keeps the m_designList dictionary of DesignationPointTipper in step with the player's
 * "title_limit_time_rec" record. The constructor registers this object as a record listener and
 * loads the list once. After that, added rows and changed cells upsert id/time pairs read from
 * columns 0 and 1. A removed row makes the tipper reload its list instead. CleanRegist undoes the
 * registration made by the constructor.
 */
using ZenvaLor;
using UnityEngine;

class DesignationRecordL : IRecord
{
    public DesignationRecordL()
    {
        RecordSystem.RegistRecordCallback("title_limit_time_rec", this);
        // Fills the list from current data once; the callbacks below then patch it row by row.
        Instance.Get<DesignationPointTipper>().ReadList2Data();
    }

    public void CleanRegist()
    {
        RecordSystem.UnRegistRecordCallback("title_limit_time_rec", this);
    }

    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        if (strRecordName.Equals("title_limit_time_rec"))
        {
            if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            {
                return;
            }
            GameRecord mReocrd = ObjectManager.mRole.mDataObject.GetGameRecordByName(strRecordName);
            if(mReocrd == null)
            return;
            // Covers the nRows rows starting at nRow, so nRow 3 with nRows 2 reads rows 3 and 4.
            // An id already present gets its time overwritten, so repeated ids end with the time
            // from the last row read.
            for (int i = nRow; i < nRow + nRows; i++)
            {
                int mID = 0;
                int mTime = 0;

                mReocrd.GetInt(i, 0, ref mID);
                mReocrd.GetInt(i, 1, ref mTime);
                if (Instance.Get<DesignationPointTipper>().m_designList.ContainsKey(mID))
                {
                    Instance.Get<DesignationPointTipper>().m_designList[mID] = mTime;
                }
                else
                {
                    Instance.Get<DesignationPointTipper>().m_designList.Add(mID, mTime);
                }
            }
            // The red point and item refresh run once after the whole batch, not once per row.
            Instance.Get<DesignationPointTipper>().ShowRedPointHandle();
            Instance.Get<DesignationPointTipper>().RefreshItem();
        }
    }

    public void on_record_remove_row(string strRecordName, int nRow)
    {
        if (strRecordName.Equals("title_limit_time_rec"))
        {
            // The removed row's id is not read here; the tipper rebuilds its list from the record
            // instead of patching a single entry.
            Instance.Get<DesignationPointTipper>().ReadAllData();
        }
    }

    public void on_record_table(int nRecordCount)
    {
    }

    public void on_record_grid(string strRecordName, int nCount)
    {
    }

    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        // A change to any cell in a row, whatever nCol is, re-reads both columns of that row and
        // upserts them. Unlike row addition, RefreshItem is not called here.
        if(strRecordName.Equals("title_limit_time_rec"))
        {
            if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            {
                return;
            }
            GameRecord mReocrd = ObjectManager.mRole.mDataObject.GetGameRecordByName(strRecordName);
            if (mReocrd == null)
            return;
            int mID = 0;
            int mTime = 0;
            mReocrd.GetInt(nRow, 0, ref mID);
            mReocrd.GetInt(nRow, 1, ref mTime);
            if (Instance.Get<DesignationPointTipper>().m_designList.ContainsKey(mID))
            {
                Instance.Get<DesignationPointTipper>().m_designList[mID] = mTime;
            }
            else
            {
                Instance.Get<DesignationPointTipper>().m_designList.Add(mID, mTime);
            }
            Instance.Get<DesignationPointTipper>().ShowRedPointHandle();
        }
    }

    public void on_record_clear(string strRecordName)
    {
    }
}
