/*
 * Mirrors the current player's skill data from server records and one view into the shared
 * SkillData store, then tells UI listeners what changed. ResourceLoad first replays the rows that
 * already exist through the same handlers that later record and view events use (QueryData), then
 * registers for those events and for custom message 1001; ResourceUnLoad undoes the registrations
 * and drops every instance listener. Record events are routed by record name: shortcut slots,
 * citta rows, normal and SVS passive skills, and a cross-boss skill record that overwrites
 * shortcut slots and may load an atlas. beginRow/endRows link the shortcut handler to the
 * cross-boss clear handler, and the static officeSkillId and mCrossBossCall outlive ResourceUnLoad
 * until ClearChangeInfo resets them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaLor;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;

/// <summary>
/// Implements IDataView and IRecord so that ViewSystem and RecordSystem can call its on_* handlers
/// once ResourceLoad has registered it.
/// </summary>
public class SkillManager : IDataView, IRecord
{
    /// <summary>
    /// Config key whose value, parsed as an int, names the shortcut slot whose skill both shortcut
    /// handlers copy into officeSkillId; the Car branch of the cross-boss handler later puts that
    /// skill back.
    /// </summary>
    public const string strOfficialSkillIndex = "changeRole_Car_Official_Index";

    /// <summary>
    /// Values come from ShapeChangeDataManager.GetChangeTypeBySkillId for each cross-boss row and
    /// are stored in isCrossBoss, which picks the atlas and callback branch in on_record_add_row.
    /// </summary>
    public enum TaskChangeMode
    {
        Nothing,
        HuDie,
        CrossBoss,
        Car,
        FengShenBang,
        ChangeCar,
        GuildChangeCar
    }

    /// <summary>
    /// QueryData walks this view, and UnLockXinfa reads the citta record from it rather than from
    /// the player.
    /// </summary>
    private const int SkillViewID = 7;        // 技能视图ID
    private const string ShortCutRecordName = "ShortCut"; // 快捷技能
    private const string XinfaRecordName = "CittaRecord"; // 心法
    private const string PassivitySkillRecordName = "passive_skill_rec"; // 被动技能记录表
    private const string SVSPassivitySkillRecordName = "svs_passive_skill_rec"; // 国战被动技能记录表

    // 自定义消息ID
    public enum CustomSkillSetupMsg
    {
        /// <summary>
        /// Only values 2 to 5 are handled in UnLockSkillAndXinfaCallBack; 1 and 6 arrive without
        /// any effect here.
        /// </summary>
        ESKILL_SETUP_UPGRADE_CITTA = 1,
        ESKILL_SETUP_CITTA_UNLOCKED = 2,
        ESKILL_SETUP_SKILL_UNLOCKED = 3,
        ESKILL_PASSIVE_SKILL_RESET_SUC = 4,
        SVSESKILL_PASSIVE_SKILL_RESET_SUC = 5,
        ESKILL_CITTA_UPGRADE_MAX = 6,
    };

    /// <summary>
    /// Values are cast to int and used as column numbers, so the order must match the CittaRecord
    /// columns.
    /// </summary>
    public enum CittaRecCol
    {
        CITTA_COL_ID,
        CITTA_COL_LEVEL,
        CITTA_COL_SOUL_ADD_LEVEL,
    }

    // 被动技能记录行
    public enum PassiveSkillRec
    {
        /// <summary>
        /// Cast to int as column numbers for both passive records; the order must match their
        /// columns.
        /// </summary>
        PS_COL_SKILL_ID,        // 技能ID
        PS_COL_SKILL_LEVEL,     // 技能等级
        PS_COL_SKILL_HIS_LEVEL, // 技能历史最高等级
        PS_COL_SKILL_SRC,       // 技能来源
        PS_COL_SOUL_ADD_LEVEL,  // 魂值加成等级
        MAX_PS_COL_NUM,
    }
    // 伙伴伙伴比武技能改变记录
    private const string CrossBossSkillRecordName = "IllusionSkillsRec";
    /// <summary>
    /// Set to the full row count of the cross-boss record on each add-row event and used as that
    /// loop's upper bound.
    /// </summary>
    public int iInllusionSkillRowNums = 0;

    //保存技能属性发生变化的回调
    private UserDelegate ShortCutSkillModify = new UserDelegate();
    /// <summary>
    /// Payloads differ by delegate: SkillModify receives the skill config string, XinfaModify the
    /// citta config, ShortCutSkillModify the slot index, and the passive modify delegates the int
    /// skill ID.
    /// </summary>
    private UserDelegate SkillModify = new UserDelegate();
    private UserDelegate XinfaModify = new UserDelegate();
    private UserDelegate passivitySkillModify = new UserDelegate();
    private UserDelegate SVSpassivitySkillModify = new UserDelegate();

    //使用解锁技能，心法后的回调
    private UserDelegate LockSkillCallBack = new UserDelegate();
    /// <summary>
    /// Lock delegates receive the updated object itself: SkillInfo for skills, XinfaInfo for citta,
    /// PassiveSkill for passive rows added; the reset delegates receive null.
    /// </summary>
    private UserDelegate LockXinfaCallBack = new UserDelegate();
    private UserDelegate LockPassivitySkillCallBack = new UserDelegate();//仅仅解锁被动技能点
    private UserDelegate LockSVSPassivitySkillCallBack = new UserDelegate(); // 仅仅解锁国战被动技能点
    private UserDelegate ResetPassvitySkillPointCallBack = new UserDelegate();//重置被动技能点
    private UserDelegate ResetSVSPassvitySkillPointCallBack = new UserDelegate(); // 重置国战被动技能点
    private UserDelegate BloodSkillSkillModify = new UserDelegate();
    /// <summary>
    /// Fired with a shortcut slot index each time a slot is written by an add-row event, by the
    /// cross-boss record, or by the restore in on_record_clear.
    /// </summary>
    private UserDelegate LoadShortCutRecord = new UserDelegate();
    //-------------技能变身----------------------------------
    Dictionary<int, List<string>> changeModelDic = new Dictionary<int, List<string>>();

    /// <summary>
    /// Start row and row count of the last shortcut add-row event, kept so that clearing the
    /// cross-boss record can re-read the same shortcut slots from the ShortCut record.
    /// </summary>
    private int beginRow;
    private int endRows;

    /// <summary>
    /// Static and so shared by all instances; fired with 2 once the cross-boss atlas is ready, and
    /// with 0 on clear or for modes with no atlas branch. Only ClearChangeInfo empties it.
    /// </summary>
    public static UserDelegate mCrossBossCall = new UserDelegate();
    /// <summary>
    /// Holds the mode from the last cross-boss row read; reset to Nothing only when that record is
    /// cleared.
    /// </summary>
    public TaskChangeMode isCrossBoss = TaskChangeMode.Nothing;
    /// <summary>
    /// Static, so it survives ResourceUnLoad; only ClearChangeInfo resets it to empty.
    /// </summary>
    private static string officeSkillId = string.Empty;
    public void Clear()
    {
    }

    /// <summary>
    /// QueryData runs first so SkillData reflects the rows already present; the registrations that
    /// follow route later changes to the same handlers. Custom message 1001 carries the unlock and
    /// reset events.
    /// </summary>
    public void ResourceLoad()
    {
        QueryData();

        RecordSystem.RegistRecordCallback(ShortCutRecordName, this);
        RecordSystem.RegistRecordCallback(CrossBossSkillRecordName, this);
        RecordSystem.RegistRecordCallback(XinfaRecordName, this);
        RecordSystem.RegistRecordCallback(PassivitySkillRecordName, this);
        RecordSystem.RegistRecordCallback(SVSPassivitySkillRecordName, this);
        ViewSystem.RegistViewCallback(SkillViewID, this);

        CustomSystem.RegistCustomCallback(1001, UnLockSkillAndXinfaCallBack);

        // Dictionary.Add throws on a duplicate key, so ResourceUnLoad (which clears the map) must
        // run between two loads.
        ReadChangeModelSkillDic();
    }

    /// <summary>
    /// Mirrors ResourceLoad and empties every instance delegate; the static mCrossBossCall and
    /// officeSkillId are left as they are.
    /// </summary>
    public void ResourceUnLoad()
    {
        RecordSystem.UnRegistRecordCallback(ShortCutRecordName, this);
        RecordSystem.UnRegistRecordCallback(CrossBossSkillRecordName, this);
        RecordSystem.UnRegistRecordCallback(XinfaRecordName, this);
        RecordSystem.UnRegistRecordCallback(PassivitySkillRecordName, this);
        RecordSystem.UnRegistRecordCallback(SVSPassivitySkillRecordName, this);
        ViewSystem.UnRegistViewCallback(SkillViewID, this);
        CustomSystem.UnRegistCustomCallback(1001, UnLockSkillAndXinfaCallBack);
        SkillModify.ClearCalls();
        XinfaModify.ClearCalls();
        ShortCutSkillModify.ClearCalls();
        LockSkillCallBack.ClearCalls();
        LockXinfaCallBack.ClearCalls();
        LoadShortCutRecord.ClearCalls();
        passivitySkillModify.ClearCalls();
        SVSpassivitySkillModify.ClearCalls();
        LockPassivitySkillCallBack.ClearCalls();
        LockSVSPassivitySkillCallBack.ClearCalls();
        ResetPassvitySkillPointCallBack.ClearCalls();
        ResetSVSPassvitySkillPointCallBack.ClearCalls();
        BloodSkillSkillModify.ClearCalls();
        ClearChangeSkillDic();
    }

    private void QueryData()
    {
        // With no current player nothing is read; the caches keep their old values.
        IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (obj == null)
            return;

        GameRecord rec = obj.GetGameRecordByName(ShortCutRecordName);
        if (rec != null)
        {
            int rows = rec.GetRowCount();
            // Replays the whole record as one add-row event starting at row 0; the handler itself
            // caps shortcut rows at 11.
            on_record_add_row(ShortCutRecordName, 0, rows);
        }

        IGameView view = Instance.Get<Game>().mGameClient.GetView(SkillViewID);
        if (view != null)
        {
            int view_count = view.GetCapacity();
            // Index 0 is skipped; a capacity of 20 gives calls for indices 1 through 19.
            for (int i = 1; i < view_count; ++i)
            {
                on_view_add(SkillViewID, i);
            }
        }

        GameRecord rec2 = obj.GetGameRecordByName(XinfaRecordName);
        if (rec2 != null)
        {
            int rows = rec2.GetRowCount();
            on_record_add_row(XinfaRecordName, 0, rows);
        }

        // The cross-boss record is not replayed here; it is only seen through later record events.
        GameRecord rec3 = obj.GetGameRecordByName(PassivitySkillRecordName);
        if (rec3 != null)
        {
            int rows = rec3.GetRowCount();
            on_record_add_row(PassivitySkillRecordName, 0, rows);
        }

        GameRecord rec4 = obj.GetGameRecordByName(SVSPassivitySkillRecordName);
        if (rec4 != null)
        {
            int rows = rec4.GetRowCount();
            on_record_add_row(SVSPassivitySkillRecordName, 0, rows);
        }
    }

    //注册解锁技能的回调
    public void RegistLockSkillCallBack(UserDelegate.OnCallBack callback)
    {
        // Null callbacks are ignored; adding and removing go through UserDelegate's call list.
        if (callback == null)
            return;
        LockSkillCallBack.AppendCalls(callback);
    }

    //移除解锁技能的回调
    public void UnRegistLockSkillCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockSkillCallBack.RemoveCalls(callback);
    }

    //注册解锁心法的回调
    public void RegistLockXinfaCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockXinfaCallBack.AppendCalls(callback);
    }

    //移除解锁心法的回调
    public void UnRegistLockLockXinfaCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockXinfaCallBack.RemoveCalls(callback);
    }

    //注册技能属性发生变化的回调
    public void RegistSkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        SkillModify.AppendCalls(callback);
    }

    //移除技能属性发生变化的回调
    public void UnRegistSkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        SkillModify.RemoveCalls(callback);
    }

    // 注册心法属性发生变化的回调
    public void RegistXinfaModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        XinfaModify.AppendCalls(callback);
    }

    // 移除心法属性发生变化的回调
    public void UnRegistXinfaModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        XinfaModify.RemoveCalls(callback);
    }

    //注册技能属性发生变化的回调
    public void RegistShortCutSkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        ShortCutSkillModify.AppendCalls(callback);
    }

    //移除技能属性发生变化的回调
    public void UnRegistShortCutSkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        ShortCutSkillModify.RemoveCalls(callback);
    }

    //注册被动技能属性发生变化的回调
    public void RegistPassivitySkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        passivitySkillModify.AppendCalls(callback);
    }

    public void RegistSVSPassivitySkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        SVSpassivitySkillModify.AppendCalls(callback);
    }
    //移除被动技能属性发生变化的回调
    public void UnRegistPassivitySkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        passivitySkillModify.RemoveCalls(callback);
    }

    public void UnRegistSVSPassivitySkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        SVSpassivitySkillModify.RemoveCalls(callback);
    }
    //注册被动技能属性发生变化的回调
    public void RegistPassivitySkillLockCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockPassivitySkillCallBack.AppendCalls(callback);
    }

    public void RegistSVSPassivitySkillLockCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockSVSPassivitySkillCallBack.AppendCalls(callback);
    }
    //移除被动技能属性发生变化的回调
    public void UnRegistPassivitySkillLockCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockPassivitySkillCallBack.RemoveCalls(callback);
    }

    public void UnRegistSVSPassivitySkillLockCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback == null)
            return;
        LockSVSPassivitySkillCallBack.RemoveCalls(callback);
    }


    /// <summary>
    /// 注册快捷技能加载完毕的回调
    /// </summary>
    public void RegistShortCutSkillCompleteCallBack(UserDelegate.OnCallBack callback)
    {
        // The callback is appended with no null check and then called right away once for each
        // slot 0 to 10 (11 calls), so a late listener sees every slot without waiting for a record
        // event.
        LoadShortCutRecord.AppendCalls(callback);
        if (callback != null)
        {
            for (int i = 0; i < 11; i++)
            {
                callback(new object[] { i });
            }
        }
    }

    public void UnRegistShortCutSkillCompleteCallBack(UserDelegate.OnCallBack callback)
    {
        // Unlike most removers here, no null check is made before RemoveCalls.
        LoadShortCutRecord.RemoveCalls(callback);
    }

    public void RegistResetPassivityPointCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
            ResetPassvitySkillPointCallBack.AppendCalls(callback);
    }

    public void RegistResetSVSPassivityPointCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
            ResetSVSPassvitySkillPointCallBack.AppendCalls(callback);
    }

    public void UnRegistResetPassivityPointCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
            ResetPassvitySkillPointCallBack.RemoveCalls(callback);
    }

    public void UnRegistResetSVSPassivityPointCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
            ResetSVSPassvitySkillPointCallBack.RemoveCalls(callback);
    }
    /// <summary>
    /// 增加水果技能刷新回调
    /// </summary>
    public void RegistBloodSkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
            BloodSkillSkillModify.AppendCalls(callback);
    }
    /// <summary>
    /// 删除水果技能刷新回调
    /// </summary>
    public void UnRegistBloodSkillModifyCallBack(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
            BloodSkillSkillModify.RemoveCalls(callback);
    }

    public void on_create_view(int view_id, int capacity)
    {

    }

    public void on_delete_view(int view_id)
    {

    }

    public void on_view_property(int view_id, int count)
    {

    }

    // 通知技能视图中一项技能添加
    public void on_view_add(int view_id, int obj_index)
    {
        // Each view object is matched by its Config string; objects without a Config property are
        // skipped.
        IGameViewObj skill = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        string config = string.Empty;
        int level = 0;

        if (skill != null && skill.QueryPropString("Config", ref config))
        {
            // Config 10999 is kept out of SkillInfo and stored through SetBloodSkill; listeners
            // fire only when the level read differs from the stored one, and the return keeps it
            // out of the general path below.
            if (config == "10999")
            {
                // Stays -1 if the object has no Level property, and -1 is then compared with the
                // stored level.
                int lv = -1;
                skill.QueryPropInt("Level", ref lv);
                if (lv != SkillData.currentData.GetBloodSkill().lv)
                {
                    SkillData.currentData.SetBloodSkill(lv);
                    if (BloodSkillSkillModify != null)
                    {
                        BloodSkillSkillModify.ExecuteCalls(null);
                    }
                }
                return;
            }

            // Configs unknown to SkillData are ignored; known ones are marked unlocked, Level is
            // replaced only when the property exists, and StorageNum is read straight into the
            // field.
            SkillData.SkillInfo info = SkillData.GetSkillInfo(config);
            if (info != null)
            {
                info._lock = false;
                if (skill.QueryPropInt("Level", ref level))
                    info.Level = level;
                skill.QueryPropInt("StorageNum", ref info.iStorageNum);
                if (SkillModify != null)
                    SkillModify.ExecuteCalls(config);
            }
        }
    }

    // 通知技能视图中一项技能删除
    public void on_view_remove(int view_id, int obj_index)
    {

    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {



    }

    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        // Runs for every property change, whatever its name, and repeats the on_view_add logic so
        // that any change re-reads Level and StorageNum.
        IGameViewObj skill = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        string config = string.Empty;
        int level = 0;

        if (skill != null && skill.QueryPropString("Config", ref config))
        {
            if (config == "10999")
            {
                int lv = -1;
                skill.QueryPropInt("Level", ref lv);
                if (lv != SkillData.currentData.GetBloodSkill().lv)
                {
                    SkillData.currentData.SetBloodSkill(lv);
                    if (BloodSkillSkillModify != null)
                    {
                        BloodSkillSkillModify.ExecuteCalls(null);
                    }
                }
                return;
            }

            SkillData.SkillInfo info = SkillData.GetSkillInfo(config);

            if (info != null)
            {
                info._lock = false;
                if (skill.QueryPropInt("Level", ref level))
                    info.Level = level;
                skill.QueryPropInt("StorageNum", ref info.iStorageNum);
                if (SkillModify != null)
                    SkillModify.ExecuteCalls(config);
            }
        }
    }

    //通知记录表的记录数量
    public void on_record_table(int nRecordCount)
    {

    }

    // 通知记录改变(增加行)
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        // Routes by record name; names not handled here are ignored.
        if (strRecordName == XinfaRecordName)
        {
            // Only citta rows 0 to 3 are kept: nRow 2 with nRows 5 gives end = min(4, 7) = 4, so
            // rows 2 and 3 are read.
            if (nRow >= 4 || nRow < 0)
                return;
            int end = Mathf.Min(4, nRow + nRows);
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            // The player and the record are used here without a null check, unlike the other
            // branches.
            GameRecord m_XinfaInlayRecord = obj.GetGameRecordByName(strRecordName);
            for (int i = nRow; i < end; ++i)
            {
                string config = m_XinfaInlayRecord.GetString(i, (int)CittaRecCol.CITTA_COL_ID);
                Var level = Var.zero;
                m_XinfaInlayRecord.GetValue(i, (int)CittaRecCol.CITTA_COL_LEVEL, ref level);

                SkillData.XinfaInfo info = SkillData.GetXinfaInfo(config);
                if (info != null)
                {
                    info._level = level.GetInt();
                    info._lock = false;
                    m_XinfaInlayRecord.GetInt(i, (int)CittaRecCol.CITTA_COL_SOUL_ADD_LEVEL, ref info._soulAddLvl);
                    if (XinfaModify != null)
                        XinfaModify.ExecuteCalls(config);
                }
            }
        }
        else if (strRecordName == CrossBossSkillRecordName)//伙伴比武
        {
            // Rows are read from nRow to the record's total row count, not nRow + nRows, and each
            // row overwrites the shortcut slot with the same index.
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            GameRecord rec = obj.GetGameRecordByName(strRecordName);
            iInllusionSkillRowNums = rec.GetRowCount();
            for (int i = nRow; i < iInllusionSkillRowNums; i++)
            {
                string name = string.Empty;
                obj.QueryRecordString(strRecordName, i, 0, ref name);

                // Overwritten on every row, so the mode of the last row read decides the branch
                // below; if the loop reads no row, the previous mode stays.
                isCrossBoss = ShapeChangeDataManager.GetChangeTypeBySkillId(name);

                SkillData.SetShortCutSkillList(i, name);
                if (LoadShortCutRecord != null)
                    LoadShortCutRecord.ExecuteCalls(i);
            }
            // The atlas is loaded only once, while m_CrossBossAtlas is null. If it is already
            // loaded, mCrossBossCall(2) fires at once.
            if (isCrossBoss == TaskChangeMode.CrossBoss)
            {
                if (SkillData.currentData.m_CrossBossAtlas == null)
                {
                    ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIAtlas, "CrossBossSkill"), delegate(VarStore objs) {
                        GameObject go = objs[0] as GameObject;
                        if (go != null)
                        {
                            SkillData.currentData.m_CrossBossAtlas = go.GetComponent<UIAtlas>();
                        }

                        ResourceManager.UnloadAsset(objs);

                        if (mCrossBossCall != null)
                        {
                            mCrossBossCall.ExecuteCalls(2);
                        }
                    });
                }
                else if (mCrossBossCall != null)
                {
                    mCrossBossCall.ExecuteCalls(2);
                }
            }
            else if (isCrossBoss == TaskChangeMode.ChangeCar || isCrossBoss == TaskChangeMode.GuildChangeCar)
            {
                // These two modes only load the atlas and fire no mCrossBossCall.
                if (SkillData.currentData.m_CrossBossAtlas == null)
                {
                    ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIAtlas, "CrossBossSkill"), delegate(VarStore objs) {
                        GameObject go = objs[0] as GameObject;
                        if (go != null)
                        {
                            SkillData.currentData.m_CrossBossAtlas = go.GetComponent<UIAtlas>();
                        }

                        ResourceManager.UnloadAsset(objs);

                    });
                }
            }
            else if (isCrossBoss == TaskChangeMode.Car)
            {
                // 增加坐骑回调，需增加配表外的技能
                if (SkillData.currentData.m_CrossBossAtlas == null)
                {
                    ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIAtlas, "CrossBossSkill"), delegate(VarStore objs) {
                        GameObject go = objs[0] as GameObject;
                        if (go != null)
                        {
                            SkillData.currentData.m_CrossBossAtlas = go.GetComponent<UIAtlas>();
                        }

                        ResourceManager.UnloadAsset(objs);

                    });
                }
                // Puts the stored officeSkillId back into the slot named by config
                // "changeRole_Car_Skill_Sum"; if that value is "10", slot 10 gets the skill and
                // LoadShortCutRecord(10) fires. Skipped if either string is empty.
                if (!string.IsNullOrEmpty(officeSkillId))
                {
                    string configSummary = GameConfigManager.GetConfigDataById("changeRole_Car_Skill_Sum");
                    if (!string.IsNullOrEmpty(configSummary))
                    {
                        int row = UtilTools.IntParse(configSummary);
                        SkillData.SetShortCutSkillList(row, officeSkillId);
                        if (LoadShortCutRecord != null)
                        {
                            LoadShortCutRecord.ExecuteCalls(row);
                        }
                    }
                }
            }
            else if (mCrossBossCall != null)
            {
                mCrossBossCall.ExecuteCalls(0);
            }
        }
        else if (strRecordName == ShortCutRecordName)
        {
            // Stored before the range check, so out-of-range values are kept too; on_record_clear
            // checks them again before use.
            beginRow = nRow;
            endRows = nRows;
            // Shortcut slots run from 0 to 10: nRow 9 with nRows 5 gives end = min(11, 14) = 11,
            // so slots 9 and 10 are read.
            if (nRow >= 11 || nRow < 0)
                return;
            int end = Mathf.Min(11, nRow + nRows);
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            for (int i = nRow; i < end; i++)
            {
                string name = string.Empty;
                obj.QueryRecordString(strRecordName, i, 0, ref name);

                SkillData.SetShortCutSkillList(i, name);
                if (LoadShortCutRecord != null)
                    LoadShortCutRecord.ExecuteCalls(i);
                string configOffice = GameConfigManager.GetConfigDataById(strOfficialSkillIndex);//官员坐骑默认开启的官员技能
                // Only a non-empty skill in the configured slot is stored, so emptying that slot
                // keeps the previous officeSkillId.
                if (!string.IsNullOrEmpty(configOffice) && i == UtilTools.IntParse(configOffice) && !string.IsNullOrEmpty(name))
                {
                    officeSkillId = name;//记录官员坐骑的官员技能
                }
            }
        }
        else if (strRecordName == PassivitySkillRecordName)
        {
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            // Passive rows have no upper cap; rows nRow to nRow + nRows - 1 are read, and skills
            // unknown to SkillData are skipped.
            for (int i = 0; i < nRows; i++)
            {
                int skillID = 0;//技能ID
                int lvl = 0;//技能等级
                int hislvl = 0;//技能历史等级
                obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SKILL_ID, ref skillID);
                obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SKILL_LEVEL, ref lvl);
                obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SKILL_HIS_LEVEL, ref hislvl);
                SkillData.PassiveSkill data = SkillData.GetPassivitySkill(skillID);
                if (data != null)
                {
                    // prevLv keeps the old level so listeners can compare it with lv; this branch
                    // fires the lock delegate, not passivitySkillModify.
                    data.prevLv = data.lv;//前等级
                    data.lv = lvl;//当前等级
                    obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SOUL_ADD_LEVEL, ref data._soulAddLvl);
                    data.historyMaxLv = hislvl;//历史等级
                    if (LockPassivitySkillCallBack != null)
                    {
                        LockPassivitySkillCallBack.ExecuteCalls(data);
                    }
                }
            }
        }
        else if (strRecordName == SVSPassivitySkillRecordName)
        {
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            // Same as the passive branch above, but looked up in the SVS table and sent to the SVS
            // lock delegate.
            for (int i = 0; i < nRows; i++)
            {
                int skillID = 0; // 技能ID
                int lvl = 0; // 技能等级
                int hislvl = 0; // 历史等级
                obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SKILL_ID, ref skillID);
                obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SKILL_LEVEL, ref lvl);
                obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SKILL_HIS_LEVEL, ref hislvl);
                SkillData.PassiveSkill data = SkillData.GetSVSPassivitySkill(skillID);
                if (data != null)
                {
                    data.prevLv = data.lv;//前等级
                    data.lv = lvl;//当前等级
                    obj.QueryRecordInt(strRecordName, i + nRow, (int)PassiveSkillRec.PS_COL_SOUL_ADD_LEVEL, ref data._soulAddLvl);
                    data.historyMaxLv = hislvl;//历史等级
                    if (LockSVSPassivitySkillCallBack != null)
                    {
                        LockSVSPassivitySkillCallBack.ExecuteCalls(data);
                    }
                }
            }
        }
    }

    public void on_record_remove_row(string strRecordName, int nRow)
    {

    }

    public void on_record_grid(string strRecordName, int nCount)
    {

    }

    // 通知记录中单个格子值改变
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        // Only this handler fires ShortCutSkillModify; add-row events fire LoadShortCutRecord
        // instead.
        if (strRecordName == ShortCutRecordName)
        {
            // Slots 0 to 10 are accepted, as in on_record_add_row. Only column 0 holds
            // the skill config.
            if (nRow >= 0 && nRow < 11 && nCol == 0)
            {
                // Used without a null check, unlike the other branches of this handler.
                IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
                string config = string.Empty;
                obj.QueryRecordString(ShortCutRecordName, nRow, 0, ref config);
                string configOffice = GameConfigManager.GetConfigDataById(strOfficialSkillIndex);//官员坐骑默认开启的官员技能
                if (!string.IsNullOrEmpty(configOffice) && nRow == UtilTools.IntParse(configOffice) && !string.IsNullOrEmpty(config))
                {
                    officeSkillId = config;//记录官员坐骑的官员技能
                }
                SkillData.SetShortCutSkillList(nRow, config);
                if (ShortCutSkillModify != null)
                    ShortCutSkillModify.ExecuteCalls(nRow);
            }
        }
        else if (strRecordName == XinfaRecordName)
        {
            // Same 0 to 3 row range as the citta add-row branch.
            if (nRow >= 4 || nRow < 0)
                return;
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            GameRecord m_XinfaInlayRecord = obj.GetGameRecordByName(strRecordName);
            if (m_XinfaInlayRecord == null)
                return;
            string config = m_XinfaInlayRecord.GetString(nRow, (int)CittaRecCol.CITTA_COL_ID);
            Var level = new Var();

            m_XinfaInlayRecord.GetValue(nRow, (int)CittaRecCol.CITTA_COL_LEVEL, ref level);
            SkillData.XinfaInfo info = SkillData.GetXinfaInfo(config);
            if (info != null)
            {
                // Compared before _level is overwritten below, so the sound at PlayUIAudio(23)
                // plays only when the level rises; swapping the two steps would stop it from
                // playing.
                if (level.GetInt() > info._level)
                {
                    SoundControl.PlayUIAudio(23);
                }

                info._level = level.GetInt();
                m_XinfaInlayRecord.GetInt(nRow, (int)CittaRecCol.CITTA_COL_SOUL_ADD_LEVEL, ref info._soulAddLvl);
                info._lock = false;
                if (XinfaModify != null)
                    XinfaModify.ExecuteCalls(config);
            }
        }
        else if (strRecordName == PassivitySkillRecordName)
        {
            // A single changed passive cell re-reads the whole row and fires passivitySkillModify
            // with the skill ID; the lock delegate is used only for added rows.
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            int skillID = 0;        //技能ID
            int lvl = 0;            //技能等级
            int hislvl = 0;         //技能历史等级
            obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SKILL_ID, ref skillID);
            obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SKILL_LEVEL, ref lvl);
            obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SKILL_HIS_LEVEL, ref hislvl);
            SkillData.PassiveSkill data = SkillData.GetPassivitySkill(skillID);
            if (data != null)
            {
                data.prevLv = data.lv;//前等级
                data.lv = lvl;//当前等级
                data.historyMaxLv = hislvl;//历史等级
                obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SOUL_ADD_LEVEL, ref data._soulAddLvl);
                if (passivitySkillModify != null)
                {
                    passivitySkillModify.ExecuteCalls(skillID);
                }
            }
        }
        else if (strRecordName == SVSPassivitySkillRecordName)
        {
            // Same as the passive branch, using the SVS table and SVS modify delegate.
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            int skillID = 0;        //技能ID
            int lvl = 0;            //技能等级
            int hislvl = 0;         //技能历史等级
            obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SKILL_ID, ref skillID);
            obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SKILL_LEVEL, ref lvl);
            obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SKILL_HIS_LEVEL, ref hislvl);
            SkillData.PassiveSkill data = SkillData.GetSVSPassivitySkill(skillID);
            if (data != null)
            {
                data.prevLv = data.lv;//前等级
                data.lv = lvl;//当前等级
                data.historyMaxLv = hislvl;//历史等级
                obj.QueryRecordInt(strRecordName, nRow, (int)PassiveSkillRec.PS_COL_SOUL_ADD_LEVEL, ref data._soulAddLvl);
                if (SVSpassivitySkillModify != null)
                {
                    SVSpassivitySkillModify.ExecuteCalls(skillID);
                }
            }
        }
    }

    // 通知记录表的清空
    public void on_record_clear(string strRecordName)
    {
        // Only the cross-boss record is handled. Its mode is reset and listeners get 0, then
        // shortcut slots beginRow to min(11, beginRow + endRows) - 1 are read again from the
        // ShortCut record; after an add of (0, 11) all slots 0 to 10 are restored.
        if (strRecordName == CrossBossSkillRecordName)
        {
            isCrossBoss = TaskChangeMode.Nothing;
            if (mCrossBossCall != null)
            {
                mCrossBossCall.ExecuteCalls(0);
            }
            if (beginRow >= 11 || beginRow < 0)
                return;
            int end = Mathf.Min(11, beginRow + endRows);
            IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (obj == null)
                return;
            for (int i = beginRow; i < end; i++)
            {
                string name = string.Empty;
                obj.QueryRecordString(ShortCutRecordName, i, 0, ref name);

                SkillData.SetShortCutSkillList(i, name);
                if (LoadShortCutRecord != null)
                    LoadShortCutRecord.ExecuteCalls(i);
            }
        }
    }

    private void UnLockSkillAndXinfaCallBack(VarList args)
    {
        // Argument 2 holds the message subtype and the payload starts at argument 3.
        int type = args.GetInt(2);
        if ((int)CustomSkillSetupMsg.ESKILL_SETUP_CITTA_UNLOCKED == type)
        {
            // For citta unlock, argument 3 is the citta row, which UnLockXinfa reads from the
            // skill view.
            int index = args.GetInt(3);
            UnLockXinfa(index);
        }
        else if ((int)CustomSkillSetupMsg.ESKILL_SETUP_SKILL_UNLOCKED == type)
        {
            UnLockSkill(args, 3);
        }
        else if ((int)CustomSkillSetupMsg.ESKILL_PASSIVE_SKILL_RESET_SUC == type)
        {
            if (ResetPassvitySkillPointCallBack != null)
            {
                ResetPassvitySkillPointCallBack.ExecuteCalls(null);
            }
        }
        else if ((int)CustomSkillSetupMsg.SVSESKILL_PASSIVE_SKILL_RESET_SUC == type)
        {
            if (ResetSVSPassvitySkillPointCallBack != null)
            {
                ResetSVSPassvitySkillPointCallBack.ExecuteCalls(null);
            }
        }
    }

    /// <summary>
    /// Payload starting at index: a count, then count pairs of skill config string and level. With
    /// index 3 and a count of 2, the pairs are at 4,5 and 6,7. A count of zero or less does
    /// nothing.
    /// </summary>
    private void UnLockSkill(VarList args, int index)
    {
        int count = args.GetInt(index++);
        if (count <= 0)
            return;
        for (int i = 0; i < count; i++)
        {
            string tips = args.GetString(index++);
            int level = args.GetInt(index++);
            SkillData.SkillInfo info = SkillData.GetSkillInfo(tips);
            if (info != null)
            {
                info._lock = false;
                info.Level = level;
                if (LockSkillCallBack != null)
                    LockSkillCallBack.ExecuteCalls(info);
            }
        }
    }

    private void UnLockXinfa(int row)
    {
        // Rows from 4 upward are ignored, matching the 0 to 3 citta range used elsewhere.
        if (row >= 4)
            return;
        IGameView view = Instance.Get<Game>().mGameClient.GetView(SkillViewID);
        if (view == null)
            return;
        GameRecord m_XinfaInlayRecord = view.GetGameRecordByName(XinfaRecordName);
        if (m_XinfaInlayRecord == null)
            return;

        string config = m_XinfaInlayRecord.GetString(row, (int)CittaRecCol.CITTA_COL_ID);
        Var level = new Var();

        // If the level cell can't be read, the row is not unlocked and no callback fires.
        if (!m_XinfaInlayRecord.GetValue(row, (int)CittaRecCol.CITTA_COL_LEVEL, ref level))
            return;

        SkillData.XinfaInfo info = SkillData.GetXinfaInfo(config);
        if (info != null)
        {
            info._level = level.GetInt();
            info._lock = false;
            m_XinfaInlayRecord.GetInt(row, (int)CittaRecCol.CITTA_COL_SOUL_ADD_LEVEL, ref info._soulAddLvl);
            if (LockXinfaCallBack != null)
                LockXinfaCallBack.ExecuteCalls(info);
        }
    }

    #region -----------------技能变身配表---------------------

    void ClearChangeSkillDic()
    {
        changeModelDic.Clear();
    }

    /// <summary>
    /// Config "changeRole_SkillId" lists comma-separated config ids; each id's value reads as
    /// "modelId,skill,skill...". For example "5,a,b" maps model 5 to ["a", "b"]. An empty or
    /// missing entry ends the read, and later ids are not loaded.
    /// </summary>
    void ReadChangeModelSkillDic()
    {
        string ttr = GameConfigManager.GetConfigDataById("changeRole_SkillId");
        if (string.IsNullOrEmpty(ttr))
            return;
        string[] strArr = UtilTools.Split(ttr, ',');
        for (int i = 0; i < strArr.Length; i++)
        {
            string ttr2 = GameConfigManager.GetConfigDataById(strArr[i]);
            if (string.IsNullOrEmpty(ttr2))
                return;
            string[] strArr2 = UtilTools.Split(ttr2, ',');
            if (strArr2.Length < 1)
                return;
            int model_Id = UtilTools.IntParse(strArr2[0]);
            List<string> Arr3 = new List<string>();
            Arr3.Clear();
            for (int j = 1; j < strArr2.Length; j++)
            {
                Arr3.Add(strArr2[j]);
            }
            changeModelDic.Add(model_Id, Arr3);
        }
    }

    /// <summary>
    /// Returns the first model whose list holds the skill, or 0 when none does or the map is empty;
    /// Dictionary enumeration order is not defined, so a skill listed under two models may match
    /// either.
    /// </summary>
    int GetChangeModelBySkillId(string skillId)
    {
        if (changeModelDic.Count < 1)
            return 0;
        foreach (KeyValuePair<int, List<string>> item in changeModelDic)
        {
            if (item.Value.Contains(skillId))
                return item.Key;
        }
        return 0;
    }
    #endregion
    
    /// <summary>
    /// Static reset of the shared cross-boss listeners and the stored officeSkillId, which
    /// ResourceUnLoad doesn't touch.
    /// </summary>
    public static void ClearChangeInfo()
    {
        if (mCrossBossCall != null)
        {
            mCrossBossCall.ClearCalls();
        }
        officeSkillId = string.Empty;
    }
}
