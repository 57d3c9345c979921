/*
 * Builds the soul-mounting part of StrengthenPanel as three child controllers, with two enums in
 * SoulMountExecutor. SoulSlotPanelController shows the equipment at one index and the soul mounted
 * in its box, and redraws when RoleEquipmentInfo raises m_OnChangeEquipment for that same index.
 * SoulPackController lists pack souls in a UIGrid and reports each selection with the item id and
 * unique id. After a pack update or an equipment change, it refreshes and either selects its first
 * item or fires onSelectEquipSoul. SoulBtnController stores an equip index and a chosen soul.
 * SetDataInfo picks the button's label and click handler, and the handlers send
 * CLIENT_CUSTOMMSG_SOUL_INLAY messages, so SetEquipIndex must come before SetDataInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;

public partial class StrengthenPanel
{
    private partial class SoulMountExecutor : IStrengthenPanelTab
    {
        /// <summary>
        /// Byte-backed stage values. MAX and STAGE_4 share the value 4, so calling Enum.ToString on
        /// 4 may return either name.
        /// </summary>
        public enum SOUL_STAGE : byte
        {
            NONE = 0,
            STAGE_1 = 1,
            STAGE_2 = 2,
            STAGE_3 = 3,
            STAGE_4 = 4,
            MAX = 4
        }

        /// <summary>
        /// An int cast to this enum is not validated, so any incoming code yields a value, whether
        /// or not it matches EQUP_SOUL_RECAST_RESULT.
        /// </summary>
        public enum ServerMsgType : int
        {
            EQUP_SOUL_RECAST_RESULT = 7,
        }
    }

    /// <summary>
    /// Shows the equipment picked by m_equipIndex in EquipSlot and its mounted soul in soulSlot.
    /// SelectFrame marks the soul slot as chosen. The handler is subscribed to m_OnChangeEquipment
    /// in OnStart and must be removed in Dispose.
    /// </summary>
    private class SoulSlotPanelController : IStrenChildPanelController
    {
        private const int maxRedStarLv = 10; //最大红星数量：测试极限是10，读表
        /// <summary>
        /// Set to true only after the constructor has found the children. RefreshSlot, ClearSlot
        /// and GetSlotPosition do nothing, or return Vector3.zero, while it is false.
        /// </summary>
        private bool inited = false;
        private Transform m_soulSlotTrans;
        private Transform m_equipSlotTrans;
        private PackItemInfo m_equipData;
        private UILabel lb_equipName;
        private Transform m_selectFrame;
        /// <summary>
        /// Invoked from SetSelect and from a soul-slot click with m_soulId. SetSelect also invokes
        /// it when the id is empty.
        /// </summary>
        public OnSelectSoulSlot onSelectSoulSlot;
        /// <summary>
        /// Refilled from the Star child each time a yellow-quality item is shown. If that child is
        /// missing, the earlier contents remain and are drawn again.
        /// </summary>
        private List<UISprite> starList = new List<UISprite>();
        /// <summary>
        /// Becomes empty when the box holds no soul. It is set to the soul id only when the item
        /// table lookup succeeds, and it is left unchanged when the lookup fails.
        /// </summary>
        private string m_soulId;
        private int m_equipIndex;
        
        /// <summary>
        /// If t is null or a child lookup fails, inited stays false and OnStart never runs. In that
        /// case the controller never subscribes to equipment changes.
        /// </summary>
        public SoulSlotPanelController(Transform t)
            : base(t)
        {
            inited = false;
            if (t == null || !AssignTransform())
            {
                LogSystem.Log("assign SoulSlotsPanelController error");
                return;
            }

            inited = true;
            OnStart();
        }

        /// <summary>
        /// Returns false at the first missing child, in this order: soulSlot, EquipSlot, EquipName,
        /// SelectFrame.
        /// </summary>
        private bool AssignTransform()
        {
            try
            {
                m_soulSlotTrans = m_MainTransform.FindChild("soulSlot");
                if (m_soulSlotTrans == null)
                    return false;

                m_equipSlotTrans = m_MainTransform.FindChild("EquipSlot");
                if (m_equipSlotTrans == null)
                    return false;

                lb_equipName = m_MainTransform.FindChild("EquipName").GetComponent<UILabel>();
                if (lb_equipName == null)
                    return false;

                m_selectFrame = m_MainTransform.FindChild("SelectFrame");
                if (m_selectFrame == null)
                    return false;
            }
            catch
            {
                LogSystem.Log("SoulSlotPanelController:: AssignTransform error");
            }

            return true;
        }

        private void OnStart()
        {
            // Shows an empty PackItemInfo so the soul slot starts blank before any equip index is
            // set.
            ItemObjectShow.SingleItemShow(new PackItemInfo(), m_soulSlotTrans);
            m_selectFrame.gameObject.SetActive(false);

            // RefreshSlot receives every equipment change and filters out indices other than
            // m_equipIndex itself.
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += RefreshSlot;
        }

        public void SetEquipIndex(int index)
        {
            // The index must be stored before RefreshSlot is called, because RefreshSlot rejects
            // any index that differs from m_equipIndex.
            m_equipIndex = index;
            RefreshSlot(m_equipIndex);
        }

        /// <summary>
        /// If the lookup gives null, m_equipData becomes null and the method returns without
        /// touching the slot or the name label. The previous icon and text stay on screen, and a
        /// click on the equipment slot then does nothing.
        /// </summary>
        private void ShowMainEquip(int index)
        {
            PackItemInfo pInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
            m_equipData = pInfo;
            if (pInfo != null)
            {
                ItemObjectShow.SingleItemShow(pInfo, m_equipSlotTrans);
            }

            if (pInfo == null)
                return;

            // Yellow-quality items show the stage badge and the star row. Every other quality
            // hides both, if they exist.
            if (pInfo.quality == (int)AttributeDefine.ColorQualityEnum.COLOR_YELLOW)
            {
                Transform script = m_equipSlotTrans.FindChild("script");
                if (script != null)
                {
                    // A redStageLevel of 0 or below hides the badge rather than showing a sprite
                    // for it.
                    if (pInfo.redStageLevel > 0)
                    {
                        script.gameObject.SetActive(true);
                        UISprite redStartLv = script.FindChild("jieshu").GetComponent<UISprite>();
                        if (redStartLv != null)
                        {
                            // The sprite name is the level as text, so redStageLevel 3 selects the
                            // sprite named "3". MakePixelPerfect then resizes the sprite to fit
                            // it.
                            redStartLv.spriteName = pInfo.redStageLevel.ToString();
                            redStartLv.MakePixelPerfect();
                        }
                    }
                    else
                    {
                        script.gameObject.SetActive(false);
                    }
                }

                Transform red_star = m_equipSlotTrans.FindChild("Star");
                if (red_star != null)
                {
                    red_star.gameObject.SetActive(true);
                    // The five stars are added in the order star1 to star5 because ShowStars
                    // lights them by list position.
                    starList.Clear();
                    UISprite star = red_star.FindChild("star1").GetComponent<UISprite>();
                    starList.Add(star);
                    star = red_star.FindChild("star2").GetComponent<UISprite>();
                    starList.Add(star);
                    star = red_star.FindChild("star3").GetComponent<UISprite>();
                    starList.Add(star);
                    star = red_star.FindChild("star4").GetComponent<UISprite>();
                    starList.Add(star);
                    star = red_star.FindChild("star5").GetComponent<UISprite>();
                    starList.Add(star);
                }

                if (starList.Count > 0)
                {
                    ShowStars(pInfo.redStarLevel, maxRedStarLv, starList);
                }
            }
            else
            {
                Transform script = m_equipSlotTrans.FindChild("script");
                if (script != null)
                {
                    script.gameObject.SetActive(false);
                }
                Transform red_star = m_equipSlotTrans.FindChild("Star");
                if (red_star != null)
                {
                    red_star.gameObject.SetActive(false);
                }
            }

            // The name is colored according to pInfo.quality through LabelTool.Quality, so the
            // label's color follows the item quality.
            lb_equipName.text = LabelTool.Quality(TextManager.GetNameString(pInfo.itemId), pInfo.quality);
        }

        /// <summary>
        /// First resets every star to "xing1", then lights stars from the front with "xing3". For
        /// example, curStarLv 3 lights star1 to star3, curStarLv 7 lights all five, and 0 or a
        /// negative value lights none.
        /// </summary>
        private void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
        {

            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].spriteName = "xing1";
            }

            for (int i = 0; i < curStarLv && i < starList.Count; i++)
            {
                // Only the first curStarLv sprites are lit, up to the five starList holds;
                // maxStarLv is not used to clamp it.
                starList[i].spriteName = "xing3";
            }
        }

        public void CancelSelect()
        {
            // This check against null lets CancelSelect be called even when the constructor failed
            // to find SelectFrame.
            if (m_selectFrame != null) m_selectFrame.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the frame only when a soul is mounted, but it notifies onSelectSoulSlot in every
        /// case, passing an empty id when the box is empty.
        /// </summary>
        public void SetSelect()
        {
            if (string.IsNullOrEmpty(m_soulId))
            {
                m_selectFrame.gameObject.SetActive(false);
            }
            else
                m_selectFrame.gameObject.SetActive(true);

            if (onSelectSoulSlot != null)
                onSelectSoulSlot(m_soulId);
        }

        /// <summary>
        /// Gives the soul slot's world position, so callers can place things at that spot.
        /// </summary>
        public Vector3 GetSlotPosition()
        {
            if (inited)
                return m_soulSlotTrans.position;
            return Vector3.zero;
        }

        /// <summary>
        /// Ignores indices other than m_equipIndex. An empty box gets a blank slot with its back
        /// picture shown. Otherwise the item table entry for the soul (second argument 0) supplies
        /// the id, color level and icon path, and the back picture is hidden. ShowMainEquip runs
        /// after both paths, including when the table lookup fails and only a log line is written.
        /// </summary>
        private void RefreshSlot(int equipIndex)
        {
            if (!inited)
                return;

            if (m_equipIndex != equipIndex)
                return;

            string sSoul = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(equipIndex);
           
            // A new PackItemInfo is built on every refresh. In the empty case it is shown as is,
            // which blanks the slot.
            PackItemInfo pInfo = new PackItemInfo();
            
            if (string.IsNullOrEmpty(sSoul))
            {
                ItemObjectShow.SingleItemShow(pInfo, m_soulSlotTrans);

                Transform backPicture = m_soulSlotTrans.FindChild("itemFrame/backPic");
                if (backPicture != null)
                {
                    backPicture.gameObject.SetActive(true);
                }
                m_soulId = string.Empty;
            }
            else
            {
				// If this lookup returns null, the slot display and m_soulId keep their previous
				// values.
				ItemInfo info = UtilsProp.GetItemInfo(sSoul, 0);  // 得到这个道具在表中的数据
                if (info != null)
                {
                    m_soulId = sSoul;
                    pInfo.itemId = info.strID;
                    pInfo.quality = info.iColorLevel;
                    pInfo.iconPath = UtilsProp.GetItemIconPath(info);

                    ItemObjectShow.SingleItemShow(pInfo, m_soulSlotTrans);

                    Transform backPicture = m_soulSlotTrans.FindChild("itemFrame/backPic");
                    if (backPicture != null)
                    {
                        backPicture.gameObject.SetActive(false);
                    }
                }
                else
                {
                    LogSystem.Log("RefreshSlot:: souId :", sSoul, " info not found");                                       
                }
                   
            }

            ShowMainEquip(equipIndex);   // 显示装备贴图
        }

        /// <summary>
        /// Only blanks the soul icon. m_soulId and the equipment display are left as they were, so
        /// SetSelect still reports the old soul afterwards.
        /// </summary>
        public void ClearSlot()
        {
            if (!inited)
                return;

            ItemObjectShow.SingleItemShow(new PackItemInfo(), m_soulSlotTrans);
        }
        
        /// <summary>
        /// Callback for CallViewFunc. It passes the current m_equipData in ONLY_SHOW mode with an
        /// empty argument array. It does nothing if the view is not an EquipmentTipsPanel.
        /// </summary>
        public void OnCallEquipmentTipsPanel(IView view, params object[] args)
        {
            EquipmentTipsPanel equipmentTipsPanel = view as EquipmentTipsPanel;

            if (equipmentTipsPanel != null)
                equipmentTipsPanel.InitTipsPanel(m_equipData, (int)EquipOperType.ONLY_SHOW, new object[] { });
        }

        /// <summary>
        /// Returns true for both of its slots, even when nothing happens, and returns false for any
        /// other sender. An empty soul slot only hides the frame, without sound or callback.
        /// </summary>
        public override bool OnClick(GameObject sender, object param)
        {
            if (sender == m_equipSlotTrans.gameObject)
            {
                if (m_equipData != null)
                {
                    // Any open tips panel is destroyed first, so the panel is built again and
                    // filled with the equipment that is current now.
                    if (GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel") != null)
                    {
                        GUIManager.DestroyView<EquipmentTipsPanel>();
                    }

                    GUIManager.ShowView<EquipmentTipsPanel>();
                    GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel);

                    SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.ButtonClick);
                }
                return true;
            }
            else if (sender == m_soulSlotTrans.gameObject)
            {
                if (string.IsNullOrEmpty(m_soulId))
                {
                    m_selectFrame.gameObject.SetActive(false);
                    return true;
                }
                    

                m_selectFrame.gameObject.SetActive(true);
                SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.ButtonClick);

                if (onSelectSoulSlot != null)
                    onSelectSoulSlot(m_soulId);

                return true;
            }

            return false;
        }

        public override void Dispose()
        {
            // Without this removal, RoleEquipmentInfo keeps a reference to the controller and
            // keeps calling RefreshSlot on it.
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= RefreshSlot;

        }

        /// <summary>
        /// Only clears references. It calls no Unity API, which matters because finalizers run off
        /// the main thread.
        /// </summary>
        ~SoulSlotPanelController()
        {
            m_soulSlotTrans = null;
            m_equipSlotTrans = null;
            lb_equipName = null;
            m_selectFrame = null;
        }

        /// <summary>
        /// The soul id passed here may be an empty string.
        /// </summary>
        public delegate void OnSelectSoulSlot(string soulId);
    }


    /// <summary>
    /// Drives one function button and an info label. SetDataInfo chooses the label text, enabled
    /// state and eventBtn from the STYLE and from the soul mounted at m_equipIndex, and OnClick
    /// runs whatever eventBtn holds.
    /// </summary>
    private class SoulBtnController : IStrenChildPanelController
    {
        private Transform m_Btn;
        private UIButton ub_Btn;
        private UILabel lb_Btn;
        private UILabel m_lblFourStageTip;
        private Transform m_InfoLabelObj;
        private UILabel lb_InfoLabel;

        /// <summary>
        /// Stays 0 until Soul_charge has been read. While it is 0, OnMountRequst with a valid pack
        /// soul neither prompts nor sends anything.
        /// </summary>
        int iSoulMountCost = 0;

        string m_soulId;
        /// <summary>
        /// Unique id of the pack instance. The handlers turn it into a PackItemInfo through
        /// GetItemByUID when clicked, not when SetDataInfo runs.
        /// </summary>
        string m_soulUid;

        /// <summary>
        /// Set by OnAdvanced and OnMountRequst. ConfirmMount reads its index later, so it must
        /// still hold the item from OnMountRequst when the prompt is confirmed.
        /// </summary>
        PackItemInfo m_soulInfo;
        private int m_equipIndex;

        /// <summary>
        /// Used only for HasValidSoul. When it is null, the redirect to the soul-fetch link is
        /// skipped.
        /// </summary>
        public SoulPackController soulPackController;

        /// <summary>
        /// 回调选项
        /// </summary>
        private OnBtnClick eventBtn;

        public SoulBtnController(Transform t)
            : base(t)
        {
            if (t == null || !AssignTransform())
            {
                LogSystem.Log("SoulBtnController init error;");
                return;
            }

            // The field is still 0 when the constructor reaches here, so the fee load is always
            // requested.
            if(iSoulMountCost <= 0)
            {
				// Reads the first Object/Property node's Fees value as the mount fee. If the file
				// has no such node, or param[0] is not a TextAsset, the fee stays 0. The asset is
				// unloaded whenever param is not null.
				ResourceManager.LoadAsset(ResourceDefine.XMLPath + "Soul_charge", false, param => {
					if (param != null)
					{
						TextAsset file = param[0] as TextAsset;
						if (file != null)
						{
							TinyBinaryXml.TbXmlNode rootNode = TinyBinaryXml.TbXml.Load(file.bytes).docNode;

							List<TinyBinaryXml.TbXmlNode> nodeList = rootNode.GetNodes("Object/Property");

							if (nodeList.Count > 0)
							{
								TinyBinaryXml.TbXmlNode node = nodeList[0];

								iSoulMountCost = node.GetIntValue("Fees");
							}
						}
						ResourceManager.UnloadAsset(param);
					}
				});
            }

        }

        /// <summary>
        /// Any missing child makes a later call throw inside the try block, which is reported as
        /// false. FourStageTip is looked up with Find, while the other children use FindChild.
        /// </summary>
        private bool AssignTransform()
        {
            if(m_MainTransform == null)
                return false;

            try
            {
                m_Btn = m_MainTransform.FindChild("FunBtn");
                ub_Btn = m_Btn.GetComponent<UIButton>();
                lb_Btn = m_Btn.FindChild("Label").GetComponent<UILabel>();

                m_InfoLabelObj = m_MainTransform.FindChild("InfoLabel");
                lb_InfoLabel = m_InfoLabelObj.FindChild("PropLabel").GetComponent<UILabel>();

                m_lblFourStageTip = m_MainTransform.Find("FourStageTip").GetComponent<UILabel>();
            }
            catch
            {
                LogSystem.Log("SoulMountExecutor AssignTransform error;");
                return false;
            }
            return true;
        }

        public void SetEquipIndex(int index)
        {
            m_equipIndex = index;
        }

        /// <summary>
        /// Stores the ids and hides the four-stage tip. It fills the info label, then sets up the
        /// button by style. A soul of type 0 shows its name followed by one bracket per base
        /// property. For example, properties A+10 and B+5 produce
        /// "[FFFFFF]Name:[-][FDC726][A+10][B+5]", using localized names. Any other soul type shows
        /// its name only.
        /// </summary>
        public void SetDataInfo(STYLE style, string soulId = "", string soulUid = "")
        {
            m_soulId = soulId;
            m_soulUid = soulUid;
            if (m_lblFourStageTip.gameObject.activeInHierarchy)
            {
                m_lblFourStageTip.gameObject.SetActive(false);
            }
            if (string.IsNullOrEmpty(m_soulId))
            {
                m_InfoLabelObj.gameObject.SetActive(false);
            }
            else
            {
                m_InfoLabelObj.gameObject.SetActive(true);

                SoulItemInfo info = ItemManager.GetSoulItemInfo(m_soulId);
                if (info != null)
                {

                    if (info.strSoulType == 0)
                    {
                        string str = "[FFFFFF]" + TextManager.GetNameString(soulId) + ":[-][FDC726]";
                        List<object> addedProperties = UtilsProp.GetSoulBaseProperty(soulId);
                        if (addedProperties != null && addedProperties.Count > 0)
                        {
                            for (int i = 0; i < addedProperties.Count; i++)
                            {
                                BasePackInfo pack = addedProperties[i] as BasePackInfo;

                                str = str + "[" + TextManager.GetUIString(pack.ValueName) + "+" + pack.ValueNum + "]";
                            }
                        }

                        lb_InfoLabel.text = str;
                    }
                    else
                    {
                        lb_InfoLabel.text = TextManager.GetNameString(soulId);
                    }

                }
                
            }

            // SOULSLOT judges by the soul mounted at m_equipIndex. m_soulId only decides whether
            // anything happens. If that lookup fails, the label and handler from the previous call
            // remain.
            if (style == STYLE.SOULSLOT)
            {
                if (string.IsNullOrEmpty(m_soulId))
                    return;


                string sSoul = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(m_equipIndex); // 获取当前装备上的魂魄

                SoulItemInfo info = UtilsProp.GetItemInfo(sSoul, 0) as SoulItemInfo;

                if (info != null)
                {
                    // For example, class 3 at level 35 qualifies for the four-stage upgrade, while
                    // class 3 at level 34 or class 2 at level 50 falls through to devour.
                    if (info.iSoulClass >= 3 && info.iLevel >= 35)
                    {
                        // When the pack holds fewer than ConsumSoulNum of the consume item, the
                        // button is disabled and FourStageTip is shown instead.
                        if (PackageDataManager.Instance.GetItemCountByItemId(info.ConsumSoulItem) >= info.ConsumSoulNum)
                        {
                            ub_Btn.isEnabled = true;
                            if (m_lblFourStageTip.gameObject.activeInHierarchy)
                            {
                                m_lblFourStageTip.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (m_lblFourStageTip.gameObject.activeInHierarchy == false)
                            {
                                m_lblFourStageTip.gameObject.SetActive(true);
                            }
                            ub_Btn.isEnabled = false;
                        }
                        lb_Btn.text = TextManager.GetUIString("UI210038");
                        eventBtn = UpgradeToFourStage;
                    }
                    else
                    {
                        lb_Btn.text = TextManager.GetUIString("UI600059");
                        eventBtn = OnDevour;

                        // A strUpItem of "0" or empty means the soul has nothing to devour into,
                        // so the button is disabled.
                        if (info.strUpItem.Equals("0") || string.IsNullOrEmpty(info.strUpItem))
                        {
                            ub_Btn.isEnabled = false;
                        }
                        else
                        {
                            ub_Btn.isEnabled = true;
                        }
                    }

                }
            }
            else if (style == STYLE.SOULPACK)
            {

                string sSoul = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(m_equipIndex); // 获取当前装备上的魂魄
                // An empty box always gives an enabled mount button, whatever soul is selected.
                if (string.IsNullOrEmpty(sSoul))
                {   
                    lb_Btn.text = TextManager.GetUIString("UI600069");
                    eventBtn = OnMountRequst;
                    ub_Btn.isEnabled = true;
                }
                else
                {
                    SoulItemInfo soulInfo = ItemManager.GetSoulItemInfo(m_soulId);
                    SoulItemInfo curInfo = ItemManager.GetSoulItemInfo(sSoul);
                    // Returning here leaves the label, handler and enabled state from the previous
                    // call unchanged.
                    if (curInfo == null || soulInfo == null)
                    {
                        return;
                    }

                    // For the same equipment type, the four-stage rule is checked first. It is the
                    // same as the SOULSLOT one but also requires ConsumSoulItem to be set, and the
                    // advance option comes second.
                    if (curInfo.strEquipType == soulInfo.strEquipType)
                    {
                        if (!string.IsNullOrEmpty(curInfo.ConsumSoulItem) && curInfo.iSoulClass >= 3 && curInfo.iLevel >= 35)
                        {
                            lb_Btn.text = TextManager.GetUIString("UI600083");
                            if (PackageDataManager.Instance.GetItemCountByItemId(curInfo.ConsumSoulItem) >= curInfo.ConsumSoulNum)
                            {
                                ub_Btn.isEnabled = true;
                            }
                            else
                            {
                                ub_Btn.isEnabled = false;
                            }
                            eventBtn = UpgradeToFourStage;
                        }
                        else if (soulInfo.iSoulClass > curInfo.iSoulClass)
                        {
                            lb_Btn.text = TextManager.GetUIString("UI600083");
                            eventBtn = OnAdvanced; // 升级回调
                            ub_Btn.isEnabled = true;
                        }

                    }
                    else
                    {
                        // For a different equipment type, the default is devour, but
                        // UpdateDevourBtnState can switch it to the four-stage upgrade.
                        lb_Btn.text = TextManager.GetUIString("UI600059");
                        eventBtn = OnDevour;
                        UpdateDevourBtnState();
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the pack item at click time, and sends nothing if that UID is no longer in the
        /// pack. The payload is 5, the equip index, then the pack index.
        /// </summary>
        private void OnAdvanced()
        {
            m_soulInfo = PackageDataManager.Instance.GetItemByUID(m_soulUid);
            if (m_soulInfo != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
                {
                    5,
                    m_equipIndex,
                    m_soulInfo.index
                });
            }
        }

        /// <summary>
        /// Sends 10 with the equip index only. The consume-item count is checked where the button
        /// state is set, not here.
        /// </summary>
        private void UpgradeToFourStage()
        {
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
                                                                     {
                                                                         10,
                                                                         m_equipIndex
                                                                     });
        }


		/// <summary>
		/// Expects exactly one argument, which is cast to string as the message. The prompt object
		/// is taken from the POOL_PROMPT_VALUE pool.
		/// </summary>
		private void OnCallSystemText(IView view, params object[] args)
		{
			if (args == null || args.Length != 1)
				return;

			PromptType cf = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
			cf.top = false;
			cf.content = (string)args[0];
			cf.style = PromptType.Style.OK;

			SystemText s = view as SystemText;
			if (s != null)
				s.AddText(cf);
		}

        /// <summary>
        /// Blocks with a message when the player's level is below iUpLevel. Then it redirects to
        /// the soul-fetch link when the pack has no valid soul. Otherwise it opens MainDevourPanel
        /// for m_equipIndex, destroying any open one first so the panel is rebuilt for the current
        /// index.
        /// </summary>
        private void OnDevour()
        {
            SoulItemInfo info = ItemManager.GetSoulItemInfo(m_soulId);
            if (info != null)
            {
                IGameSceneObj Player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
                // Holds 1 before the query fills it, so the level check always has a value to
                // compare.
                int iLevel = 1;
                Player.QueryPropInt("Level", ref iLevel);

                if (iLevel < info.iUpLevel)
                {
                    if (!GUIManager.HasView<SystemText>())
                        GUIManager.ShowView<SystemText>();
                    // The required level fills the first placeholder; iUpLevel 40 inserts "40".
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText, String.Format(TextManager.GetUIString("UI600080"), info.iUpLevel.ToString()));
                    return;
                }
            }

            if (soulPackController != null && !soulPackController.HasValidSoul)
            {
                OnFetchSoul();
                return;
            }

            if (!GUIManager.HasView<MainDevourPanel>())
            {
                GUIManager.ShowView<MainDevourPanel>(m_equipIndex);
            }
            else
            {
                GUIManager.DestroyView<MainDevourPanel>();
                GUIManager.ShowView<MainDevourPanel>(m_equipIndex);
            }
        }

        private void OnFetchSoul()
        {
            // Looks up a fixed link of type 1 and shows it next to the button label. A missing
            // link means the click has no effect.
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, "Soul2610001");
            if (link == null)
                return;

            LinkTipPanel.Show(link, lb_Btn.transform.position, "StrengthenPanel", true);
        }

        /// <summary>
        /// Refuses when the box already holds a soul. A pack soul that still exists goes through
        /// the gold check and then a confirmation prompt that calls ConfirmMount. If the pack item
        /// is gone, the player is sent to the soul-fetch link or shown a message.
        /// </summary>
        private void OnMountRequst()
        {
            string sSoul = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(m_equipIndex); // 要是当前这个装备上已经装备有魂魄，则提示魂兽灵魂已挂载

            if(!string.IsNullOrEmpty(sSoul))
            {
                if (!GUIManager.HasView<SystemText>())
                    GUIManager.ShowView<SystemText>();
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI600072")); // 魂魄兽魂已挂载
                return;
            }

            m_soulInfo = PackageDataManager.Instance.GetItemByUID(m_soulUid);

			if (m_soulInfo != null)
			{
				if (iSoulMountCost > 0)
				{
					if (Instance.Get<MoneyData>().MGold < iSoulMountCost)
					{
						// Shows the coin-fetch link and the shortage message together, then stops
						// before any prompt.
						OnFetchCoin();
						if (!GUIManager.HasView<SystemText>())
							GUIManager.ShowView<SystemText>();
						GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI110020"));
						return;
					}

					string str = TextManager.GetUIString("UI600078");
					// The fee fills the first placeholder; a fee of 500 inserts "500".
					str = String.Format(str, iSoulMountCost.ToString());

					PromptType cf = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
					cf.layer = 3;
					cf.title = string.Empty;
					cf.content = str;
					cf.style = PromptType.Style.CANCEL;
					cf.callback_ok = ConfirmMount;

					GUIManager.ShowView<SystemPrompt>(cf);
				}
			}
			else
			{
				if (soulPackController != null && !soulPackController.HasValidSoul)
				{
					OnFetchSoul();
					return;
				}

				if (!GUIManager.HasView<SystemText>())
					GUIManager.ShowView<SystemText>();
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI600062"));
			}
        }

        /// <summary>
        /// Gold is read again when the prompt is confirmed. A balance that dropped while the prompt
        /// was open gives the shortage message instead of a send. The payload is 1, then the pack
        /// index, then the equip index, which is the reverse order of OnAdvanced.
        /// </summary>
        private void ConfirmMount(PromptType data)
        {
            if (Instance.Get<MoneyData>().MGold >= iSoulMountCost)
            {
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, new object[]
                                                                     {
                                                                         1,
                                                                         m_soulInfo.index,
                                                                         m_equipIndex
                                                                     });
            }
            else
            {
                if (!GUIManager.HasView<SystemText>())
                    GUIManager.ShowView<SystemText>();
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI110020"));
            }
        }

        // 没有钱的时候
        private void OnFetchCoin()
        {
            // Works like OnFetchSoul, anchored at the button label, but looks up the link for
            // refineCopperID.
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, refineCopperID);
            if (link == null)
                return;

            LinkTipPanel.Show(link, lb_Btn.transform.position, "StrengthenPanel", true);
        }

        /// <summary>
        /// Checks the mounted soul, not the selected one. If that lookup fails, the devour label
        /// and handler set by the caller stay, and the enabled state is left unchanged.
        /// </summary>
        private void UpdateDevourBtnState()
        {
            string sSoul = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(m_equipIndex);

            SoulItemInfo info = UtilsProp.GetItemInfo(sSoul, 0) as SoulItemInfo;

            if (info != null)
            {
                // Same thresholds as the SOULSLOT branch; the label and handler become the
                // four-stage upgrade.
                if (info.iSoulClass >= 3 && info.iLevel >= 35)
                {
                    if (PackageDataManager.Instance.GetItemCountByItemId(info.ConsumSoulItem) >= info.ConsumSoulNum)
                    {
                        ub_Btn.isEnabled = true;
                    }
                    else
                    {
                        ub_Btn.isEnabled = false;
                    }
                    lb_Btn.text = TextManager.GetUIString("UI210038");
                    eventBtn = UpgradeToFourStage;
                }
                else
                {
                    lb_Btn.text = TextManager.GetUIString("UI600059");
                    eventBtn = OnDevour;

                    if (info.strUpItem.Equals("0") || string.IsNullOrEmpty(info.strUpItem))
                    {
                        ub_Btn.isEnabled = false;
                    }
                    else
                    {
                        ub_Btn.isEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Plays the click sound and returns true for the button even when eventBtn is still null.
        /// Any other sender returns false.
        /// </summary>
        public override bool OnClick(GameObject sender, object param)
        {
            if (sender == m_Btn.gameObject)
            {
                if(eventBtn!=null)
                {
                    eventBtn();
                }

                SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.ButtonClick1);
                return true;
            }

            return false;
        }

        public override void Dispose()
        {
            // This controller subscribes to no events, so base cleanup is all Dispose does.
            base.Dispose();
        }

        ~SoulBtnController()
        {
            m_Btn = null;
            ub_Btn = null;
            lb_Btn = null;
            m_InfoLabelObj = null;
            lb_InfoLabel = null;
        }

        private delegate void OnBtnClick();

        /// <summary>
        /// SOULSLOT checks only the mounted soul. SOULPACK compares the selected soul with the
        /// mounted one. NONE matches neither branch, so only the info label changes.
        /// </summary>
        public enum STYLE : int
        {
            NONE = 0,
            SOULSLOT = 1,
            SOULPACK = 2,
        }
    }
                
    private partial class SoulPackController : IStrenChildPanelController
    {
        private Transform m_leftArrow;
        private Transform m_rightArrow;
        
        private Transform m_selectFrame;// 选中框
        private UIGrid m_gridView;

        private List<object> soulsData;
        /// <summary>
        /// Read through HasValidSoul. After each refresh, it decides whether the first item is
        /// selected or onSelectEquipSoul fires.
        /// </summary>
        private bool hasValidSoul;
        private string curEquipType = string.Empty;

        public OnSelectSoulSlot onSelectSoulSlot;
        /// <summary>
        /// Fired when a refresh leaves no valid soul in the pack.
        /// </summary>
        public Action onSelectEquipSoul;
        public Action OnSoulPackChanged;

        private int m_equipIndex; // 当前装备对应的魂魄位置
        /// <summary>
        /// When false, the next selection plays no click sound and sets the flag back to true, so
        /// the mute lasts only one selection.
        /// </summary>
        private bool packClickSound = true;

        /// <summary>
        /// 对应装备了哪一个灵魂
        /// </summary>
        private bool isMounted = false;
        /// <summary>
        /// The pack and equipment subscriptions are made only when all four children were found.
        /// </summary>
        public SoulPackController(Transform t)
            : base(t)
        {
            if (t == null || !AssignTransform())
            {
                LogSystem.Log("SoulPackController init error");
                return;
            }

            OnStart();
        }

        /// <summary>
        /// Requires both arrows, the select frame and a Grid child that carries a UIGrid component.
        /// </summary>
        private bool AssignTransform()
        {
            m_leftArrow = m_MainTransform.FindChild("Arrows/leftArrow");
            if (m_leftArrow == null)
                return false;
            m_rightArrow = m_MainTransform.FindChild("Arrows/rightArrow");
            if (m_rightArrow == null)
                return false;
            m_selectFrame = m_MainTransform.FindChild("Container/SelectFrame");
            if (m_selectFrame == null)
                return false;

            Transform trans = m_MainTransform.FindChild("Container/Grid");
            m_gridView = (trans != null) ? trans.GetComponent<UIGrid>() : null;
            if (m_gridView == null)
                return false;

            return true;
        }

        public void SetEquipIndex(int index)
        {
            // m_equipIndex starts at 0, so a first call with 0 does not refresh anything.
            if (m_equipIndex == index)
                return;

            m_equipIndex = index;
            RefreshPackData();
        }

        private void OnStart()
        {
            // The row callback and the selection handler are bound before StartCustom, so the
            // first rows the grid lays out already have them.
            m_gridView.enabled = true;
            m_gridView.BindCustomCallBack(OnUpdateDataRow);
            m_gridView.SelectItem = OnSelectGridItem;
            m_gridView.StartCustom();

            PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack); // 背包里魂魄的数量请求刷新
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += OnSoulMountChanged;// 装备的魂魄改变
        }

        /// <summary>
        /// Only updataType is read. ADD, REMOVE and CHANAGE all trigger a refresh, and other types
        /// are ignored.
        /// </summary>
        public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index,
                                        string name)
        {
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.REMOVE:
                    {
                        OnSoulPackChange();
                        break;
                    }
                case UpdataType.CHANAGE:
                    {
                        OnSoulPackChange();
                        break;
                    }
            }
        }

        public void OnUpdateDataRow(UIGridItem item)
        {
            // Rows with no transform or data are skipped, so placeholder rows stay as they are.
            if (item == null || item.transform == null || item.oData == null)
            {
                return;
            }

            Transform trans = item.transform;
            PackItemInfo info = item.oData as PackItemInfo;

            ItemObjectShow.SingleItemShow(info, trans);
        }

        /// <summary>
        /// Reacts only to an active and selected item. An empty itemId hides the frame. Otherwise
        /// the frame moves onto that cell and the tips sound plays. The listener gets itemId and
        /// uniqueId in both cases.
        /// </summary>
        private void OnSelectGridItem(int iSelectIndex, bool active, bool select)
        {
            if (!active || !select)return;

            if (packClickSound)
            {
                SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.ButtonClick);
            }
            else
            {
                packClickSound = true;
            }

            PackItemInfo info = m_gridView.GetSelected() as PackItemInfo;

            if (string.IsNullOrEmpty(info.itemId))
            {
                m_selectFrame.gameObject.SetActive(false); // 灵魂背包命tou个选中框不显示
            }
            else
            {
                Transform trans = m_gridView.GetCustomTransItem(iSelectIndex);
                m_selectFrame.gameObject.SetActive(true);
                m_selectFrame.position = trans.position;
                SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
            }

            if(onSelectSoulSlot != null)
                onSelectSoulSlot(info.itemId, info.uniqueId);
        }

        /// <summary>
        /// After refreshing, it selects the first item when a valid soul exists, and otherwise
        /// fires onSelectEquipSoul.
        /// </summary>
        private void OnSoulPackChange()
        {
            RefreshPackData();
            if (hasValidSoul)
            {
                SelectFirstItem();
            }
            else
            {
                if (onSelectEquipSoul != null)
                    onSelectEquipSoul();
            }
        }

        /// <summary>
        /// The index is not compared, so a change on any equipment slot refreshes the pack view.
        /// </summary>
        private void OnSoulMountChanged(int index)
        {
            RefreshPackData();
            if (hasValidSoul)
            {
                SelectFirstItem();
            }
            else
            {
                if (onSelectEquipSoul != null)
                    onSelectEquipSoul();
            }
        }

        /// <summary>
        /// Read-only. SoulBtnController checks it to decide between the soul-fetch link and its
        /// normal action.
        /// </summary>
        public bool HasValidSoul
        {
            get { return hasValidSoul; }
        }
    }

}
