using System.Collections.Generic;
using UnityEngine;
using SysUtils;
using TinyBinaryXml;
using ZenvaLor.Interface;

/// <summary>
/// 翅羽飞升: the flying wings' tables (WingFlyUp, WingidUpgradeInfo, WingidStampActive,
/// immortal_devil_pack) and the player's records of them: one key row a wing (its type as key,
/// active 0/1), its properties' stage, level and progress, and its stamps (御印). The wing that
/// fights comes from the wing message. Record changes go to the UI through the delegate fields,
/// as (record name, row).
/// </summary>
public class WingFlyUpDataMgr : IRecord
{
    public class WingIdKeyInfo
    {
        public int nWingKey;    // 翅膀类型
        public int nIsActive;   // 1 已激活
    }

    public class WingIdValueInfo
    {
        public int nWingKey;
        public int nPropIndex;  // 属性序号 1-4
        public int nStage;      // 阶
        public int nLvl;        // 层
        public int nProgress;   // 当前进度
    }

    public class WingIdStampInfo
    {
        public int nWingKey;
        public int nPropIndex;  // 御印序号 1-4
        public int nIsActive;   // 1 已激活
        public int nCurProgress;
    }

    public enum WingStatus
    {
        NONE = 0,
        ACTIVE = 1,
    }

    const string KEY_RECORD = "wingid_key_info_rec";
    const string VALUE_RECORD = "wingid_value_info_rec";
    const string STAMP_RECORD = "wingid_stamp_info_rec";

    public UserDelegate onRecordAddDelegate = new UserDelegate();
    public UserDelegate onRecordRemoveDelegate = new UserDelegate();
    public UserDelegate onRecordChangeDelegate = new UserDelegate();

    static WingType s_CurFightWingType = WingType.WingType_None;
    static List<WingflyupDataVo> s_WingFlyUpData = null;

    public WingFlyUpDataMgr()
    {
        RecordSystem.RegistRecordCallback(KEY_RECORD, this);
        RecordSystem.RegistRecordCallback(VALUE_RECORD, this);
        RecordSystem.RegistRecordCallback(STAMP_RECORD, this);
    }

    #region 配置

    /// <summary>
    /// The WingFlyUp table, read on first use: WingType, WingModel, Scale, WingPic, SkillPic and
    /// the comma lists SkillId, SkillDesc.
    /// </summary>
    static List<WingflyupDataVo> FlyUpData
    {
        get
        {
            if (s_WingFlyUpData == null)
            {
                s_WingFlyUpData = new List<WingflyupDataVo>();
                ResourceManager.LoadAsset(ResourceDefine.XMLPATH_WING_FLY_UP, false, (args) =>
                {
                    TextAsset text = args[0] as TextAsset;
                    List<TbXmlNode> nodes = text != null ? TbXml.Load(text.bytes).docNode.GetNodes("Object/Property") : null;
                    if (nodes == null)
                    {
                        LogSystem.LogWarning("Config error , not found WingFlyUp!");
                    }
                    for (int i = 0; nodes != null && i < nodes.Count; i++)
                    {
                        WingflyupDataVo vo = new WingflyupDataVo();
                        vo.WingType = nodes[i].GetIntValue("WingType");
                        vo.WingModel = nodes[i].GetStringValue("WingModel");
                        vo.Scale = nodes[i].GetIntValue("Scale");
                        vo.WingPic = nodes[i].GetStringValue("WingPic");
                        vo.SkillPic = nodes[i].GetStringValue("SkillPic");
                        vo.SkillId.AddRange(UtilTools.Split(nodes[i].GetStringValue("SkillId"), ','));
                        vo.SkillDesc.AddRange(UtilTools.Split(nodes[i].GetStringValue("SkillDesc"), ','));
                        s_WingFlyUpData.Add(vo);
                    }
                    ResourceManager.UnloadAsset(args);
                }, null);
            }
            return s_WingFlyUpData;
        }
    }

    static WingflyupDataVo GetFlyUpData(int wingType)
    {
        List<WingflyupDataVo> list = FlyUpData;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].WingType == wingType)
            {
                return list[i];
            }
        }
        return null;
    }

    public static void GetAllWingFlyUpData(ref List<WingflyupDataVo> list)
    {
        if (list == null)
        {
            list = new List<WingflyupDataVo>();
        }
        list.Clear();
        list.AddRange(FlyUpData);
    }

    /// <summary>
    /// The upgrade row of a wing at a stage and level, or null.
    /// </summary>
    public static WingidupgradeinfoDataVo GetWingidUpgradeInfo(int wingType, int stage, int level)
    {
        WingidupgradeinfoDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WING_FLY_UP_WingidUpgradeInfo) as WingidupgradeinfoDataList;
        for (int i = 0; vo != null && vo.list != null && i < vo.list.Length; i++)
        {
            WingidupgradeinfoDataVo row = vo.list[i];
            if (row.WingType == wingType && row.Stage == stage && row.Level == level)
            {
                return row;
            }
        }
        return null;
    }

    /// <summary>
    /// The stamp row of a wing's stamp, or null.
    /// </summary>
    public static WingidstampactiveDataVo GetWingidstampactiveData(int wingType, int propIndex)
    {
        WingidstampactiveDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_WING_FLY_UP_WingidStampActive) as WingidstampactiveDataList;
        for (int i = 0; vo != null && vo.list != null && i < vo.list.Length; i++)
        {
            WingidstampactiveDataVo row = vo.list[i];
            if (row.WingidType == wingType && row.PropIndex == propIndex)
            {
                return row;
            }
        }
        return null;
    }

    public static WingidstampactiveDataVo GetWingidstampactiveDataByWingType(int wingType, int propIndex)
    {
        return GetWingidstampactiveData(wingType, propIndex);
    }

    /// <summary>
    /// The first property of a fly-up pack: its shown name, its value and whether it is a rate
    /// (in hundredths of a percent).
    /// </summary>
    public static void GetPackValue(string packId, ref string propName, ref float value, ref bool isRate)
    {
        PropPack pack = PropManager.GetWingFlyUpPropPack(packId);
        if (pack == null || pack.Keys.Count == 0)
        {
            return;
        }
        string key = pack.Keys[0];
        propName = TextManager.GetUIString(key);
        value = pack.GetPropValue(key);
        isRate = key.Contains("Rate");
    }

    public static string GetPropValueStr(float value, bool isRate)
    {
        if (isRate)
        {
            return UtilTools.StringBuilder(value / 100f, "%");
        }
        return value.ToString();
    }

    /// <summary>
    /// A property of a wing at its stage and level: base value, the stage's most and the part of it
    /// reached (progress over the row's progress), and what the next step costs. curStage is
    /// lowered to this property's stage (counted from 1) when that is lower.
    /// </summary>
    public static WingFlyUpPropInfo GetFlyUpPackageValue(int wingType, int stage, int level, int propIndex, int progress, ref int curStage)
    {
        WingidupgradeinfoDataVo row = GetWingidUpgradeInfo(wingType, stage, level);
        if (row == null)
        {
            return null;
        }
        int i = Mathf.Max(propIndex - 1, 0);
        WingFlyUpPropInfo info = new WingFlyUpPropInfo();
        GetPackValue(Item(row.BasePackID, i), ref info.strPropName, ref info.fBaseValue, ref info.bIsRate);
        GetPackValue(Item(row.ExPackID, i), ref info.strPropName, ref info.fMaxValue, ref info.bIsRate);
        info.fMaxProgress = UtilTools.IntParse(Item(row.MaxProgress, i), 0);
        info.fCurProgress = progress;
        info.fAddValue = info.fMaxProgress > 0 ? info.fMaxValue * Mathf.Min(progress / info.fMaxProgress, 1f) : 0f;
        info.nCurStage = stage;
        info.nCurLvl = level;
        info.strConsumeItemId = Item(row.NeedItemID, i);
        info.nConsumeItemCount = UtilTools.IntParse(Item(row.NeedItemNum, i), 0);
        info.isActive = true;
        if (stage + 1 < curStage)
        {
            curStage = stage + 1;
        }
        return info;
    }

    // The index-th of a comma list, the last one when there are fewer.
    static string Item(string list, int index)
    {
        string[] items = UtilTools.Split(list, ',');
        return items.Length == 0 ? string.Empty : items[Mathf.Min(index, items.Length - 1)];
    }

    public string GetWingBg(int wingType)
    {
        WingflyupDataVo vo = GetFlyUpData(wingType);
        return vo != null ? vo.WingPic : string.Empty;
    }

    public static string GetWingName(int wingType)
    {
        return UtilTools.StringBuilder("WingFlyUpName", wingType);
    }

    /// <summary>
    /// The skill frame of a wing and the effects behind its stamps and skills.
    /// </summary>
    public static WingFlyUpSkillBg GetSkillBg(int wingType)
    {
        WingflyupDataVo vo = GetFlyUpData(wingType);
        return new WingFlyUpSkillBg(vo != null ? vo.SkillPic : string.Empty,
            UtilTools.StringBuilder("UI_WingFlyUp_YuYin", wingType), UtilTools.StringBuilder("UI_WingFlyUp_Skill", wingType));
    }

    /// <summary>
    /// The picture and text of a wing's index-th skill (from 1).
    /// </summary>
    public static void GetSkillInfo(int wingType, int index, ref string picPath, ref string desc)
    {
        WingflyupDataVo vo = GetFlyUpData(wingType);
        if (vo == null)
        {
            return;
        }
        picPath = vo.SkillPic;
        if (index >= 1 && index <= vo.SkillDesc.Count)
        {
            desc = vo.SkillDesc[index - 1];
        }
    }

    public static void SetSkillIcon(int index, UISprite sprite)
    {
        if (sprite != null)
        {
            sprite.spriteName = UtilTools.StringBuilder("WingFlyUpSkill", index);
        }
    }

    /// <summary>
    /// A wing's model and the actions it plays in battle and when shown.
    /// </summary>
    public static void GetWingModel(int wingType, ref string modelName, ref string battleAction, ref string showAction)
    {
        WingflyupDataVo vo = GetFlyUpData(wingType);
        modelName = vo != null ? vo.WingModel : string.Empty;
        battleAction = "idle";
        showAction = "show";
    }

    /// <summary>
    /// Loads a wing model under parent (scale as text, 1 when empty), plays action on it and
    /// passes the model to callback. bUI draws it above the screen it stands in.
    /// </summary>
    public static void AssemWingModel(string model, Transform parent, string scale, string action, UserDelegate.OnCallBack callback, bool bUI)
    {
        if (string.IsNullOrEmpty(model) || parent == null)
        {
            return;
        }
        float fScale = UtilTools.FloatParse(scale, 1f);
        ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.WeaponPath, model), model, (GameObject go, object[] args) =>
        {
            if (go == null || parent == null)
            {
                return;
            }
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one * (fScale > 0f ? fScale : 1f);
            UtilTools.SetLayer(go, parent.gameObject.layer);
            if (bUI)
            {
                UtilTools.SetModelEffectRenderQueneByUI(go, 1);
            }
            AnimationProxy proxy = go.GetComponent<AnimationProxy>();
            if (proxy != null && !string.IsNullOrEmpty(action))
            {
                Instance.Get<ActionControl>().DoAction(proxy, action, 1f);
            }
            if (callback != null)
            {
                callback(go);
            }
        }, false);
    }

    /// <summary>
    /// Destroys the children of parent; bDetach takes them off first, so a search of parent no
    /// longer finds them in this frame.
    /// </summary>
    public static void DestroyChildObj(Transform parent, bool bDetach)
    {
        if (parent == null)
        {
            return;
        }
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            if (bDetach)
            {
                child.parent = null;
            }
            DestroyUtils.GameDestory(child.gameObject);
        }
    }

    #endregion

    #region 出战翅膀

    public static WingType GetCurFightWingType()
    {
        return s_CurFightWingType;
    }

    public static void SetCurFightWingType(int wingType)
    {
        s_CurFightWingType = (WingType)wingType;
    }

    public static void ReqCurFightWingType()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingS2CMessage.WING_S2C_REQUEST_CUR_USE_WINGID);
    }

    /// <summary>
    /// The wing message (613): the fighting wing's answer carries its type.
    /// </summary>
    public static void ParseWingArgs(VarList args)
    {
        if (args == null || args.GetCount() < 4)
        {
            return;
        }
        if (args.GetInt(2) == (int)WingS2CMessage.WING_S2C_REQUEST_CUR_USE_WINGID)
        {
            SetCurFightWingType(args.GetInt(3));
        }
    }

    /// <summary>
    /// Whether the fighting wing's stamp of that index is active.
    /// </summary>
    public static WingStatus GetSkillWingStateByIndex(int index)
    {
        List<WingIdStampInfo> stamps = Instance.Get<WingFlyUpDataMgr>().GetWingIdStampDataByWingType((int)s_CurFightWingType);
        for (int i = 0; i < stamps.Count; i++)
        {
            if (stamps[i].nPropIndex == index && stamps[i].nIsActive == 1)
            {
                return WingStatus.ACTIVE;
            }
        }
        return WingStatus.NONE;
    }

    #endregion

    #region 记录

    static IGameObj GetPlayer()
    {
        Game game = Instance.Get<Game>();
        return game != null && game.mGameClient != null ? game.mGameClient.GetCurrentPlayer() : null;
    }

    static int RecordInt(IGameObj player, string record, int row, int col)
    {
        int value = 0;
        player.QueryRecordInt(record, row, col, ref value);
        return value;
    }

    /// <summary>
    /// The key rows: the wings the player has.
    /// </summary>
    public List<WingIdKeyInfo> GetWingFlyData()
    {
        List<WingIdKeyInfo> list = new List<WingIdKeyInfo>();
        IGameObj player = GetPlayer();
        int rows = player != null ? player.GetRecordRows(KEY_RECORD) : 0;
        for (int i = 0; i < rows; i++)
        {
            WingIdKeyInfo info = new WingIdKeyInfo();
            info.nWingKey = RecordInt(player, KEY_RECORD, i, 0);
            info.nIsActive = RecordInt(player, KEY_RECORD, i, 1);
            list.Add(info);
        }
        return list;
    }

    public WingIdKeyInfo GetWingDataByWingType(int wingType)
    {
        List<WingIdKeyInfo> list = GetWingFlyData();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].nWingKey == wingType)
            {
                return list[i];
            }
        }
        return null;
    }

    public WingIdKeyInfo GetActiveWingData()
    {
        List<WingIdKeyInfo> list = GetWingFlyData();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].nIsActive == 1)
            {
                return list[i];
            }
        }
        return null;
    }

    public bool IsActive(int wingType)
    {
        WingIdKeyInfo info = GetWingDataByWingType(wingType);
        return info != null && info.nIsActive == 1;
    }

    public List<WingIdValueInfo> GetWingPropDataByWingKey(int wingKey)
    {
        List<WingIdValueInfo> list = new List<WingIdValueInfo>();
        IGameObj player = GetPlayer();
        int rows = player != null ? player.GetRecordRows(VALUE_RECORD) : 0;
        for (int i = 0; i < rows; i++)
        {
            if (RecordInt(player, VALUE_RECORD, i, 0) != wingKey)
            {
                continue;
            }
            WingIdValueInfo info = new WingIdValueInfo();
            info.nWingKey = wingKey;
            info.nPropIndex = RecordInt(player, VALUE_RECORD, i, 1);
            info.nStage = RecordInt(player, VALUE_RECORD, i, 2);
            info.nLvl = RecordInt(player, VALUE_RECORD, i, 3);
            info.nProgress = RecordInt(player, VALUE_RECORD, i, 4);
            list.Add(info);
        }
        return list;
    }

    public List<WingIdStampInfo> GetWingIdStampDataByWingType(int wingType)
    {
        List<WingIdStampInfo> list = new List<WingIdStampInfo>();
        IGameObj player = GetPlayer();
        int rows = player != null ? player.GetRecordRows(STAMP_RECORD) : 0;
        for (int i = 0; i < rows; i++)
        {
            if (RecordInt(player, STAMP_RECORD, i, 0) != wingType)
            {
                continue;
            }
            WingIdStampInfo info = new WingIdStampInfo();
            info.nWingKey = wingType;
            info.nPropIndex = RecordInt(player, STAMP_RECORD, i, 1);
            info.nIsActive = RecordInt(player, STAMP_RECORD, i, 2);
            info.nCurProgress = RecordInt(player, STAMP_RECORD, i, 3);
            list.Add(info);
        }
        return list;
    }

    public void on_record_table(int nRecordCount)
    {
    }

    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        onRecordAddDelegate.ExecuteCalls(strRecordName, nRow);
    }

    public void on_record_remove_row(string strRecordName, int nRow)
    {
        onRecordRemoveDelegate.ExecuteCalls(strRecordName, nRow);
    }

    public void on_record_grid(string strRecordName, int nCount)
    {
    }

    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        onRecordChangeDelegate.ExecuteCalls(strRecordName, nRow);
    }

    public void on_record_clear(string strRecordName)
    {
    }

    #endregion
}
