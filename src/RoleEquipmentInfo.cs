/*
 * Keeps a client-side cache of the player's equipped items and of each slot's strengthening, soul,
 * gem and refine data, and answers queries about them for UI code. Init registers this object for
 * view 1 and the EquStrengthenRec record, subscribes to RefineApplyRecord, then fills the caches;
 * CleanInstance or Dispose undo the registrations. Equipped items come from view objects with
 * idents 1 to 11 and are keyed by the equip position of their type, strengthening rows by their
 * column 0 slot index, and refine rows by equIndex, which are copied into each item's
 * EquipmentInfo. View and record handlers refresh the matching cache before notifying the public
 * delegates and UserDelegate lists, so listeners read refreshed data. The cast and refine checks
 * combine these caches with config tables, money and pack counts to pick default slots for the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvaLor.Interface;

//功能说明:存储当前玩家的装备数据.
public class RoleEquipmentInfo : IDisposable, IDataView, IRecord
{

    #region 索引相关声明
    /// <summary>
    /// Slots 1 to 10 are the regular equipment positions scanned by the default-slot helpers; 11 is
    /// the wing, which UpdateEquipData also reads but the default-slot helpers and the unified soul
    /// level leave out.
    /// </summary>
    public const int i_minEquipIndex = 1;
    public const int i_maxEquipIndex = 10;
    public const int i_wingIndex = 11;
    /// <summary>
    /// Column count the strengthening record must have; UpdateTableData and ChangeSingleGrid ignore
    /// the table when it differs. Columns 0 to 9 map to the ItemExtraProp fields in declaration
    /// order.
    /// </summary>
    public const int i_column = 10;
    /// <summary>
    /// Id of the client view that holds the equipped item objects; Init registers this object for
    /// it and both cleanup paths unregister it.
    /// </summary>
    public const int viewID=1;
    private const string str_recordTable="EquStrengthenRec";
    #endregion

    #region 角色装备物品数据
      /// <summary>
      /// Equipped items keyed by equip position from UtilsProp.GetEquipPosition, not by view ident.
      /// The dictionary owns its entries: removal and clearing call Destroy on each item before
      /// dropping it.
      /// </summary>
      private Dictionary<int, PackItemInfo> m_EquipDatas = new Dictionary<int, PackItemInfo>();
      public IGameView mRoleView;

    #endregion

    #region 角色装备强化表数据
      /// <summary>
      /// Row and column counts from the last read of the strengthening record; ChangeSingleGrid
      /// overwrites them before it validates a cell change.
      /// </summary>
      int iMaxRows;
      int iMaxCols;
      /// <summary>
      /// One entry per strengthening record row, keyed by the slot index in column 0; when two rows
      /// carry the same slot, the later row replaces the earlier one.
      /// </summary>
      public Dictionary<int, ItemExtraProp> m_ItemExtraPropDatas = new Dictionary<int, ItemExtraProp>();
      /// <summary>
      /// One strengthening record row; UpdateTableData and on_record_add_row fill the fields from
      /// columns 0 to 9 in the order they are declared.
      /// </summary>
      public class ItemExtraProp
      {
          public int index;            //孔位置
          public int strengthenLv;     //装备强化栏
          public string soulId;        //装备灵魂
          public int soulCollect;      //灵魂采集度.
          public string gemId_1;        //宝石栏位1
          public string gemId_2;        //宝石栏位2
          public string gemId_3;        //宝石栏位3
          public string gemId_4;        //宝石栏位4
          public string gemId_5;        //宝石栏位5
          /// <summary>
          /// Value of column 9, stored as read; nothing in this class interprets it.
          /// </summary>
          public int isGemId_5;      //第五个宝石是否开启.
      }
      public delegate void OnAddEquipment(int obj_index);

      /// <summary>
      /// Invoked by on_view_add after the UserDelegate list; every delegate field here is
      /// null-checked before use, so any of them may be left unset.
      /// </summary>
      public OnAddEquipment m_OnAddEquipment;
      public UserDelegate onViewAddDelegate;

      public delegate void OnRemoveEquipment(int obj_index);

      /// <summary>
      /// on_view_remove invokes this before onViewRemoveDelegate, the reverse of the order used
      /// when an item is added.
      /// </summary>
      public OnRemoveEquipment m_OnRemoveEquipment;
      public UserDelegate onViewRemoveDelegate;

      public delegate void OnViewChange(int view_id, int obj_index, string name);
      /// <summary>
      /// on_view_object_property_change fires onViewChangeDelegate, then m_OnViewChange, then
      /// m_OnViewDataChange, all with the same arguments and only after the changed item has been
      /// reloaded.
      /// </summary>
      public OnViewChange m_OnViewChange;
      public UserDelegate onViewChangeDelegate;

      /// <summary>
      /// 供需要进行装备数据查询的UI构建函数使用.
      /// </summary>
      /// <param name="view_id"></param>
      /// <param name="obj_index"></param>
      /// <param name="name"></param>
      public delegate void OnViewDataChange(int view_id, int obj_index, string name);
      public OnViewDataChange m_OnViewDataChange;

      public delegate void OnChangeEquipment(int index);
      /// <summary>
      /// Receives the slot index read from column 0 of the changed row, not the row number itself.
      /// </summary>
      public OnChangeEquipment m_OnChangeEquipment;
      public UserDelegate onRecordChangeDelegate;

      public delegate void OnUnifiedSoulLevelChanged();
      /// <summary>
      /// Raised only from on_record_single_grid, and only when the recomputed unified soul level or
      /// class differs from the stored pair.
      /// </summary>
      public OnUnifiedSoulLevelChanged m_OnUnifiedSoulLevelChanged;

    #endregion

    #region 角色装备精炼表数据
      /// <summary>
      /// Latest refine result per equipment slot, keyed by equIndex; it is copied into
      /// EquipmentInfo.refineData whenever an item is loaded or a refine row changes.
      /// </summary>
      private Dictionary<int, RefineMemberData> m_EquipRefineDatas = new Dictionary<int, RefineMemberData>();
      private RefineApplyRecord mRefineRecord;
    #endregion

      #region 单例及其初始化
      /// <summary>
      /// 清除该单例
      /// </summary>
      public static void CleanInstance()
      {
          // Tears down the registered singleton: unregisters the view and record callbacks,
          // destroys cached items, unsubscribes from refine updates and drops the listeners. The
          // equipment and strengthening dictionaries are set to null, so afterwards the getters
          // that test m_EquipDatas for null return their empty results; the refine dictionary is
          // only emptied.
          RoleEquipmentInfo _instance = Instance.Get<RoleEquipmentInfo>();
          if (_instance != null)
          {
              ViewSystem.UnRegistViewCallback(viewID, _instance);
              RecordSystem.UnRegistRecordCallback(str_recordTable, _instance);
              if (null != _instance.m_EquipDatas)
              {
                  // ClearEquipDataInfo must run before the field is nulled, because it iterates
                  // the dictionary to call Destroy on each cached item.
                  _instance.ClearEquipDataInfo();
                  _instance.m_EquipDatas = null;
              }
              if (null != _instance.m_ItemExtraPropDatas)
              {
                  _instance.m_ItemExtraPropDatas.Clear();
                  _instance.m_ItemExtraPropDatas = null;
              }

              if (null != _instance.m_EquipRefineDatas)
              {
                  _instance.m_EquipRefineDatas.Clear();
              }

              if (_instance.mRefineRecord != null)
              {
                  // Unsubscribes the same method group that Init subscribed, so the refine record
                  // stops calling into this instance.
                  _instance.mRefineRecord.UnRegistCallback(_instance.UpdataRefinData);
                  _instance.mRefineRecord = null;
              }

              _instance.m_OnViewDataChange = null;
              _instance.m_OnViewChange = null;
              _instance.m_OnAddEquipment = null;
              _instance.m_OnRemoveEquipment = null;
              _instance.m_OnChangeEquipment = null;
              _instance.m_OnUnifiedSoulLevelChanged = null;
              _instance.onViewAddDelegate = null;
              _instance.onViewRemoveDelegate = null;
              _instance.onRecordChangeDelegate = null;
          }
      }

      public void Init()
      {
          ViewSystem.RegistViewCallback(viewID, this);
          RecordSystem.RegistRecordCallback(str_recordTable, this);

          // Instance.Get must yield a RefineApplyRecord here, since RegistCallback and QueryData
          // use the result without a null check.
          mRefineRecord = Instance.Get<RefineApplyRecord>();
          mRefineRecord.RegistCallback(UpdataRefinData);

          UpdateEquipData();
          UpdateTableData();
          QueryData();
          // The UserDelegate lists are created last; view events that arrive earlier skip them
          // because every handler checks them for null first.
          onViewAddDelegate = new UserDelegate();
          onViewRemoveDelegate = new UserDelegate();
          onViewChangeDelegate = new UserDelegate();
          onRecordChangeDelegate = new UserDelegate();
      }

      #endregion

      /// <summary>
      /// 初始化装备精炼结果数据
      /// </summary>
      void QueryData()
      {
          // Rebuilds the refine map from the record's rows; Dictionary.Add throws if two rows
          // share an equIndex, whereas the update path overwrites.
          m_EquipRefineDatas.Clear();
          for (int i = 0; i < mRefineRecord.Data.Count; i++)
          {
              m_EquipRefineDatas.Add(mRefineRecord.Data[i].equIndex, mRefineRecord.Data[i]);
          }
      }

      #region 接口

      /// <summary>
      /// 根据装备孔位索引,获取装备的物品数据信息.
      /// </summary>
      /// <param name="index">装备的孔位置</param>
      /// <returns></returns>
      public PackItemInfo GetEquipDataByIndex(int index)
      {
          // Returns null for an empty slot and also once CleanInstance has dropped the dictionary.
          if (null != m_EquipDatas && m_EquipDatas.ContainsKey(index))
          {
              return m_EquipDatas[index];
          }
          return null;
      }

      /// <summary>
      /// 根据装备的物品配置ID,获取装备的物品数据信息.
      /// </summary>
      /// <param name="strID"></param>
      /// <returns></returns>
      public PackItemInfo GetEquipDataByID(string strID)
      {
          if (null != m_EquipDatas)
          {
              // Keys are copied to a list before scanning; matching is by config id, so when two
              // equipped items share an id the first one in key enumeration order wins.
              List<int> equipKeys = new List<int>(m_EquipDatas.Keys);
              for (int i = 0; i < equipKeys.Count; i++)
              {
                  if (m_EquipDatas[equipKeys[i]].itemId == strID)
                  {
                      return m_EquipDatas[equipKeys[i]];
                  }
              }
          }
          return null;
      }

      /// <summary>
      /// Works like GetEquipDataByID, but the match must also have red quality; otherwise null is
      /// returned.
      /// </summary>
      public PackItemInfo GetRedEquipDataByID(string strID)
      {
          if (null != m_EquipDatas)
          {
              List<int> equipKeys = new List<int>(m_EquipDatas.Keys);
              for (int i = 0; i < equipKeys.Count; i++)
              {
                  if (m_EquipDatas[equipKeys[i]].itemId == strID && 
                      m_EquipDatas[equipKeys[i]].quality == (int)TianDingDefine.FunctionColor.eRed)
                  {
                      return m_EquipDatas[equipKeys[i]];
                  }
              }
          }
          return null;
      }

      /// <summary>
      /// 获取指定部位红色装备的阶级
      /// </summary>
      /// <param name="strEquipType"></param>
      /// <returns></returns>
      public int GetRedEquipMaxStageLevel(string strEquipType)
      {
          // Scans for a red item whose EquipmentInfo type equals strEquipType and returns its
          // redStageLevel; items without an EquipmentInfo are skipped, and 0 means no such item
          // was found.
          if (null != m_EquipDatas)
          {
              List<int> equipKeys = new List<int>(m_EquipDatas.Keys);
              PackItemInfo packInfo = null;
              for (int i = 0; i < equipKeys.Count; i++)
              {
                  packInfo = m_EquipDatas[equipKeys[i]];
                  if (packInfo.quality == (int)TianDingDefine.FunctionColor.eRed)
                  {
                      EquipmentInfo equipInfo = packInfo.additional as EquipmentInfo;
                      if (equipInfo != null && equipInfo.strEquipType == strEquipType)
                      {
                          return packInfo.redStageLevel;
                      }
                  }
              }
          }
          return 0;
      }

      /// <summary>
      /// 获取第一个装备的装备在装备列表中的索引.装备的孔对应的索引是：1~10.翅膀索引是11.
      /// </summary>
      /// <returns></returns>
      public int GetFirstEquipIndex()
      {
          // Checks only slots 1 to 10 in ascending order, so the wing is never returned; -1 means
          // nothing is equipped in those slots.
          int firstIndex = -1;
          if (null != m_EquipDatas)
          {
              for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)//先查找装备.
              {
                  if (m_EquipDatas.ContainsKey(i))
                  {
                      firstIndex = i;
                      break;
                  }
              }
          }
          return firstIndex;
      }


      /// <summary>
      /// 获取可以铸造的装备索引
      /// </summary>
      /// <returns></returns>
      public int GetFirstCastEquipIndex()
      {
          // Picks a default slot for the casting panel in three passes over slots 1 to 10: the
          // first red item passing CheckCastCondition, else the first red item, else the first
          // equipped item. Example: slot 2 yellow, slot 4 red but short of materials, slot 6 red
          // and castable gives 6; without slot 6 it gives 4; with only slot 2 it gives 2; with
          // nothing equipped, -1.
          int firstIndex = -1;
          if (null != m_EquipDatas)
          {
              for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)
              {
                  if (m_EquipDatas.ContainsKey(i))
                  {
                      PackItemInfo packInfo = m_EquipDatas[i];
                      if (packInfo.quality == (int)TianDingDefine.FunctionColor.eRed && CheckCastCondition(packInfo))
                      {
                          firstIndex = i;
                          if (firstIndex != i_wingIndex)//翅膀不算铸造栏里.
                          {
                              break;
                          }
                      }
                  }
              }

              if (firstIndex == -1)//查找身上第一件红色装备 
              {
                  for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)
                  {
                      if (m_EquipDatas.ContainsKey(i))
                      {
                          PackItemInfo packInfo = m_EquipDatas[i];
                          if (packInfo.quality == (int)TianDingDefine.FunctionColor.eRed)
                          {
                              if (firstIndex != i_wingIndex)//翅膀不算铸造栏里.
                              {
                                  firstIndex = i;
                              }
                              break;
                          }
                      }
                  }
              }

              if (firstIndex == -1)//查找身上第一件装备
              {
                  firstIndex = GetFirstEquipIndex(); 
              }
          }

          // The wing index is turned into -1 so the panel never selects the wing.
          if (firstIndex == i_wingIndex)
          {
              firstIndex = -1;
          }

          return firstIndex;
      }

      /// <summary>
      /// Same three-pass choice as GetFirstCastEquipIndex, but the first pass uses CheckCanRefine,
      /// which also needs yellow or red quality, a high enough strengthen level and enough refine
      /// resources.
      /// </summary>
      public int GetFirstRefineEquipIndex()
      {
          int firstIndex = -1;
          if (null != m_EquipDatas)
          {
              for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)
              {
                  if (m_EquipDatas.ContainsKey(i) && CheckCanRefine(i))
                  {
                      firstIndex = i;
                      break;
                  }
              }
          }

          if (firstIndex == -1)//查找身上第一件红色装备 
          {
              for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)
              {
                  if (m_EquipDatas.ContainsKey(i))
                  {
                      PackItemInfo packInfo = m_EquipDatas[i];
                      if (packInfo.quality == (int)TianDingDefine.FunctionColor.eRed)
                      {
                          if (firstIndex != i_wingIndex)
                          {
                              firstIndex = i;
                          }
                          break;
                      }
                  }
              }
          }

          if (firstIndex == -1)
          {
              firstIndex = GetFirstEquipIndex();
          }

          if (firstIndex == i_wingIndex)
          {
              firstIndex = -1;
          }

          return firstIndex;
      }

      public bool CheckCanRefine(int idx)
      {
          // Returns false for an empty slot; otherwise quality, strengthen level and resources
          // must all pass.
          if(!m_EquipDatas.ContainsKey(idx))
          {
              return false;
          }

          PackItemInfo packinfo = m_EquipDatas[idx];

          if (packinfo.quality != (int)TianDingDefine.FunctionColor.eYellow && packinfo.quality != (int)TianDingDefine.FunctionColor.eRed)
          {
              return false;
          }

          // The slot's strengthen level comes from the registered singleton's record cache and
          // must reach the RefineStengthLv config value; a slot with no record row counts as level
          // 0.
          int equipLvl = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(idx);
          int enableCaseLv = UtilTools.IntParse(GameConfigManager.GetConfigDataById("RefineStengthLv"), 0);
          if (equipLvl < enableCaseLv)
          {
              return false;
          }


          if (!GetRefineMoneyIsOk())
          {
              return false;
          }

          return true;
      }

      
      
      public bool GetRefineMoneyIsOk()
      {
          // Works out the cost of the player's next refine and checks whether it can be paid
          // either with refine items plus gold or with ingots. The count starts at -1 and is not
          // adjusted when the BaptiseNum query reports failure.
          int hasRefineTime = -1;
          int refineTimesMax = UtilTools.IntParse(GameConfigManager.GetConfigDataById("RefineMax"), 0);
          Game game = Instance.Get<Game>();
          IGameSceneObj playerObj = game.mGameClient.GetSceneObj(ObjectManager.mRole.mstrIdent);
          if (playerObj == null)
          {
              LogSystem.LogWarning("sceneObj is null! in refineExecutor");
              return false;
          }

          // The next refine number is the current count plus one, capped at RefineMax. Example:
          // with RefineMax 10, a count of 3 gives 4 and a count of 10 stays 10.
          if (playerObj.QueryPropInt("BaptiseNum", ref hasRefineTime))
          {
              if (hasRefineTime >= refineTimesMax)
              {
                  hasRefineTime = refineTimesMax;
              }
              else
              {
                  hasRefineTime += 1;
              }
          }



          int itemConsumeNum = 0;
          int copperConsumeNum = 0;
          int yuanBaoConsumeNum = 0;
          // Item and copper costs come from the GaoJi tier and the ingot cost from the ZhiZun tier
          // for the same refine number; a missing cost entry leaves that cost at 0.
          RefineTimesConsume consume = RefineDataManager.GetConusmeByTime(StrengthenPanel.ChooseRefineType.GaoJi, hasRefineTime);
          if (consume != null)
          {
              itemConsumeNum = consume.itemConsumeNum;
          }

          RefineTimesConsume consume2 = RefineDataManager.GetConusmeByTime(StrengthenPanel.ChooseRefineType.GaoJi, hasRefineTime);
          if (consume2 != null)
          {
              copperConsumeNum = consume2.copperConsumeNum;
          }

          RefineTimesConsume consume3 = RefineDataManager.GetConusmeByTime(StrengthenPanel.ChooseRefineType.ZhiZun, hasRefineTime);
          if (consume3 != null)
          {
              yuanBaoConsumeNum = consume3.yuanBaoConsumeNum;
          }

          long userMoney = Instance.Get<MoneyData>().MGold;

          int refineItemIsHas = PackageDataManager.Instance.GetItemCountByItemId("Item2030001");
          long refineItemYuanBaoIsHas = Instance.Get<MoneyData>().MIngot;

          // Comparisons are strict: with an item cost of 2 and exactly 2 items held, the first
          // branch fails and only the ingot branch can pass. A cost of 0 still needs at least one
          // unit held, since 0 < 0 is false.
          if ((itemConsumeNum < refineItemIsHas && copperConsumeNum < userMoney) ||
              (yuanBaoConsumeNum < refineItemYuanBaoIsHas))
          {
              return true;
          }


          return false;
      }

      /// <summary>
      /// 查看所有道具,是否有铸造条件
      /// </summary>
      /// <returns></returns>
      public bool IsEquipCanCondition()
      {
          // True only when the casting function is unlocked and at least one cached item, from any
          // slot, passes CheckCastCondition.
          bool isFunctionOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZhuangbeiZhuzao);
          if (m_EquipDatas.Count==0||
              isFunctionOpen == false)
          {
              return false;
          }

          foreach(PackItemInfo packinfo in m_EquipDatas.Values)
          {
              if(CheckCastCondition(packinfo))
              {
                  return true;
              }
          }

          return false;
      }

      /// <summary>
      /// 检查晶石铸造条件
      /// </summary>
      /// <returns></returns>
      public bool CheckCastCondition(PackItemInfo packinfo)
      {
          // Applies separate rules for red and yellow quality; any other quality ends up rejected.
          if (packinfo == null)
          {
              return false;
          }

          // A red item needs a red cast config, enough of its ConsumItem, enough blood soul, not
          // being at both the maximum stage and full star, and a regular cast config whose smelt
          // point the player can pay. An item at maximum stage but below full star still passes
          // the stage check.
          if (packinfo.quality == (int)TianDingDefine.FunctionColor.eRed)
          {
              RedCastConfigData redConfigData = EquipStrengthenConfiger.GetRedCastConfigByEquipID(packinfo.itemId);
              if (redConfigData == null)
              {  
                  return false;
              }

              if (redConfigData != null)
              {
                  int consumCount = PackageDataManager.Instance.GetItemCountByItemId(redConfigData.ConsumItem);
                  if (redConfigData.ConsumCount > consumCount)
                  {
                      return false;
                  }
                  if (redConfigData.CapitalAmount > Instance.Get<MoneyData>().MBloodSoul)
                  {
                      return false;
                  }
                  if (packinfo.redStageLevel == RedCfgManager.s_RedInfo.StageMax
                      && packinfo.redStarLevel == RedCfgManager.s_RedInfo.FullStar)
                  {
                      return false;
                  }
              }
              
              CastConfigData castConfigData = EquipStrengthenConfiger.GetCastConfigByEquip(packinfo.itemId);
              if (castConfigData == null)
              {
                  return false;
              }

              if (castConfigData.SmeltPoint > Instance.Get<MoneyData>().MSmelt)
              {
                  return false;
              }
            
                return true;
           
          }
          else if (packinfo.quality == (int)TianDingDefine.FunctionColor.eYellow)
          {
             
              // A yellow item at or above the red minimum level needs its cast config, enough
              // accessory items and enough smelt points; the player's level is not checked on this
              // path.
              int level = ItemManager.GetEquipItemInfo(packinfo.itemId).iLimitLevel;
              if (level >= RedCfgManager.s_RedInfo.MinLevel)
              {
                  CastConfigData castConfigData = EquipStrengthenConfiger.GetCastConfigByEquip(packinfo.itemId);
                  if (castConfigData == null)
                  {
                      return false;
                  }
                  int accessoryCount = PackageDataManager.Instance.GetItemCountByItemId(castConfigData.Accessory);
                  if (castConfigData.AccessoryCount > accessoryCount)
                  {
                      return false;
                  }
                  if (castConfigData.SmeltPoint > Instance.Get<MoneyData>().MSmelt)
                  {
                      return false;
                  }
                  return true;
              }
            
          }

          // Reached only by yellow items below the red minimum level or by other qualities, which
          // stop here. The same material and smelt checks apply, and the player's level must also
          // reach the output equipment's limit level. Example: output limit level 60 with player
          // level 58 gives false.
          if (packinfo.quality != (int)TianDingDefine.FunctionColor.eYellow)
          {
              return false;
          }
          CastConfigData data = EquipStrengthenConfiger.GetCastConfigByEquip(packinfo.itemId);
          if (data == null)
          {
              return false;
          }

          int accessoryNum = PackageDataManager.Instance.GetItemCountByItemId(data.Accessory);
          if (accessoryNum < data.AccessoryCount)
          {
              return false;
          }

          if (Instance.Get<MoneyData>().MSmelt < data.SmeltPoint)
          {
              return false;
          }

          string strEquipId = data.OutputEquip;
          EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(strEquipId);
          CRoleObject role = ObjectManager.mRole;
          if (equipItemInfo == null || role == null)
          {
              return false;
          }
          if (role.mLevel < equipItemInfo.iLimitLevel)
          {
              return false;
          }
          return true;
      }

      /// <summary>
      /// 采用默认方式获取默认装备.
      /// </summary>
      public PackItemInfo GetFirstEquipData()
      {
          // Returns the item in the lowest occupied slot from 1 to 10, the same slot
          // GetFirstEquipIndex reports; the wing is never returned.
          if (null != m_EquipDatas)
          {
              for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)
              {
                  if (m_EquipDatas.ContainsKey(i))
                  {
                      return m_EquipDatas[i];
                  }
              }
          }
          return null;
      }

      public bool IsAllEquiped()
      {
          // True only when every slot from 1 to 10 has a cached item; the wing is not required.
          // Returns false once CleanInstance has dropped the dictionary.
          if (null != m_EquipDatas)
          {
              for (int i = i_minEquipIndex; i <= i_maxEquipIndex; i++)
              {
                  if (!m_EquipDatas.ContainsKey(i))
                  {
                      return false;
                  }
              }
              return true;
          }
          return false;
      }

      /// <summary>
      /// 根据孔索引（右上角的id）获取,装备的强化栏等级.
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
      public int GetEquipBoxLvByIndex(int index)
      {
          // A slot without a strengthening record row reads as level 0.
          ItemExtraProp itemData = GetExtraPropByIndex(index);
          if (itemData == null)
          {
              return 0;
          }
          return itemData.strengthenLv;
      }

      /// <summary>
      /// 根据孔索引,获取装备的灵魂等级(如果为空或者找不到灵魂配置数据，当前返回0.)
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
      public int GetSoulLevelByIndex(int index)
      {
          // A missing row, a null soul id or an unknown soul config each return 0, so 0 also means
          // the slot carries no soul.
          ItemExtraProp itemData = GetExtraPropByIndex(index);
          if (itemData == null)
          {
              return 0;
          }
          if (itemData.soulId == null)
          {
              return 0;
          }
          SoulItemInfo sii = ItemManager.GetSoulItemInfo(itemData.soulId);
          if (sii == null)
          {
              return 0;
          }
          return sii.iLevel;
      }

      /// <summary>
      /// 根据孔位置索引 找到装备的宝石栏位物品配置ID.
      /// </summary> 
      /// <param name="boxIndex">目标装备孔位置索引(装备的右上角ID)</param>
      /// <param name="slotIndex">目标宝石栏位置索引</param>
      /// <returns></returns>
      public string GetBoxGemItemId(int boxIndex, int slotIndex)
      {
          // A missing row or a slot outside 1 to 5 gives an empty string; otherwise the gem id
          // stored for that slot is returned as read from the record.
          ItemExtraProp itemData = GetExtraPropByIndex(boxIndex);
          if (itemData == null)
          {
              return string.Empty;
          }

          if (slotIndex < 1 || slotIndex > 5)
          {
              LogSystem.Log("gem index should be in range(1-4),your index:", slotIndex);
              return string.Empty;
          }

          switch (slotIndex)
          {
              case 1:
                  return itemData.gemId_1;    
              case 2:
                  return itemData.gemId_2;
              case 3:
                  return itemData.gemId_3;
              case 4:
                  return itemData.gemId_4;
              case 5:
                  return itemData.gemId_5;
              default:
                  return string.Empty;
          }
      }

      /// <summary>
      /// 根据孔位置索引,找到某一件装备上的所有宝石,并放在List里面返回.
      /// </summary>
      /// <param name="index"></param>
      /// <returns>如果该装备不存在,则返回的List长度为0</returns>
      public List<string> GetBoxGemList(int index)
      {
          // Holds five entries in slot order when the row exists and none otherwise; entries hold
          // whatever the record stored, empty ones included.
          List<string> gemList = new List<string>();
          ItemExtraProp itemData = GetExtraPropByIndex(index);
          if (itemData != null)
          {
              gemList.Add(itemData.gemId_1);
              gemList.Add(itemData.gemId_2);
              gemList.Add(itemData.gemId_3);
              gemList.Add(itemData.gemId_4);
              gemList.Add(itemData.gemId_5);
          }
          return gemList;
      }

      /// <summary>
      /// 获取孔位置索引,目标装备的，目标宝石栏位的 宝石物品配置ID
      /// </summary>
      /// <param name="boxIndex">装备孔位置索引</param>
      /// <param name="gemIndex">目标宝石栏位置索引(从1开始)</param>
      /// <returns></returns>
      public string GetBoxGemIdByIndex(int boxIndex, int gemIndex)
      {
          // gemIndex is 1-based: 3 reads gemList[2], which is gemId_3. An unknown slot yields an
          // empty list, so every index then returns an empty string.
          List<string> gemList = GetBoxGemList(boxIndex);
          if (gemIndex > gemList.Count)
          {
              return string.Empty;
          }
          if (gemIndex < 1)
          {
              return string.Empty;
          }
          return gemList[gemIndex - 1];
      }

      /// <summary>
      /// 根据孔位置索引获取装备上的灵魂物品ID
      /// </summary>
      /// <param name="index">装备孔位置索引</param>
      /// <returns></returns>
      public string GetBoxSoulByIndex(int index)
      {
          // Unlike the other getters this reloads the whole strengthening table first, so the soul
          // id reflects the record at call time; a missing row returns null rather than an empty
          // string.
          UpdateTableData();
          ItemExtraProp itemData = GetExtraPropByIndex(index);
          if (itemData == null)
          {
              return null;
          }
          return itemData.soulId;
      }

      /// <summary>
      /// 根据孔位置索引获取装备上的灵魂采集度
      /// </summary>
      /// <param name="index">装备孔位置索引</param>
      /// <returns>返回-1代表出错,0-256代表灵魂采集度.</returns>
      public int GetSoulDevourCountByIndex(int index)
      {
          // -1 means the slot has no record row, which keeps it distinct from a stored collect
          // value of 0.
          ItemExtraProp itemData = GetExtraPropByIndex(index);
          if (itemData == null)
          {
              return -1;
          }
          return itemData.soulCollect;
      }

      #region 灵魂统一.
      /// <summary>
      /// Lowest soul level and class across the equipment slots, recomputed by
      /// UpdateUnifiedSoulLevel; both are 0 when the table is empty or any non-wing row lacks a
      /// known soul.
      /// </summary>
      private int iUnifiedSoulLevel = 0;
      public int UnifiedSoulLevel
      {
          get
          {
              return iUnifiedSoulLevel;
          }
      }

      private int iUnifiedSoulClass = 0;
      public int UnifiedSoulClass
      {
          get
          {
              return iUnifiedSoulClass;
          }
      }

      /// <summary>
      /// 获取统一等级
      /// </summary>
      /// <returns>是否发生改变</returns>
      private bool UpdateUnifiedSoulLevel()
      {
          // Level and class minima are tracked separately, so they may come from different souls.
          // Example: souls at level 5 class 2 and level 3 class 4 give level 3 and class 2.
          int nUnifiedSoulLevel = 0;
          int nUnifiedSoulClass = 0;
          bool bCheck = false;
          foreach (KeyValuePair<int, ItemExtraProp> kvp in m_ItemExtraPropDatas)
          {
              if (kvp.Key == i_wingIndex)//翅膀,排除.
              {
                  continue;
              }

              ItemExtraProp itemExtraProp = kvp.Value;
              // One empty soul id or unknown soul config resets both values to 0 and stops the
              // scan, so the result does not depend on the order rows are visited in.
              if (string.IsNullOrEmpty(itemExtraProp.soulId))
              {
                  nUnifiedSoulLevel = 0;
                  nUnifiedSoulClass = 0;
                  break;
              }

              SoulItemInfo si = ItemManager.GetSoulItemInfo(itemExtraProp.soulId);
              if (si == null)
              {
                  LogSystem.Log("RoleEquipmentInfo::GetUnifiedSoulLevel() can not find soul config:", itemExtraProp.soulId);
                  nUnifiedSoulLevel = 0;
                  nUnifiedSoulClass = 0;
                  break;
              }

              if (!bCheck)
              {
                  nUnifiedSoulLevel = si.iLevel;
                  nUnifiedSoulClass = si.iSoulClass;
                  bCheck = true;
              }
              else
              {
                  if (nUnifiedSoulLevel > si.iLevel)
                  {
                      nUnifiedSoulLevel = si.iLevel;
                  }

                  if (nUnifiedSoulClass > si.iSoulClass)
                  {
                      nUnifiedSoulClass = si.iSoulClass;
                  }
              }
          }

          // Stores the new pair and reports whether either value changed; only
          // on_record_single_grid acts on this result.
          if (iUnifiedSoulLevel != nUnifiedSoulLevel || iUnifiedSoulClass != nUnifiedSoulClass)
          {
              iUnifiedSoulLevel = nUnifiedSoulLevel;
              iUnifiedSoulClass = nUnifiedSoulClass;
              return true;
          }
          return false;
      }
      #endregion
      #endregion

      /// <summary>
      /// Every miss is logged, so probing an empty slot writes one log line per call.
      /// </summary>
      private ItemExtraProp GetExtraPropByIndex(int index)
      {
          if (m_ItemExtraPropDatas.ContainsKey(index))
          {
              return m_ItemExtraPropDatas[index];
          }
          LogSystem.Log("current index not in table:", index);
          return null;
      }

      /// <summary>
      /// 根据数据表的行索引获取装备的孔位置
      /// </summary>
      /// <param name="rowNum"></param>
      /// <returns>返回-1代表错误</returns>
      public int GetEquipBoxIndexByRecordRow(int rowNum)
      {
          // Returns -1 when there is no current player or rowNum is negative or above the row
          // count; otherwise it returns column 0 of that row, the slot index.
          int index = -1;
          IGameObj gameObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
          if (gameObj == null)
          {
              return index;
          }
          int num_item = gameObj.GetRecordRows(str_recordTable);
          if (num_item < rowNum || rowNum < 0)
          {
              return index;
          }
          gameObj.QueryRecordInt(str_recordTable, rowNum, 0, ref index);
          return index;
      }

      /// <summary>
      /// 根据孔位置索引,删除装备的物品信息缓存.
      /// </summary>
      /// <param name="index"></param>
      public void RemoveEquipDataByIndex(int index)
      {
          // The cached item is destroyed before it is removed, since the dictionary owns it.
          if (null != m_EquipDatas && m_EquipDatas.ContainsKey(index))
          {
              PackItemInfo pii = m_EquipDatas[index];
              if(null != pii)
              {
                  pii.Destroy();
              }
              m_EquipDatas.Remove(index);
          }
      }

      #region 精炼发送协议
      private void UpdataRefinData(RecordMode mode, Record<RefineMemberData> joinData, RefineMemberData item, int row)
      {
          if (null == this)
          {
              return;
          }
          // Null rows are ignored and leave the cached refine data untouched.
          if (null == item)
          {
              return;
          }

          // Upserts the refine row by equIndex, then, when an item cached under the same key has
          // an EquipmentInfo, replaces its refineData with the first RoleRefinProInfo.lineSums
          // entries. item.refineData must hold at least that many entries, because they are read
          // by position.
          int key = item.equIndex;
          if (m_EquipRefineDatas.ContainsKey(key))
          {
              m_EquipRefineDatas[key] = item;
          }
          else
          {
              m_EquipRefineDatas.Add(key, item);
          }

          if (m_EquipDatas.ContainsKey(key))
          {
              PackItemInfo p = m_EquipDatas[key];
              object additional = p.additional;
              if (additional is EquipmentInfo)
              {
                  EquipmentInfo equipInfo = additional as EquipmentInfo;
                  equipInfo.refineData.Clear();
                  for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                  {
                      equipInfo.refineData.Add(item.refineData[i]);
                  }
              }
          }
      }
      #endregion

      #region 私有函数:
      /// <summary>
      /// 将表中有关装备物品的数据加载至RoleEquipmentInfo对象中.
      /// </summary>
      private void UpdateEquipData()
      {
          // If view 1 is not available the old cache is kept; otherwise the cache is destroyed and
          // rebuilt from the view objects with idents 1 to 11, the wing included.
          mRoleView = Instance.Get<Game>().mGameClient.GetView(viewID);
          if (mRoleView == null)
          {
              return;
          }
          
          ClearEquipDataInfo();

          for (int i = i_minEquipIndex; i <= i_wingIndex; i++)//敏感数：11：1~10对应随机装备索引,11是翅膀装备的索引.
          {
              IGameViewObj viewObj = mRoleView.GetViewObjByIdent(i);
              // A null view object adds nothing, so that slot stays empty after the rebuild.
              UpdateEquipData(viewObj);
          }
      }

      /// <summary>
      /// 根据索引,更新单个装备的装备物品数据.
      /// </summary>
      private void UpdateEquipData(IGameViewObj vObj)
      {
          if (vObj != null)
          {
              // Builds a fresh PackItemInfo from the view object's properties; each QueryProp call
              // fills one field by reference.
              PackItemInfo info = new PackItemInfo();
              vObj.QueryPropString("Script", ref info.itemType);  //对应类型是PackItemInfo.PackType.eEquip
              vObj.QueryPropString("Config", ref info.itemId);
              vObj.QueryPropInt("ColorLevel", ref info.quality);

              vObj.QueryPropString("UniqueID", ref info.uniqueId);

              vObj.QueryPropInt("Amount", ref info.stackNumber);
              vObj.QueryPropInt("ValidBeginTime", ref info.endTime);
              vObj.QueryPropString("ModifyAddPackage", ref info.modifyPackage);
              vObj.QueryPropInt("BattleAbility", ref info.battleAbility);
              vObj.QueryPropInt("AddPackage", ref info.addPackage);
              vObj.QueryPropInt("RedPackage", ref info.redPackage);

              vObj.QueryPropInt("StageLevel", ref info.redStageLevel);
              vObj.QueryPropInt("StarLevel", ref info.redStarLevel);

              // Only when the equip config is found does the item get its EquipmentInfo, icon and
              // position index; otherwise it is keyed by the index PackItemInfo already held after
              // construction.
              EquipItemInfo equipItem = ItemManager.GetEquipItemInfo(info.itemId);
              EquipmentInfo EquipsInfo = new EquipmentInfo();
              if (equipItem != null)
              {
                  EquipsInfo.strEquipType = equipItem.strEquipType;
                  info.additional = EquipsInfo;
                  info.iconPath = ItemManager.GetEquipPhotoPath(equipItem);
                  info.index = UtilsProp.GetEquipPosition(equipItem.strEquipType);
              }

              // Refine results for the position are copied in at load time, so an item rebuilt
              // later picks up the latest cached refine data.
              if (m_EquipRefineDatas.ContainsKey(info.index))
              {
                  RefineMemberData memberData = m_EquipRefineDatas[info.index];
                  EquipsInfo.refineData.Clear();
                  for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                  {
                      EquipsInfo.refineData.Add(memberData.refineData[i]);
                  }
              }
              if (!m_EquipDatas.ContainsKey(info.index))
              {
                  m_EquipDatas.Add(info.index, info);
              }
              else
              {
                  m_EquipDatas[info.index] = info;
              }
          }
      }


      /// <summary>
      /// 根据孔位置索引,更新装备物品数据.
      /// </summary>
      /// <param name="obj_index"></param>
      private void OnUpdateSelectedEquipItem(int obj_index)
      {
          // Reloads only the view object at obj_index; used after a single property change,
          // whereas an add triggers the full rebuild.
          mRoleView = Instance.Get<Game>().mGameClient.GetView(viewID);
          if (mRoleView == null)
          {
              return;
          }
          IGameViewObj viewObj = mRoleView.GetViewObjByIdent(obj_index);
          UpdateEquipData(viewObj);
      }

      /// <summary>
      /// 将表中有关装备强化的数据,加载至RoleEquipmentInfo对象中.
      /// </summary>
      private void UpdateTableData()
      {
          // Returns without touching the cache when there is no player or the column count is not
          // 10, so the previously loaded rows remain.
          IGameObj gameObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
          if (gameObj == null)
          {
              return;
          }

          iMaxRows = gameObj.GetRecordRows(str_recordTable);
          iMaxCols = gameObj.GetRecordCols(str_recordTable);
          if (iMaxCols != i_column)
          {
              LogSystem.Log("Table data Error");
              return;
          }
          // Full reload: the map is cleared, then each row's ten columns are read in field order.
          m_ItemExtraPropDatas.Clear();
          for (int i = 0; i < iMaxRows; i++)
          {
              ItemExtraProp itemData = new ItemExtraProp();
              gameObj.QueryRecordInt(str_recordTable, i, 0, ref itemData.index);
              gameObj.QueryRecordInt(str_recordTable, i, 1, ref itemData.strengthenLv);
              gameObj.QueryRecordString(str_recordTable, i, 2, ref itemData.soulId);
              gameObj.QueryRecordInt(str_recordTable, i, 3, ref itemData.soulCollect);
              gameObj.QueryRecordString(str_recordTable, i, 4, ref itemData.gemId_1);
              gameObj.QueryRecordString(str_recordTable, i, 5, ref itemData.gemId_2);
              gameObj.QueryRecordString(str_recordTable, i, 6, ref itemData.gemId_3);
              gameObj.QueryRecordString(str_recordTable, i, 7, ref itemData.gemId_4);
              gameObj.QueryRecordString(str_recordTable, i, 8, ref itemData.gemId_5);
              gameObj.QueryRecordInt(str_recordTable, i, 9, ref itemData.isGemId_5);
              // Duplicate slot indices are logged, and the later row wins.
              if (m_ItemExtraPropDatas.ContainsKey(itemData.index))
              {
                  LogSystem.Log("duplication of Item index");
                  m_ItemExtraPropDatas[itemData.index] = itemData;
              }
              else
              {
                  m_ItemExtraPropDatas.Add(itemData.index, itemData);
              }
          }

          // The change flag is dropped here, so a full reload never raises
          // m_OnUnifiedSoulLevelChanged.
          UpdateUnifiedSoulLevel();
      }

      /// <summary>
      ///依据行列索引,更新装备强化物品数据.
      /// </summary>
      /// <param name="nRow"></param>
      /// <param name="nCol"></param>
      private void ChangeSingleGrid(int nRow, int nCol)
      {
          // Updates one field of an existing entry in place after checking the table shape and the
          // column; code holding that ItemExtraProp object sees the new value directly.
          IGameObj gameObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
          if (gameObj == null)
          {
              return;
          }
          iMaxRows = gameObj.GetRecordRows(str_recordTable);
          iMaxCols = gameObj.GetRecordCols(str_recordTable);
          if (iMaxCols != i_column)
          {
              LogSystem.Log("Table column num Error");
              return;
          }
          // Rows above the row count and columns outside 1 to 9 are logged and ignored; column 0
          // is the slot key and is never changed by a cell update.
          if (nRow > iMaxRows)
          {
              LogSystem.Log("row number out of range");
              return;
          }
          if (nCol >= i_column)
          {
              LogSystem.Log("column num out of max");
              return;
          }
          if (nCol == 0)
          {
              LogSystem.Log("index num can not be modified");
              return;
          }
          int index = 0;
          gameObj.QueryRecordInt(str_recordTable, nRow, 0, ref index);
          // The row must already be cached under its slot index; a cell change never creates a new
          // entry.
          if (!m_ItemExtraPropDatas.ContainsKey(index))
          {
              LogSystem.Log("can not find such index,something wrong with recordTable init");
              return;
          }
          ItemExtraProp itemData = m_ItemExtraPropDatas[index];
          switch (nCol)
          {
              case 1://更新的内容位于 强化 栏中.
                  gameObj.QueryRecordInt(str_recordTable, nRow, nCol, ref itemData.strengthenLv);
                  break;
              case 2://更新的内容位于 灵魂 栏中.
                  gameObj.QueryRecordString(str_recordTable, nRow, nCol, ref itemData.soulId);
                  break;
              case 3://更新的内容位于 灵魂采集度 栏中.
                  gameObj.QueryRecordInt(str_recordTable, nRow, nCol, ref itemData.soulCollect);
                  break;
              case 4://更新的内容位于 宝石栏位1 栏中.
                  gameObj.QueryRecordString(str_recordTable, nRow, nCol, ref itemData.gemId_1);
                  break;
              case 5://更新的内容位于 宝石栏位2 栏中.
                  gameObj.QueryRecordString(str_recordTable, nRow, nCol, ref itemData.gemId_2);
                  break;
              case 6://更新的内容位于 宝石栏位3 栏中.
                  gameObj.QueryRecordString(str_recordTable, nRow, nCol, ref itemData.gemId_3);
                  break;
              case 7://更新的内容位于 宝石栏位4 栏中.
                  gameObj.QueryRecordString(str_recordTable, nRow, nCol, ref itemData.gemId_4);
                  break;
              case 8://更新的内容位于 宝石栏位5 栏中.
                  gameObj.QueryRecordString(str_recordTable, nRow, nCol, ref itemData.gemId_5);
                  break;
              case 9://更新的内容位于 第五个宝石是否开启 栏中.
                  gameObj.QueryRecordInt(str_recordTable, nRow, nCol, ref itemData.isGemId_5);
                  break;
          }
      }
      #endregion

      #region IDataView基于装备道具的方法接口.
      /// <summary>
      /// Empty handlers: on the view, this class reacts only to object add, remove and object
      /// property change.
      /// </summary>
      public void on_create_view(int view_id, int capacity)
      {

      }

      public void on_delete_view(int view_id)
      {

      }

      public void on_view_property(int view_id, int count)
      {

      }

      public void on_view_add(int view_id, int obj_index)
      {
          // An added object triggers a full rebuild of the item cache before listeners run, the
          // UserDelegate list first and then m_OnAddEquipment.
          UpdateEquipData();
          if (onViewAddDelegate != null)
          {
              onViewAddDelegate.ExecuteCalls(view_id, obj_index);
          }
          if (m_OnAddEquipment != null)
          {
              m_OnAddEquipment(obj_index);
          }
      }

      public void on_view_remove(int view_id, int obj_index)
      {
          // obj_index is used directly as the cache key, which matches only items whose equip
          // position equals their view ident.
          RemoveEquipDataByIndex(obj_index);
          if (m_OnRemoveEquipment != null)
          {
              m_OnRemoveEquipment(obj_index);
          }

          if (onViewRemoveDelegate != null)
          {
              onViewRemoveDelegate.ExecuteCalls(view_id, obj_index);
          }
      }

      public void on_view_object_property(int view_id, int obj_index, int count)
      {

      }

      public void on_view_object_property_change(int view_id, int obj_index, string name)
      {
          // The changed item is reloaded before any listener is told, so each of them reads its
          // new values.
          OnUpdateSelectedEquipItem(obj_index);

          if (onViewChangeDelegate != null)
          {
              onViewChangeDelegate.ExecuteCalls(view_id, obj_index, name);
          }


          if (m_OnViewChange != null)
          {
              m_OnViewChange(view_id, obj_index, name);
          }

          if (m_OnViewDataChange != null)
          {
              m_OnViewDataChange(view_id, obj_index, name);
          }
      }

      #endregion

      #region IRecord有关强化装备的方法接口.
      /// <summary>
      /// Empty handlers: table, row removal, grid and clear events leave the cache as is; only
      /// added rows and single-cell changes update it.
      /// </summary>
      public void on_record_table(int nRecordCount)
      {

      }

      /// <summary>
      /// The nRows rows from nRow are read and inserted or overwritten by their slot index.
      /// </summary>
      public void on_record_add_row(string strRecordName, int nRow, int nRows)
      {
          IGameObj gameObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
          if (gameObj == null)
          {
              return;
          }
          // Reads rows nRow to nRow + nRows - 1, each with its ten columns in field order; a slot
          // that already exists is logged and replaced.
          for (int i = nRow; i < nRow + nRows; i++)
          {
              ItemExtraProp itemData = new ItemExtraProp();
              gameObj.QueryRecordInt(str_recordTable, i, 0, ref itemData.index);
              gameObj.QueryRecordInt(str_recordTable, i, 1, ref itemData.strengthenLv);
              gameObj.QueryRecordString(str_recordTable, i, 2, ref itemData.soulId);
              gameObj.QueryRecordInt(str_recordTable, i, 3, ref itemData.soulCollect);
              gameObj.QueryRecordString(str_recordTable, i, 4, ref itemData.gemId_1);
              gameObj.QueryRecordString(str_recordTable, i, 5, ref itemData.gemId_2);
              gameObj.QueryRecordString(str_recordTable, i, 6, ref itemData.gemId_3);
              gameObj.QueryRecordString(str_recordTable, i, 7, ref itemData.gemId_4);
              gameObj.QueryRecordString(str_recordTable, i, 8, ref itemData.gemId_5);
              gameObj.QueryRecordInt(str_recordTable, i, 9, ref itemData.isGemId_5);
              if (m_ItemExtraPropDatas.ContainsKey(itemData.index))
              {
                  LogSystem.Log("duplication of Item index");
                  m_ItemExtraPropDatas[itemData.index] = itemData;
              }
              else
              {
                  m_ItemExtraPropDatas.Add(itemData.index, itemData);
              }
          }
          
          // No listener is notified for added rows, and the unified soul change flag is discarded.
          UpdateUnifiedSoulLevel();
      }

      public void on_record_remove_row(string strRecordName, int nRow)
      {

      }

      public void on_record_grid(string strRecordName, int nCount)
      {
        
      }

      /// <summary>
      /// 数据库单记录发生改变.
      /// </summary>
      /// <param name="strRecordName"></param>
      /// <param name="nRow"></param>
      /// <param name="nCol"></param>
      public void on_record_single_grid(string strRecordName, int nRow, int nCol)
      {
          IGameObj gameObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
          if (gameObj == null)
          {
              return;
          }
          // The slot index is read before the cell is applied, and m_OnChangeEquipment receives
          // it, while onRecordChangeDelegate gets the raw name, row and column. Example: a soul
          // change at row 2, column 2 for slot 3 passes 3 to the first and the name with 2 and 2
          // to the second.
          int nIndex = 0;
          gameObj.QueryRecordInt(str_recordTable, nRow, 0, ref nIndex);

          ChangeSingleGrid(nRow, nCol);

          if (m_OnChangeEquipment != null)
          {
              m_OnChangeEquipment(nIndex);
          }

          if (onRecordChangeDelegate != null)
          {
              onRecordChangeDelegate.ExecuteCalls(strRecordName, nRow, nCol);
          }

          // The unified soul level is recomputed after every cell change, and its event fires only
          // when level or class actually changed.
          if (UpdateUnifiedSoulLevel())
          {
              if (m_OnUnifiedSoulLevelChanged != null)
              {
                  m_OnUnifiedSoulLevelChanged();
              }
          }
      }

      public void on_record_clear(string strRecordName)
      {

      }
      #endregion

      public void Dispose()
      {
          // Unregisters this instance, drops the listeners and destroys the cached items; the
          // dictionaries stay allocated, whereas CleanInstance sets two of them to null.
          ViewSystem.UnRegistViewCallback(viewID, this);
          RecordSystem.UnRegistRecordCallback(str_recordTable, this);
          m_OnAddEquipment = null;
          m_OnRemoveEquipment = null;
          m_OnChangeEquipment = null;
          m_OnViewChange = null;
          m_OnViewDataChange = null;
          onRecordChangeDelegate = null;
          onViewAddDelegate = null;
          onViewRemoveDelegate = null;
          onViewChangeDelegate = null;
          ClearEquipDataInfo();
      }

      public void ClearEquipDataInfo()
      {
          // Each cached item is destroyed before the dictionary is emptied; m_EquipDatas must not
          // be null when this runs.
          foreach (PackItemInfo packItemInfo in m_EquipDatas.Values)
          {
              if (null != packItemInfo)
              {
                  packItemInfo.Destroy();
              }
          }
          m_EquipDatas.Clear();
      }
}
