using UnityEngine;
using System.Collections.Generic;
using System;
using ZenvaLor.Interface;

public class ItemTipPanel : IView
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton mbtnClose;
    /// <summary>
    /// 按钮组
    /// </summary>
    private UIButton[] mButtons = new UIButton[5];
    /// <summary>
    /// 物品MC
    /// </summary>
    private GameObject mBtnObj;
    /// <summary>
    /// 物品槽
    /// </summary>
    private Transform mSlot;
    /// <summary>
    /// 物品名字
    /// </summary>
    private UILabel mlblItemName;
    /// <summary>
    /// 物品说明
    /// </summary>
    private UILabel mlblDes;
    /// <summary>
    /// 物品价格
    /// </summary>
    private GameObject price;
    /// <summary>
    /// 物品价格
    /// </summary>
    private UILabel mlblItemPrice;
    /// <summary>
    /// 物品出售类型
    /// </summary>
    private UISprite mMoneyIcon;
    /// <summary> 
    /// 物品类型
    /// </summary>
    private UILabel mlblItemType;
    /// <summary>
    /// 物品等级限制
    /// </summary>
    private UILabel mlblLevel;
    /// <summary>
    /// 选中的道具信息
    /// </summary>
    private PackItemInfo mPackItemInfo;
    private List<PackItemInfo> packItemList;
    /// <summary>
    /// 装备穿戴等级限制
    /// </summary>
    private int mLevelLimit;
    /// <summary>
    /// 玩家对象
    /// </summary>
    private IGameSceneObj mPlayer = null;
    /// <summary>
    /// 装备名字组
    /// </summary>
    private string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();
    private FindWayItemCfg findWayItemCfg = new FindWayItemCfg();

    public const string Name = "ItemTipPanel";

    public ItemTipPanel()
        : base("ItemTipPanel")
    {
        isPop = true;
        isSound = false;              //该界面，不要声音
        isShowBlackBg = true;
        isBgReceiveEvent = true;
        uiFlag = 6;
    }

    public override void OnStart()
    {
        //关闭按钮
        mbtnClose = GetChild<UIButton>("UIFrame/CloseButton");
        //按钮预设物
        mBtnObj = GetChild("Buttons/Button");
        //物品名字
        mlblItemName = GetChild<UILabel>("UIFrame/Name");
        //物品槽
        mSlot = UIprefab.transform.FindChild("Item");
        //物品描述
        mlblDes = GetChild<UILabel>("Des");
        //物品价格显示
        price = GetChild("SoldPrice");
        //出售图标
        mMoneyIcon = GetChild<UISprite>("SoldPrice/Icon");
        //物品出售价格
        mlblItemPrice = GetChild<UILabel>("SoldPrice/Value");
        //物品类型
        mlblItemType = GetChild<UILabel>("Type");
        //等级限制
        mlblLevel = GetChild<UILabel>("RequiredLevel");
    }

    public override void OnShow(object arge)
    {
        base.OnShow();
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);      //打开tips声音
        if (GUIManager.GetView<MulityUsePanel>("MulityUsePanel") != null)                  //使用了界面的话，把按钮的界面先隐藏
        {
            GUIManager.DestroyView<MulityUsePanel>();
        }
        if (arge is PackItemInfo)                            //传进来为背包道具信息时的数据处理
        {
            mPackItemInfo = arge as PackItemInfo;
            if (mPackItemInfo == null)
                GUIManager.DestroyView<ItemTipPanel>();

            if (mPackItemInfo.itemCode.Equals((int)S_ITEMTYPE.CHANGE_RACE_CARD))
            {
                packItemList = new List<PackItemInfo>();
                packItemList.Add(mPackItemInfo);
            }
            SetItem();
        }
        else if (arge is PackageGiftItem)              //传进来为礼包物品信息时的数据处理
        {
            PackageGiftItem giftItemInfo = arge as PackageGiftItem;
            if (giftItemInfo == null)
                GUIManager.DestroyView<ItemTipPanel>();
            
            SetGiftItem(giftItemInfo);
        }

        //清掉所有按钮
        for (int i = 0; i < mButtons.Length; i++)
        {
            if (mButtons[i] == null) continue;
            DestroyUtils.GameDestory(mButtons[i].gameObject);
            mButtons[i] = null;
        }

        //注册自定义函数回调
        CustomSystem.RegistCustomCallback(1103, ChangeNameProc);
    }

    public override void OnHide()
    {
        base.OnHide();
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);        //关闭tips声音
        mPackItemInfo = null;
        CustomSystem.UnRegistCustomCallback(1103, ChangeNameProc);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)             //关闭按钮
        {
            GUIManager.DestroyView<ItemTipPanel>();
        }
    }

    public override void OnDestroy()
    {
        mbtnClose = null;
        mButtons = null;
        mlblItemName = null;
        mlblDes = null;
        mlblItemPrice = null;
        mMoneyIcon = null;
        mlblItemType = null;
        mlblLevel = null;
        mBtnObj = null;
        mSlot = null;
        price = null;
        base.OnDestroy();
    }

    /// <summary>
    /// 显示铭文槽信息
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="mInfo"></param>
    private void OnShowInscriptionSlotData(Transform slot, PackItemInfo mInfo)
    {
        if (slot == null || mInfo == null)
            return;

        InscriptionBagInfo data = mInfo.additional as InscriptionBagInfo;
        if (data == null)
            return;

        UISprite spriteFlag = slot.FindChild("Quality").GetComponent<UISprite>();
        UILabel mlblStrengLv = slot.FindChild("strengthLv").GetComponent<UILabel>();
        Transform mEffect = slot.FindChild("effect");
        Transform mTrFlag = slot.FindChild("Effect");
        UISprite mSprite_New = slot.FindChild("script").GetComponent<UISprite>();
        UISprite spriteQuan = slot.FindChild("quan").GetComponent<UISprite>();
        UISprite spriteLayer = slot.FindChild("prop").GetComponent<UISprite>();
        if (spriteFlag != null)//隐藏
        {
            spriteFlag.gameObject.SetActive(false);
        }

        if (mlblStrengLv != null)//强化等级
        {
            if (data.strengthLevel > 0)
            {
                mlblStrengLv.gameObject.SetActive(true);
                mlblStrengLv.text = UtilTools.StringBuilder("+", data.strengthLevel);
            }
            else
            {
                mlblStrengLv.gameObject.SetActive(false);
            }
        }

        if (mEffect != null)//特效
        {
            InscriptionDataVo configInfo = InscriptionDataManager.GetInscriptionConfigByID(mInfo.itemId);
            if (configInfo != null)
            {
                for (int i = 1; i < InscriptionDataManager.effectNames.Length; i++)
                {
                    Transform trEffect = mEffect.FindChild(InscriptionDataManager.effectNames[i]);
                    if (trEffect != null)
                    {
                        DelegateProxy.DestroyObjectImmediate(trEffect.gameObject);
                    }
                }

                UtilTools.InstantiateUIPanelEffect(mEffect, spriteQuan, configInfo.Effect, Vector3.one * 120, Vector3.one, null,
                                                   LayerMask.NameToLayer("UI"), 1, 1, true);
            }
        }

        if (mTrFlag != null)//珍贵标记
        {
            int iFlag = -1;
            Add_grow_packDataVo packData = InscriptionDataManager.GetInscriptionpack(data.mainPropPack);
            if (packData != null)
            {
                iFlag = packData.RareMarker;
            }
            else
            {
                iFlag = 0;
            }

            if (iFlag == 1)
            {
                mTrFlag.gameObject.SetActive(true);
            }
            else if (iFlag == 0)
            {
                mTrFlag.gameObject.SetActive(false);
            }

        }

        if (mSprite_New != null)//新铭文标记
        {
            mSprite_New.gameObject.SetActive(true);
            if (data.curInsState == 0)
            {
                mSprite_New.spriteName = "xin";
            }
            else
            {
                mSprite_New.gameObject.SetActive(false);
            }
            mSprite_New.MakePixelPerfect();
        }

        if (spriteQuan != null)
        {
            spriteQuan.gameObject.SetActive(true);
        }

        if (spriteLayer != null)
        {
            spriteLayer.gameObject.SetActive(true);
            spriteLayer.spriteName = _equipNames[data.equipType];
        }
    }

    /// <summary>
    /// 物品信息显示
    /// </summary>
    private void SetItem()
    {
        if (mPackItemInfo == null)
        {
            return;
        }
        //物品名称显示
        string strName = TextManager.GetNameString(mPackItemInfo.itemId);
        mlblItemName.text = LabelTool.Quality(strName, mPackItemInfo.quality);

        //物品信息显示
        if (mPackItemInfo.itemType.Equals("Inscription") || mPackItemInfo.itemId.Contains("Inscription"))
        {
            OnShowInscriptionSlotData(mSlot, mPackItemInfo);
        }
        else
        {
            ItemObjectShow.SingleItemShow(mPackItemInfo, mSlot);
        }
        //商店出售显示
        if (mPackItemInfo.itemType.Equals("Inscription") || mPackItemInfo.itemId.Contains("Inscription"))
        {
            InscriptionDataVo configInfo = InscriptionDataManager.GetInscriptionConfigByID(mPackItemInfo.itemId);
            if (configInfo == null)
            {
                return;
            }
            int iSellPrice = configInfo.SellPrice;
            mlblItemPrice.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70007), iSellPrice);
            Vector3 pos = Vector3.zero;
            pos.x = -100 + mlblItemPrice.width;
            mMoneyIcon.transform.localPosition = pos;

            //等级限制显示
            int iLimitLevel = configInfo.LimitLevel;
            mlblLevel.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70006), iLimitLevel);

            //类型显示
            mlblItemType.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70008), TextManager.GetUIString("ui_Inscription_001"));
        }
        else
        {
            ItemInfo pItemInfo = UtilsProp.GetItemInfo(mPackItemInfo.itemId);
            if (pItemInfo != null)
            {
                //商店出售显示
                price.SetActive(!(mPackItemInfo.itemId.StartsWith("Capital") || mPackItemInfo.itemId == "Exp"));
                if (price.activeSelf)
                {
                    int iSellPrice = pItemInfo.iSellPrice;
                    if (mPackItemInfo.stackNumber > 0)
                    {
                        iSellPrice *= mPackItemInfo.stackNumber;
                    }
                    mlblItemPrice.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70007), iSellPrice);
                    Vector3 pos = Vector3.zero;
                    pos.x = -100 + mlblItemPrice.width;
                    mMoneyIcon.transform.localPosition = pos;
                }

                //等级限制显示
                mLevelLimit = pItemInfo.iLimitLevel;
                mlblLevel.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70006), mLevelLimit);

                //类型显示
                if (mPackItemInfo.itemId == "Exp")
                {
                    mlblItemType.text = TextManager.GetUIString("UI10109");
                }
                else
                {
                    if (pItemInfo.strScript == "Wraithstone")//魂石
                    {
                        SetSoulStoneTip();
                        return;
                    }
                    string strScript = string.Empty;
                    switch (pItemInfo.strScript)
                    {
                        case "Jewel":
                            strScript = TextManager.GetUIString("UI70012");
                            break;
                        case "Soul":
                            strScript = TextManager.GetUIString("UI70013");
                            break;
                        case "StrengthenStone":
                            strScript = TextManager.GetUIString("UI70014");
                            break;
                        case "PolishedStone":
                            strScript = TextManager.GetUIString("UI70015");
                            break;
                        case "Material":
                            strScript = TextManager.GetUIString("UI70016");
                            break;
                        case "ToolItem":
                            strScript = TextManager.GetUIString("UI70017");
                            break;
                        case "BoxItem":
                            strScript = TextManager.GetUIString("UI70018");
                            break;
                        case "Key":
                            strScript = TextManager.GetUIString("UI70019");
                            break;
                        case "TaskItem":
                            strScript = TextManager.GetUIString("UI70020");
                            break;
                        case "MoneyItem":
                            strScript = TextManager.GetUIString("UI70021");
                            break;
                        default:
                            strScript = TextManager.GetUIString("UI70022");
                            break;
                    }
                    mlblItemType.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70008), strScript);
                }

            }
        }
        //描述
        mlblDes.text = TextManager.GetPropsString(mPackItemInfo.itemId + "_desc");

    }

    /// <summary>
    /// 设置魂石的
    /// </summary>
    private void SetSoulStoneTip()
    {
        string itemName = TextManager.GetNameString(mPackItemInfo.itemId);
        string itemTypeStr = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70008), TextManager.GetUIString("UIBlood0007"));//魂石;
        string itemDesc = TextManager.GetPropsString(mPackItemInfo.itemId + "_desc");
        BloodDataManager bloodManger = Instance.Get<BloodDataManager>();
        if (bloodManger != null)
        {
            SoulStoneInfoVo soulStone = bloodManger.GetSoulStoneInfoInPack(mPackItemInfo.itemId, mPackItemInfo.index);
            if (soulStone != null)
            {
                itemName = UtilTools.StringBuilder(TextManager.GetNameString(soulStone.stoneID), " ", TextManager.GetString("UIBlood0035", soulStone.stoneLevel));
                itemDesc = UtilTools.StringBuilder(itemDesc, "\n\n", BloodConfigManager.GetSoulStonePropStr(soulStone.stoneID, soulStone.stoneLevel));
            }
        }
        mlblItemName.text = itemName;
        mlblItemType.text = itemTypeStr;
        mlblDes.text = itemDesc;

    }

    /// <summary>
    /// 设置礼包物品
    /// </summary>
    /// <param name="pGiftItem"></param>
    private void SetGiftItem(PackageGiftItem pGiftItem)
    {
        //物品名称显示
        string strName = pGiftItem.strName;
        mlblItemName.text = LabelTool.Quality(strName, pGiftItem.iGrade);

        //物品信息显示
        ItemObjectShow.SingleGiftItemShow(pGiftItem, mSlot);

        //商店出售显示
        price.SetActive(true);
        if (price.activeSelf)
        {
            mlblItemPrice.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70007), pGiftItem.iPrice);
            Vector3 pos = Vector3.zero;
            pos.x = -100 + mlblItemPrice.width;
            mMoneyIcon.transform.localPosition = pos;
        }

        //类型显示
        string strScript = TextManager.GetUIString("UI70018");
        mlblItemType.text = UtilTools.StringBuilder(TextManager.GetUIString(UIString.qp70008), strScript);

        //说明显示
        mlblDes.text = pGiftItem.strDesc;
    }

    /// <summary>
    /// 设置按钮显示
    /// </summary>
    public void SetButtons()
    {
        //如果是空或0，表示有预设的说明，则不显示任何按钮
        if (mPackItemInfo == null || mPackItemInfo.itemCode <= 0)
        {
            return;
        }

        string code = mPackItemInfo.itemCode.ToString();
        string btnNames = ItemManager.GetItemBtnName(code);
        if (string.IsNullOrEmpty(btnNames))
        {
            return;
        }
        string[] itemBtnName = btnNames.Split(',');//找出按钮的名字

        List<string> btnlist = new List<string>();
        int iLevel = 0;
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        mPlayer.QueryPropInt("Level", ref iLevel);
        btnlist.Clear();

        for (int i = 0; i < itemBtnName.Length; i++)
        {
            if (String.IsNullOrEmpty(itemBtnName[i]))
            {
                continue;
            }
            string keyStr = GameConfigManager.GetConfigDataById("fast_use_items_str");
            if (!String.IsNullOrEmpty(keyStr))
            {
                if (itemBtnName[i] == "xinFa" && mPackItemInfo.itemId == keyStr)
                {
                    continue;
                }
            }
            if (itemBtnName[i] != "link")
            {
                //等级满足等级需求的可以使用
                if (itemBtnName[i] == EnumButtonAction.use.ToString() || itemBtnName[i] == EnumButtonAction.muse.ToString())
                {
                    if (iLevel >= mLevelLimit)
                    {
                        btnlist.Add(itemBtnName[i]);
                    }
                }
                else
                {
                    btnlist.Add(itemBtnName[i]);
                }

            }
                //链接
            else
            {
                //只有魂石和宝石才开放链接
                if (mPackItemInfo.itemId.Contains("Soul"))
                {
                    bool bFlag = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.QiHun);
                    if (bFlag)
                        btnlist.Add(itemBtnName[i]);
                }
                else if (mPackItemInfo.itemId.Contains("Jewel"))
                {
                    bool bFlag = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.BaoshiXiangqian);
                    if (bFlag)
                        btnlist.Add(itemBtnName[i]);
                }
                //强化
                else if (mPackItemInfo.itemId == "Item2010001")
                {
                    bool bFlag = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.QiangHua);
                    if (bFlag)
                        btnlist.Add(itemBtnName[i]);
                }
                else if (itemBtnName[i].Equals(EnumButtonAction.Cast.ToString()))
                {
                    bool bFlag = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZhuangbeiZhuzao);
                    if (bFlag)
                        btnlist.Add(itemBtnName[i]);
                }
                else if (itemBtnName[i].Equals(EnumButtonAction.Wing.ToString()))
                {
                    bool bFlag = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Wing);
                    if (bFlag)
                        btnlist.Add(itemBtnName[i]);
                }
            }
        }

        int Spacing = 120;//按钮间距

        int CurrentTab = -1;//当前服务创建的位置
        for (int i = 0; i < btnlist.Count; i++)
        {
            //功能开启逻辑判断
            if (btnlist[i].Equals(EnumButtonAction.Cast.ToString()))
            {
                if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZhuangbeiZhuzao))
                    continue;
            }
            else if (btnlist[i].Equals(EnumButtonAction.Wing.ToString()))
            {
                if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Wing))
                    continue;
            }

            CurrentTab++;
            GameObject mBtn = UnityEngine.Object.Instantiate(mBtnObj) as GameObject;
            //设置按钮大小间距
            mBtn.transform.parent = mBtnObj.transform.parent;
            Vector3 pos = Vector3.zero;
            pos.x = 0;
            pos.y = Spacing - 60 * CurrentTab;
            pos.z = 0;
            mBtn.transform.localPosition = pos;
            mBtn.transform.localScale = Vector3.one;
            mBtn.name = btnlist[i];

            //新建按钮
            mButtons[i] = mBtn.GetComponent<UIButton>();
            UILabel mBtnText = mBtn.transform.FindChild("Label").GetComponent<UILabel>();

            switch (btnlist[i])
            {
                //商交
                case "shangjiao":
                    mBtnText.text = TextManager.GetUIString(UIString.qp311005);                  //按钮上的文本
                    EventDelegate.Add(mButtons[i].onClick, Shangjiao);
                    break;

                //使用
                case "use":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70001);
                    EventDelegate.Add(mButtons[i].onClick, Use);
                    break;

                //多功能使用
                case "muse":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70002);
                    EventDelegate.Add(mButtons[i].onClick, MUse);
                    break;

                //合成
                case "combine":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70003);
                    EventDelegate.Add(mButtons[i].onClick, Combine);
                    break;

                //展示
                case "show":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70004);
                    EventDelegate.Add(mButtons[i].onClick, Show);
                    break;

                //出售
                case "sell":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70005);
                    EventDelegate.Add(mButtons[i].onClick, Sell);
                    break;
                //链接
                case "link":
                    if (mPackItemInfo.itemId.Contains("Soul"))
                    {
                        mBtnText.text = TextManager.GetUIString("UI600069");
                        SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(mPackItemInfo.itemId);
                        if (soulItemInfo != null)
                        {
                            //合体武魂
                            if(soulItemInfo.strSoulType != (int)EConjugationType.Null)
                                mBtnText.text = TextManager.GetUIString("UI600059");
                        }
                    }
                    else if (mPackItemInfo.itemId.Contains("Jewel"))
                    {
                        mBtnText.text = TextManager.GetUIString("UI600030");
                    }
                    else//否则为使用
                    {
                        mBtnText.text = TextManager.GetUIString("UI70001");
                    }
                    EventDelegate.Add(mButtons[i].onClick, Link);
                    break;
                case "Cast":
                    mBtnText.text = TextManager.GetUIString("UI17011");
                    EventDelegate.Add(mButtons[i].onClick, Cast);
                    break;

                //消耗道具开翅膀
                case "Wing":
                    mBtnText.text = TextManager.GetUIString("UIWing0013");
                    EventDelegate.Add(mButtons[i].onClick, OpenWingPanel);
                    break;
                //寻找boss
                case "findboss":
                    mBtnText.text = TextManager.GetUIString("UI70023");
                    EventDelegate.Add(mButtons[i].onClick, FindWayToBoss);
                    break;
                //寻找道具
                case "findway":
                    mBtnText.text = TextManager.GetUIString("UI70023");
                    EventDelegate.Add(mButtons[i].onClick, FindWay);
                    break;
                case "qiangHua":
                    mBtnText.text = TextManager.GetUIString("UI60000");
                    EventDelegate.Add(mButtons[i].onClick, OpenStrenPanel);
                    break;
                case "xiLian":
                    mBtnText.text = TextManager.GetUIString("UI170019");
                    EventDelegate.Add(mButtons[i].onClick, OpenRefinePanel);
                    break;
                case "xinFa":
                    mBtnText.text = TextManager.GetUIString("UIpassiveskills");
                    EventDelegate.Add(mButtons[i].onClick, OpenXinFaPanel);
                    break;
                case "daoYuanShiYong":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70001);
                    EventDelegate.Add(mButtons[i].onClick, OpenPetPanelByDanYao);
                    break;
                case "xianLingSuiPian":
                    mBtnText.text = TextManager.GetUIString("UI600034");
                    EventDelegate.Add(mButtons[i].onClick, OpenPetPanelBySuiPian);
                    break;
                case "DaLaBa":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70001);
                    EventDelegate.Add(mButtons[i].onClick, OpenDaLaBaPanel);
                    break;
                case "KuafuLaBa":
                    mBtnText.text = TextManager.GetUIString(UIString.qp70001);
                    EventDelegate.Add(mButtons[i].onClick, OpenAllServerHornPanel);
                    break;
                case "LianHua":
                    mBtnText.text = TextManager.GetUIString("uiPetRelife_lianHua");
                    EventDelegate.Add(mButtons[i].onClick, OpenPetPanelByDanYao);
                    break;
                case "match":
                    mBtnText.text = TextManager.GetString("UI231020"); 
                    EventDelegate.Add(mButtons[i].onClick, MatchClick);
                    break;
                case "CrossServerTeam":
                    mBtnText.text = TextManager.GetString("UI231020");
                    EventDelegate.Add(mButtons[i].onClick, MatchClick);
                    break;
            }

            //设置按钮显示
            mBtn.SetActive(true);
        }
    }

    /// <summary>
    /// 上交
    /// </summary>
    private void Shangjiao()
    {
        if (!GUIManager.HasView<FireworksPanel>())
        {
          //弹出特殊材料的界面（上交道具，如果是花那么就创建花）
          GUIManager.ShowView<FireworksPanel>();
        }
    }

    /// <summary>
    /// 使用
    /// </summary>
    private void Use()
    {
        //这些特殊使用类型暂时特殊处理
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
            return;
        int type = ItemManager.GetItemInfo(mPackItemInfo.itemId).iItemType;
        if (type == (int)S_ITEMTYPE.TEAM_UP_ITEM || type == (int)S_ITEMTYPE.CALL_SIGNAL)
        {
            string id = mPackItemInfo.itemId;
            string uid = mPackItemInfo.uniqueId;
            if (GUIManager.HasView<CharacterPanel>()) GUIManager.HideView<CharacterPanel>(CharacterPanel.NameFlag);
            if (GUIManager.HasView<ItemTipPanel>()) GUIManager.DestroyView<ItemTipPanel>();
            if (!GUIManager.HasView<CreateTeamPanel>())
            {
                TeamOrSignal teamOrSignal = new TeamOrSignal();
                teamOrSignal.item = id;
                teamOrSignal.itemU = uid;
                teamOrSignal.type = (int)ItemManager.OpenPanelType.OPEN_SIGN;          //默认为打开发起协力
                if (type == (int)S_ITEMTYPE.TEAM_UP_ITEM) teamOrSignal.type = (int)ItemManager.OpenPanelType.OPEN_TEAM;//为协力令打开创建队伍
                GUIManager.ShowView<CreateTeamPanel>(teamOrSignal);
            }
            return;
        }
        else if (type == 382)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NAME, 0);
            return;
        }
        else if (type == 326)//寻宝
        {
            if (!TreasurySeekingPanel.CanMatchTreasuryItem(mPackItemInfo.itemId))
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking7"), PromptType.Style.OK);
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, 0, mPackItemInfo.itemId);
            return;
        }
        else if (type == (int)S_ITEMTYPE.TOOL_BOX_BOX)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, 9, mPackItemInfo.uniqueId, 1, mPackItemInfo.viewid);
            GUIManager.DestroyView<ItemTipPanel>();
            return;
        }
        //转职卡片
        else if (type == (int)S_ITEMTYPE.CHANGE_JOB_CARD)
        {
            if (GUIManager.HasView<ChangeJobPanel>())
            {
                GUIManager.DestroyView<ChangeJobPanel>();
            }
            GUIManager.ShowView<ChangeJobPanel>(mPackItemInfo);
            GUIManager.DestroyView<ItemTipPanel>();
            GUIManager.DestroyView<CharacterPanel>();
            return;
        }
        else if (type == (int)S_ITEMTYPE.CHANGE_RACE_CARD)
        {
            if (ChangeJobHandleServerMsg.mCurrentJobIndex == ChangeJobHandleServerMsg.originalJob)
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UIchangerace004"), TextManager.GetString("UIchangerace008"),
                                        PromptType.Style.OK, OnSureBtn, null, null, null);
            }
            else
            {
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UIchangerace004"), TextManager.GetString("UIchangerace005"),
                                        PromptType.Style.CANCEL, OnSureCancelChangeJob, null, null, null);
            }
            if (GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }
            return;
        }
        else if (type == (int)ItemType.BLOOD_REBUILD 
                || type == (int)ItemType.BLOOD_ADVANCED 
                || type == (int)ItemType.BLOOD_QUALITY 
                || type == (int)ItemType.BLOOD_CHANGE)       //坐骑洗点
        {
            GUIManager.DestroyView<ItemTipPanel>();
            if (MountsBloodPanel.CanOpenBloodPanel())
            {
                if (Language.IS_Voerseas)
                {
#if !NO_OPEN_SWITCH
                    if (Config.functionBtn_PetMain)
                    {
                        GUIManager.ShowView<MountsBloodPanel>();
                    }
#endif
                }
                else
                {
                    GUIManager.ShowView<MountsBloodPanel>();
                }

            }
            else
            {
                 SystemText.ShowMsgTips(TextManager.GetUIString("UIBlood0042"), PromptType.Style.OK);
            }
            return;
        }
        else if (type == (int)ItemType.BLOOD_POINT)          //灵兽潜力丹 激活血统界面
        {
            if (!GUIManager.HasView<CharacterPanel>())
                GUIManager.ShowView<CharacterPanel>(5);
            else
            {
                CharacterPanel oCharacterPanel = GUIManager.GetView<CharacterPanel>(CharacterPanel.NameFlag);
                oCharacterPanel.ShowPageView(5);
            }
            GUIManager.DestroyView<ItemTipPanel>();
            return;
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, 6, mPackItemInfo.uniqueId, 1, mPackItemInfo.viewid);
        }
        GUIManager.DestroyView<ItemTipPanel>();
    }

    /// <summary>
    /// 确定
    /// </summary>
    private void OnSureBtn(PromptType data)
    {
        GUIManager.DestroyView<ItemTipPanel>();
        GUIManager.DestroyView<CharacterPanel>();
    }

    /// <summary>
    /// 取消（用这个接口回复服务器消息）
    /// </summary>
    private void OnSureCancelChangeJob(PromptType data)
    {
        if (packItemList != null && packItemList.Count > 0)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHANGE_RACE, 1, packItemList[0].itemId);
            packItemList.Clear();
        }
        GUIManager.DestroyView<ItemTipPanel>();
        GUIManager.DestroyView<CharacterPanel>();
    }

    /// <summary>
    /// 多功能调用
    /// </summary>
    private void MUse()
    {
        GUIManager.CallCreateViewFunc<MulityUsePanel>(Muse_CallView);
        GUIManager.ShowView<MulityUsePanel>(mPackItemInfo);             //使用按钮界面
    }

    private void Muse_CallView(IView view, params object[] args)
    {
        if (view == null) return;

        GUIManager.DestroyView<ItemTipPanel>();
    }

    /// <summary>
    /// 合成
    /// </summary>
    private void Combine()
    {
        JewelItemInfo item = ItemManager.GetJewelItemInfo(mPackItemInfo.itemId);

        MergeItemInfo mergeInfo = ItemManager.GetMergeInfo(mPackItemInfo.itemId);
        if (item != null)//合成配置的第一位是消耗道具的ID，如果这个是0那么物品不能合成
        {
            if (item.strUpItem == "0" || string.IsNullOrEmpty(item.strUpItem))//宝石合成
            {
                PromptType pt = PoolManager.PopObject<PromptType>((long)POOLTYPE.POOL_PROMPT_VALUE);
                pt.top = false;
                pt.content = TextManager.GetUIString("UI600048");      //这个道具无法合成
                pt.style = PromptType.Style.OK;

                if (!GUIManager.HasView<SystemText>()) ///如果没有systemtext界面就再次加载一次文本框界面
                    GUIManager.ShowView<SystemText>();

                GUIManager.CallViewFunc<SystemText>(Combie_CallView, pt);
            }
            else
            {
                GemUpInfo uinfo = new GemUpInfo();
                uinfo.gemId = item.strID;
                uinfo.upGemId = item.strUpItem;
                uinfo.upAmount = item.iUpAmount;
                uinfo.upMoney = item.iUpMoney;
                uinfo.iGemType = item.isSpecial;

                GemUpgradeParm gemParm = new GemUpgradeParm();
                gemParm.mode = GemUpgradeParm.UPGRADEMODE.PACK;
                gemParm.upInfo = uinfo;
                gemParm.packUid = mPackItemInfo.uniqueId;

                GUIManager.ShowView<GemUpgradePanel>(gemParm);
                GUIManager.DestroyView<ItemTipPanel>();
            }
        }
        else if (mergeInfo != null)    //装备合成
        {
            if (GUIManager.HasView<MergeItemPanel>())
            {
                GUIManager.DestroyView<MergeItemPanel>();
            }
            GUIManager.ShowView<MergeItemPanel>(new MergeItemPanel.MergeInfo { itemId = mPackItemInfo.itemId, uid = mPackItemInfo.uniqueId });
            GUIManager.DestroyView<ItemTipPanel>();
        }
    }

    /// <summary>
    /// 合成提示
    /// </summary>
    /// <param name="view"></param>
    private void Combie_CallView(IView view, params object[] args)
    {
        if (view == null || args == null)
        {
            return;
        }

        if (args.Length >= 1)
        {
            SystemText systemText = (object)view as SystemText;
            PromptType pt = args[0] as PromptType;

            if(systemText != null && price != null)
            {
                systemText.AddText(pt);//改动成与系统脚本一致
            }
        }
    }

    /// <summary>
    /// 展示
    /// </summary>
    private void Show()
    {
        string uniqueId = mPackItemInfo.uniqueId;
        int iQuality = mPackItemInfo.quality;
        string strName = mlblItemName.text;
        string itemId = mPackItemInfo.itemId;

        GUIManager.DestroyView<ItemTipPanel>();

        GUIManager.ShowView<ChatPanel>();
        GUIManager.CallViewFunc<ChatPanel>(OnShow_CallFunc, new object[] { uniqueId, strName, iQuality, itemId});
    }

    private void OnShow_CallFunc(IView view, params object[] args)
    {
        if (view == null || args == null || args.Length < 4)
            return;

        ChatPanel chat = (object)view as ChatPanel;

        string param1 = args[0] as string;
        string param2 = args[1] as string;
        int param3 = (int)args[2];
        string param4 = args[3] as string;
        if (chat != null && chat != null && !string.IsNullOrEmpty(param1) && !string.IsNullOrEmpty(param4))
            chat.AddProps(param1, param2, param3, param4);
    }

    /// <summary>
    /// 链接
    /// </summary>
    private void Link()
    {
        if (mPackItemInfo.itemId.Contains("Soul"))
        {
            if (!GUIManager.HasView<StrengthenPanel>())
            {
                GUIManager.ShowView<StrengthenPanel>(new StrengthenPanel.PanelOpenParam()
                {
                    tab = StrengthenPanel.TABNAME.SOUL,
                    index = Instance.Get<RoleEquipmentInfo>().GetFirstEquipIndex(),
                });
                GUIManager.DestroyView<ItemTipPanel>();
            }
        }
        else if (mPackItemInfo.itemId.Contains("Jewel"))
        {
            if (!GUIManager.HasView<StrengthenPanel>())
            {
                GUIManager.ShowView<StrengthenPanel>(new StrengthenPanel.PanelOpenParam() { tab = StrengthenPanel.TABNAME.GEMMOUNT });
                GUIManager.DestroyView<ItemTipPanel>();
            }
        }
        else if (mPackItemInfo.itemId == "Item3410002")
        {
            if (!GUIManager.HasView<ChatPanel>())
            {
                GUIManager.ShowView<ChatPanel>();
                GUIManager.DestroyView<ItemTipPanel>();
            }
        }
    }



    /// <summary>
    /// 打造
    /// </summary>
    private void Cast()
    {
        if (!GUIManager.HasView<StrengthenPanel>())
        {
            GUIManager.ShowView<StrengthenPanel>(new StrengthenPanel.PanelOpenParam()
            {
                tab = StrengthenPanel.TABNAME.CAST,
                index = Instance.Get<RoleEquipmentInfo>().GetFirstCastEquipIndex(),
            });
            GUIManager.DestroyView<ItemTipPanel>();
        }
    }

    /// <summary>
    /// 出售按钮
    /// </summary>
    private void Sell()
    {
        if (mPackItemInfo.quality >= (int)QualityType.RARE_BLUE)      //3表示为稀有了
        {
            string strSallMessage = TextManager.GetString("UI70028", LabelTool.Quality("[" + mlblItemName.text + "]", mPackItemInfo.quality));
            PromptType pt = PoolManager.PopObject<PromptType>((long)POOLTYPE.POOL_PROMPT_VALUE);
            pt.layer = GUILayerManager.LAYER_EFFECT_SHOW;
            pt.title = string.Empty;
            pt.content = strSallMessage;
            pt.style = PromptType.Style.CANCEL;
            pt.callback_ok = ConfirmSell;
            pt.okParam = mPackItemInfo;
            GUIManager.ShowView<SystemPrompt>(pt);
        }
        else
        {  
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, 1, mPackItemInfo.uniqueId, mPackItemInfo.stackNumber, mPackItemInfo.viewid);
        }
        GUIManager.DestroyView<ItemTipPanel>();

    }

    /// <summary>
    /// 确认出售
    /// </summary>
    /// <param name="data"></param>
    private void ConfirmSell(PromptType data)
    {
       PackItemInfo _itemInfo = data.okParam as PackItemInfo;
        if (_itemInfo == null)
            return;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, 1,_itemInfo.uniqueId,_itemInfo.stackNumber,_itemInfo.viewid);
        GUIManager.DestroyView<ItemTipPanel>();
    }

    /// <summary>
    /// 查找BOSS路径
    /// </summary>
    private void FindWayToBoss()
    {
        if (ObjectManager.mRole == null)
            return;
        
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
            return;

        //通用道具可召唤BOSS[大力士蛙，雪人，贝贝鸟王等等]
        CallBossInfo callBossInfo = CallBossCfg.GetConfigByItemId(mPackItemInfo.itemId);
        
        string sceneId = string.Empty;
        if (callBossInfo != null)
            sceneId = Expression.Express(callBossInfo.strSceneId).ToString("F0").ToString();

        if (callBossInfo != null)
        {
            string curSceneId = GameSceneManager.sceneID.ToString();
            if (!curSceneId.Equals(sceneId))
            {
                ObjectManager.mRole.mCrossMapControl.OnEnterScene(curSceneId);
                List<CrossMapControl.CrossPathInfo> _path;
                bool findPath = ObjectManager.mRole.mCrossMapControl.FindCrossPath(sceneId, callBossInfo.targetPos, out _path);
                if (!findPath || _path.Count < 2)
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                        GUIManager.ShowView<SystemPrompt>();
                    GUIManager.CallViewFunc<SystemPrompt>(OnShow_FindWayToBoss_CallFunc);
                    return;
                }
            }
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(sceneId,
                callBossInfo.targetPos, callBossInfo.fRange, () =>
                {
                });
            if (GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }
            if (GUIManager.HasView<CharacterPanel>())
            {
                GUIManager.HideView<CharacterPanel>(CharacterPanel.NameFlag);
            }
        }
        else
        {
            if (GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }
        }
    }

    /// <summary>
    /// 提示成功
    /// </summary>
    /// <param name="view"></param>
    private void OnShow_FindWayToBoss_CallFunc(IView view, params object[] args)
    {
        if (view != null)
        {
            SystemPrompt systemPrompt = (object)view as SystemPrompt;
            if (systemPrompt == null)
            {
                return;
            }
            PromptType pt = PoolManager.PopObject<PromptType>((long)POOLTYPE.POOL_PROMPT_VALUE);
            pt.layer = GUILayerManager.LAYER_EFFECT_SHOW;
            pt.title = TextManager.GetUIString("UI50022");
            pt.content = TextManager.GetUIString("UI70027");
            pt.style = PromptType.Style.OK;
            systemPrompt.UpdateContent(pt);
        }
    }

    /// <summary>
    /// 打开翅膀界面
    /// </summary>
    private void OpenWingPanel()
    {
        if (!GUIManager.HasView<WingPanel>())
            GUIManager.ShowView<WingPanel>();
    }
    public override void OnCreate(object arge)
    {
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "FindWayItem"));
    }

    public override void OnConfigLoaded(VarStore store)
    {

        TextAsset ta = store[1] as TextAsset;
        store.Collect();
        if (ta != null)
        {
            findWayItemCfg.Init(ta.bytes);
        }
    }

    /// <summary>
    /// 查找获取道具的途径
    /// </summary>
    private void FindWay()
    {
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
            return;

        FindWayItemInfo info = findWayItemCfg.FindWayInfo(mPackItemInfo.itemId);
        if (info == null)
        {
            return;
        }
        string sceneId = string.Empty;
        sceneId = Expression.Express(info.strSceneId).ToString("F0").ToString();

        string curSceneId = GameSceneManager.sceneID.ToString();
        if (!curSceneId.Equals(sceneId))
        {
            ObjectManager.mRole.mCrossMapControl.OnEnterScene(curSceneId);
            List<CrossMapControl.CrossPathInfo> _path;
            bool findPath = ObjectManager.mRole.mCrossMapControl.FindCrossPath(sceneId, info.targetPos, out _path);
            if (!findPath ||  _path.Count < 2)
            {
                if (!GUIManager.HasView<SystemPrompt>())
                    GUIManager.ShowView<SystemPrompt>();
                GUIManager.CallViewFunc<SystemPrompt>(OnShow_FindWay_CallFunc);
                return;
            }
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(sceneId,
                info.targetPos, info.fRange, () =>
                {
                });

            if (GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }
            if (GUIManager.HasView<CharacterPanel>())
            {
                GUIManager.HideView<CharacterPanel>(CharacterPanel.NameFlag);
            }
        }
        else
        {
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(sceneId,
                info.targetPos, info.fRange, () =>
                {
                });
            if (GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }
            if (GUIManager.HasView<CharacterPanel>())
            {
                GUIManager.HideView<CharacterPanel>(CharacterPanel.NameFlag);
            }
        }
    }

    private void OnShow_FindWay_CallFunc(IView view, params object[] args)
    {
        if (view != null)
        {
            SystemPrompt systemPrompt = (object)view as SystemPrompt;
            if (systemPrompt == null)
            {
                return;
            }
            PromptType pt = PoolManager.PopObject<PromptType>((long)POOLTYPE.POOL_PROMPT_VALUE);
            pt.layer = GUILayerManager.LAYER_EFFECT_SHOW;
            pt.title = TextManager.GetUIString("UI50022");
            pt.content = TextManager.GetUIString("UI70027");
            pt.style = PromptType.Style.OK;
            systemPrompt.UpdateContent(pt);
        }
    }

    /// <summary>
    ///  自定义消息回调处理
    /// </summary>
    /// <param name="args"></param>
    private void ChangeNameProc(SysUtils.VarList args)
    {
        if (args == null || args.GetCount() < 3)
        {
            return;
        }
        int opType = 0;
        opType = args.GetInt(2);
        if (opType != 2)
        {
            return;
        }
        int nCode = 0;
        nCode = args.GetInt(3);
        if (nCode == 0)
        {
            if (GUIManager.HasView<CharacterPanel>()) GUIManager.HideView<CharacterPanel>(CharacterPanel.NameFlag);
            if (GUIManager.HasView<ItemTipPanel>()) GUIManager.DestroyView<ItemTipPanel>();
            if (!GUIManager.HasView<ChangeNamePanel>()) GUIManager.ShowView<ChangeNamePanel>();
        }
        else
        {
            PromptType pt = PoolManager.PopObject<PromptType>((long)POOLTYPE.POOL_PROMPT_VALUE);
            pt.top = false;
            string strCostDia = string.Format(TextManager.GetUIString("UI470006"), nCode);
            pt.content = strCostDia;
            pt.style = PromptType.Style.OK;
            if (!GUIManager.HasView<SystemText>())
                GUIManager.ShowView<SystemText>();
            GUIManager.CallViewFunc<SystemText>(OnButton_ChangeNameProc_Call, pt);
        }
    }

    /// <summary>
    /// 弹出元宝提示
    /// </summary>
    /// <param name="view"></param>
    /// <param name="args"></param>
    private void OnButton_ChangeNameProc_Call(IView view, params object[] args)
    {
        if (view == null || args == null)
        {
            return;
        }

        if (args.Length >= 1)
        {
            SystemText systemtext = (object)view as SystemText;
            PromptType pt = args[0] as PromptType;
            if (systemtext != null && pt != null)
            {
                systemtext.AddText(pt);
            }
        }
    }

    /// <summary>
    /// 打开强化界面
    /// </summary>
    void OpenStrenPanel()
    {
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
        {
            return;
        }
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        GUIManager.ShowView<StrengthenPanel>();
        SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Click);            //点击按钮声音
    }

    /// <summary>
    /// 打开洗练界面
    /// </summary>
    void OpenRefinePanel()
    {
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
        {
            return;
        }
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        GUIManager.ShowView<StrengthenPanel>(new StrengthenPanel.PanelOpenParam()
        {
            tab = StrengthenPanel.TABNAME.REFINE,
            index = Instance.Get<RoleEquipmentInfo>().GetFirstRefineEquipIndex(),
        });                //打开强化界面
        SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Click);            //点击按钮声音
    }

    /// <summary>
    /// 打开心法界面
    /// </summary>
    private void OpenXinFaPanel()
    {
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        GUIManager.ShowView<SkillPanel>("OpenXinFa");
        SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Click);            //点击按钮声音
    }

    /// <summary>
    /// 道元丹，灵元丹，战灵丹打开宠物界面
    /// </summary>
    private void OpenPetPanelByDanYao()
    {
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        GUIManager.ShowView<PetPanel>();
        SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Click);
    }

    /// <summary>
    /// 仙灵碎片，打开宠物界面
    /// </summary>
    private void OpenPetPanelBySuiPian()
    {
        GUIManager.ShowView<PetPanel>();
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Click);
    }

    /// <summary>
    /// 打开全服喇叭的聊天框
    /// </summary>
    private void OpenAllServerHornPanel()
    {
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
        {
            return;
        }
        if (NationData.NationWarStart())
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("UI330007"));
            return;
        }
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        if (!GUIManager.HasView<ChatPanel>())
            GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.AllServerHorn);
    }

    /// <summary>
    /// 打开国战的喇叭拦
    /// </summary>
    private void OpenDaLaBaPanel()
    {
        if (ItemManager.GetItemInfo(mPackItemInfo.itemId) == null)
        {
            return;
        }
        if (NationData.NationWarStart())
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("UI330007"));
            return;
        }
        GUIManager.DestroyView<CharacterPanel>();
        GUIManager.DestroyView<ItemTipPanel>();
        
        SystemText.ShowMsgTips(TextManager.GetUIString("UI_laba_oldlaba"),PromptType.Style.OK);
        return;
    }

    /// <summary>
    /// 显示文本框
    /// </summary>
    /// <param name="view"></param>
    private void ShowLaBaPanel(IView view, params object[] args)
    {
        if (GUIManager.GetViewRuning<ChatPromptText>("ChatPromptText") == null)
            GUIManager.ShowView<ChatPromptText>();
    }

    /// <summary>
    /// 匹配按钮点击
    /// </summary>
    private void MatchClick()
    {
        string strConfirm_Message = TextManager.GetUIString("UI231021");
        PromptType pt = PoolManager.PopObject<PromptType>((long)POOLTYPE.POOL_PROMPT_VALUE);
        pt.layer = GUILayerManager.LAYER_EFFECT_SHOW;
        pt.title = string.Empty;
        pt.content = strConfirm_Message;
        pt.style = PromptType.Style.CANCEL;
        pt.callback_ok = StartMatch;
        pt.okParam = mPackItemInfo;

        GUIManager.ShowView<SystemPrompt>(pt);

        GUIManager.DestroyView<ItemTipPanel>();
        return;
    }
    private void StartMatch(PromptType data)
    {
        PackItemInfo _itemInfo = data.okParam as PackItemInfo;
        if (_itemInfo == null)
            return;

        TreasurySeekingPanel.ReqTeamMatch(_itemInfo.itemId ,eTeamMatchType.TVM_MATCH_POSITION_TYPE_NONE,0);
        GUIManager.DestroyView<ItemTipPanel>();
    }
}
