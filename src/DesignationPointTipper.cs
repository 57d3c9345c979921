/*
 * Keeps a map from designation id to a flag value, filled from the role's title_rec and
 * title_limit_time_rec records, and uses it to drive red dots and the designation tab. Init
 * creates the map and two record listeners that keep it current as rows are added, removed or
 * changed. ReadAllData rebuilds the map from both records, GetAllDesignID gives DesignationCtrl
 * the owned ids, and CheckNewDesign reports whether any entry has the value 1. Clean unregisters
 * the listeners and drops the map.
 */
using System.Collections.Generic;
using ZenvaLor;

public class DesignationPointTipper {

	/// <summary>
	/// Key is column 0 and value is column 1 of each record row; a value of 1 counts as new for
	/// CheckNewDesign.
	/// </summary>
	public  DictionaryEx<int,int>  m_designList;

    private DesignationRecord record1;

    private DesignationRecordL record2;
	
    public DesignationPointTipper()
    {
    }

    /// <summary>
    /// The map is created before the listeners, because the DesignationRecord constructor calls
    /// ReadList1Data, which writes into m_designList without a null check. Repeated calls keep
    /// existing objects.
    /// </summary>
    public void Init()
    {
        if (m_designList == null)
        {
            m_designList = new DictionaryEx<int, int>();
        }
        if (record1 == null)
        {
            record1 = new DesignationRecord();
        }
        if (record2 == null)
        {
            record2 = new DesignationRecordL();
        }
    }

    public void Clean() 
    {
        if (m_designList != null)
        {
            m_designList.Clear();
            m_designList = null;
        }
        if (record1 != null)
        {
            record1.CleanRegist();
            record1 = null;
        }
        if (record2 != null)
        {
            record2.CleanRegist();
            record2 = null;
        }
    }

    /// <summary>
    /// Returns null before Init or after Clean; DesignationCtrl then treats every designation as
    /// locked.
    /// </summary>
    public List<int> GetAllDesignID()
    {
        if (m_designList == null)
        {
            return null;
        }
        return m_designList.mList;
    }
    /// <summary>
    ///  检查新称号
    /// </summary>
    public bool CheckNewDesign()
    {
        // True as soon as any entry has the value 1; an empty or missing map gives false.
        if (m_designList == null || m_designList.Count == 0)
        {
            return false;
        }
        List<int> cacheValue = new List<int>(m_designList.Values);        
        if (cacheValue == null)
        {
            return false;
        }
        for (int i = 0; i < cacheValue.Count; i++)
        {
            if (cacheValue[i] == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the main view's Role red flag, then sets the open CharacterPanel's designation dot
    /// from CheckNewDesign.
    /// </summary>
    public void ShowRedPointHandle()
    {
        MainViewRedPointManager.SetRedValue((int)RedType.Role, false);
        if (GUIManager.HasView<CharacterPanel>() && GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel") != null)
        {
            GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel").setDesignRed(Instance.Get<DesignationPointTipper>().CheckNewDesign());
        }
    }

    /// <summary>
    /// Rebuilds the designation grid only when the CharacterPanel is open on its Designation tag
    /// and its control exists.
    /// </summary>
    public void RefreshItem()
    {
        if (GUIManager.HasView<CharacterPanel>())
        {
            CharacterPanel characterPanel = GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel");
            if (characterPanel != null && characterPanel.GetCurrentMainTag() == CharacterPanel.CharacterTagType.Designation)
            {
                if (characterPanel.m_designationCtrl != null)
                {
                    characterPanel.m_designationCtrl.OnRefreshDesign();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing before Init. Otherwise it clears the map and reads both records; when an id
    /// appears in both, the value from title_limit_time_rec wins because it is read second.
    /// </summary>
    public void ReadAllData()
    {
        if (m_designList == null)
        {
            return;
        }
        this.m_designList.Clear();
        ReadList1Data();
        ReadList2Data();
    }

    public void ReadList1Data()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
        {
            return;
        }
        // Each row is upserted, so a duplicate id within the record keeps the value of its last
        // row.
        GameRecord record = ObjectManager.mRole.mDataObject.GetGameRecordByName("title_rec");
        if (record == null)
        {
            return;
        }
        for (int i = 0; i < record.GetRowCount(); i++)
        {
            int key = 0;
            int value = 0;
            record.GetInt(i, 0, ref key);
            record.GetInt(i, 1, ref value);
            if (m_designList.ContainsKey(key))
            {
                m_designList[key] = value;
            }
            else
            {
                this.m_designList.Add(key, value);
            }
        }
    }

    public void ReadList2Data()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
        {
            return;
        }
        GameRecord record = ObjectManager.mRole.mDataObject.GetGameRecordByName("title_limit_time_rec");
        if (record == null)
        {
            return;
        }
        for (int i = 0; i < record.GetRowCount(); i++)
        {
            int key = 0;
            int value = 0;
            record.GetInt(i, 0, ref key);
            record.GetInt(i, 1, ref value);
            if (m_designList.ContainsKey(key))
            {
                m_designList[key] = value;
            }
            else
            {
                this.m_designList.Add(key, value);
            }
        }
    }
}

/// <summary>
/// Listens to title_rec: added rows and single-cell changes are upserted into the map and update
/// the red dot, while a removed row triggers a full reread.
/// </summary>
class DesignationRecord : IRecord
{
    public DesignationRecord()
    {
        // Registering first and then reading means rows already present are loaded and later
        // changes arrive through the callbacks.
        RecordSystem.RegistRecordCallback("title_rec", this);
        Instance.Get<DesignationPointTipper>().ReadList1Data();
    }

    public void CleanRegist()
    {
        RecordSystem.UnRegistRecordCallback("title_rec", this);
    }

    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        if(strRecordName.Equals("title_rec"))
        {
            if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            {
                return;
            }
            GameRecord record = ObjectManager.mRole.mDataObject.GetGameRecordByName(strRecordName);
            if (record == null)
            {
                return;
            }
            // Reads the added rows nRow to nRow + nRows - 1; for example nRow 3 and nRows 2 read
            // rows 3 and 4.
            for (int i = nRow; i < nRow + nRows; i++)
            {
                int key = 0;
                int value = 0;
                record.GetInt(i, 0, ref key);
                record.GetInt(i, 1, ref value);
                if (Instance.Get<DesignationPointTipper>().m_designList.ContainsKey(key))
                {
                    Instance.Get<DesignationPointTipper>().m_designList[key] = value;
                }
                else
                {
                    Instance.Get<DesignationPointTipper>().m_designList.Add(key, value);
                }
            }
            // After rows are added the red dot is updated and the open designation tab is rebuilt.
            Instance.Get<DesignationPointTipper>().ShowRedPointHandle();
            Instance.Get<DesignationPointTipper>().RefreshItem();
        }
    }

    public void on_record_remove_row(string strRecordName, int nRow)
    {
        if(strRecordName.Equals("title_rec"))
        {
            // A removed row cannot be matched to a key here, so both records are reread from
            // scratch; neither the red dot nor the grid is updated by this path.
            Instance.Get<DesignationPointTipper>().ReadAllData();
        }
    }

    public void on_record_table(int nRecordCount)
    {

    }

    public void on_record_grid(string strRecordName, int nCount)
    {

    }

    /// <summary>
    /// Rereads the whole changed row whatever column changed, then updates the red dot; the grid is
    /// not rebuilt here.
    /// </summary>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        if(strRecordName.Equals("title_rec"))
        {
            if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            {
                return;
            }
            GameRecord record = ObjectManager.mRole.mDataObject.GetGameRecordByName(strRecordName);
            if (record == null)
            {
                return;
            }
            int key = 0;
            int value = 0;
            record.GetInt(nRow, 0, ref key);
            record.GetInt(nRow, 1, ref value);
            if (Instance.Get<DesignationPointTipper>().m_designList.ContainsKey(key))
            {
                Instance.Get<DesignationPointTipper>().m_designList[key] = value;
            }
            else
            {
                Instance.Get<DesignationPointTipper>().m_designList.Add(key, value);
            }
            Instance.Get<DesignationPointTipper>().ShowRedPointHandle();
        }
    }

    public void on_record_clear(string strRecordName)
    {

    }
}
