/*
 * Shows an equipment tooltip. The outer view receives an item and an open-type number, destroys
 * any tooltip roots left by the previous build, and hands the item to a nested TipPanelObject.
 * That builder clones template widgets from the view's prefab and lays out title, icon, property,
 * soul, gem and sale sections down a shared vertical cursor. Sections flagged for scrolling are
 * gathered into a clipped scroll panel, which is closed and capped in height when the next
 * non-scrolling section starts. After layout the builder sizes an outer frame, and the outer view
 * adds a close button and action buttons whose callbacks send equipment, sell, chat or
 * panel-opening requests before destroying the view.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;



/// <summary>    
/// 装备TIP通用界面
/// </summary> 

public class EquipmentTipsPanel : IView
{

    /// <summary>
    /// Values 1 to 5 match the int type passed to InitTipsPanel, which casts it without a range
    /// check. A number outside this range matches no case in any switch here, so no sections and no
    /// action buttons are built, though the builder still sizes an empty frame and the close button
    /// is still added.
    /// </summary>
    enum OPENTYPE
    {
        PACKPANEL         = 1,
        CHARACTERPANEL    = 2,
        FORDISPLAY        = 3,
        SELFDISPLAY       = 4,
        OTHERROLEDISPLAY  = 5,
    }

    /// <summary>
    /// Close button cloned by TipPanelObject.AddCloseBtn. It is null when the builder did not
    /// finish initializing; OnClick then compares every sender against null and falls through to
    /// the tab dictionary.
    /// </summary>
    private GameObject      m_closeBtn;
    /// <summary>
    /// Item shown by the latest InitTipsPanel call. Every action callback reads it, and OnDestroy
    /// leaves it set. The sell-confirmation callback depends on that, because it fires after
    /// OnClick has already destroyed the view.
    /// </summary>
    private PackItemInfo    m_equipData;

    /// <summary>
    /// The value -1 means no job has been chosen yet, so InitTipsPanel copies the current role's
    /// job. ThirdTipsPanelParam stores a caller-given job first, so that job survives the check.
    /// Once set, the value is kept for every later InitTipsPanel call on the same instance and is
    /// passed to the builder, which uses it to look up refine data.
    /// </summary>
    private int m_Job = -1;

    //关闭面板链表
    private static List<GameObject> panelObjectList = new List<GameObject>();

    /// <summary>
    /// Maps each action button to the method run when it is clicked. It is rebuilt on every
    /// InitTipsPanel and set to null by OnDestroy. A button whose clone came back null is never
    /// added, so the dictionary holds no null keys.
    /// </summary>
    private Dictionary<GameObject, System.Action> m_DicTabHandle = null;

    /// <summary>
    /// Hands the view name to the IView base, then sets the base display flags. Their effect is
    /// defined by IView and GUIManager, not here.
    /// </summary>
    public EquipmentTipsPanel()
        : base("EquipmentTipsPanel")
    {
        isPop = true;
        isSound = false;
        uiFlag = 3;
        isShowBlackBg = true;
        isBgReceiveEvent = true;
    }

    public override void OnStart()
    {
    }

    public override void OnShow()
    {
        base.OnShow();

        // The same TipsEject sound plays both when the tooltip appears and, in OnHide, when it
        // goes away.
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
    }

    public override void OnHide()
    {
        base.OnHide();

        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
    }

    /// <summary>
    /// A close-button click destroys the view directly. For any other sender the tab dictionary is
    /// consulted: the action runs first and the view is destroyed afterwards, so actions must not
    /// rely on the tooltip still being shown. Clicks from senders that are in neither place are
    /// ignored.
    /// </summary>
    public override void OnClick(GameObject sender, System.Object param)
    {
        if (sender == m_closeBtn)
        {
            GUIManager.DestroyView<EquipmentTipsPanel>();
        }
        else if (m_DicTabHandle.ContainsKey(sender))
        {
            m_DicTabHandle[sender]();

            GUIManager.DestroyView<EquipmentTipsPanel>();
        }
    }

    /// <summary>
    /// Records a tooltip root in the static panelObjectList, which all instances share.
    /// TipPanelObject.InitPanel calls this for every root it creates, including the comparison
    /// panel's root, so the next InitTipsPanel can destroy them all. The list is recreated if it
    /// was null.
    /// </summary>
    public static void AddPanelObjRecord(GameObject go)
    {
        if (panelObjectList == null)
        {
            panelObjectList = new List<GameObject>();
        }
        panelObjectList.Add(go);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //   方式1 opentype + info
    //
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////

    public void InitTipsPanel(PackItemInfo info, int type, params object[] param)
    {
        // Nothing is built without a current role, because the default job comes from it. In that
        // case the caller gets no new tooltip, and roots from the previous build are not destroyed
        // either, since that step comes later.
        if (ObjectManager.mRole == null)
        {
            return;
        }

        if (m_Job == -1)
        {
            m_Job = ObjectManager.mRole.job;
        }

        //调整tips初始位置
        Vector3 pos = m_UIPrefab.transform.localPosition;
        // Resets the prefab to x 0 and y 0 while keeping z. Offsets applied by an earlier call,
        // such as OffsetLeft, therefore do not accumulate across builds.
        pos.x = 0;
        pos.y = 0;
        m_UIPrefab.transform.localPosition = pos;

        // Deactivates and destroys the tooltip roots left by the previous build before creating
        // new ones. Deactivating first hides them at once, because Unity delays the actual
        // destruction until after the current update loop. The list is then cleared so the same
        // entries are not destroyed twice.
        if (panelObjectList != null && panelObjectList.Count > 0)
        {
            for (int i = 0; i < panelObjectList.Count; i++)
            {
                if (panelObjectList[i] != null)
                {
                    panelObjectList[i].SetActive(false);
                    GameObject.Destroy(panelObjectList[i]);
                }
            }

            panelObjectList.Clear();
        }

        m_equipData = info;
        // Cast without validation; see OPENTYPE for what happens to other numbers.
        OPENTYPE curOpenType = (OPENTYPE)type;

        // The builder lays out the whole tooltip under the prefab during InitTipPanelObject. The
        // close button and tab buttons must be added after that call, because their positions come
        // from the frame height the builder computes at the end of layout.
        TipPanelObject panelOb = new TipPanelObject();
        panelOb.InitTipPanelObject(m_UIPrefab.transform, m_Job, info, curOpenType, param);
        m_closeBtn = panelOb.AddCloseBtn();

        // A fresh dictionary per build drops handlers that belonged to buttons destroyed above.
        m_DicTabHandle = new Dictionary<GameObject, System.Action>();

        // Each case adds buttons from the top down. AddTabBtn stacks them 60 units apart, starting
        // below the frame top, so the call order is the visual order. The three display types get
        // only the close button.
        switch (curOpenType)
        {
            case OPENTYPE.PACKPANEL:

                // The argument is a UI text key that AddTabBtn resolves through TextManager for
                // the caption. A null result means the builder had not initialized, and no handler
                // is registered for it.
                GameObject tab_tabBtn = panelOb.AddTabBtn("UI80001");
                if (tab_tabBtn != null)
                {
                    m_DicTabHandle.Add(tab_tabBtn, DressEquipment);
                }

                tab_tabBtn = panelOb.AddTabBtn("UI80004");
                if (tab_tabBtn != null)
                {
                    m_DicTabHandle.Add(tab_tabBtn, DisplayInChat);
                }


                tab_tabBtn = panelOb.AddTabBtn("UI80003");
                if (tab_tabBtn != null)
                {
                    m_DicTabHandle.Add(tab_tabBtn, SellEquipment);
                }

                break;

            case OPENTYPE.CHARACTERPANEL:


                // The strengthen button appears only when the player's level reaches the
                // configured threshold; see IsStrenOpen for how it is read.
                if (IsStrenOpen())
                {
                    tab_tabBtn = panelOb.AddTabBtn("UI60000");
                    if (tab_tabBtn != null)
                    {
                        m_DicTabHandle.Add(tab_tabBtn, OpenStrenPanel);
                    }
                }

                //判断是否开启了装备铸造功能
                //判断装备是否属于铸造限制,武器和饰品
                if (info.quality == 4)
                {
                    // For quality 4 items the caller must pass the slot index as param[0]. Its
                    // text form is parsed with 0 as the fallback argument, and slot 11 gets
                    // neither the cast button nor the refine button.
                    int equipPosCast = UtilTools.IntParse(param[0].ToString(), 0);

                    if (equipPosCast != 11)
                    {
                        // The cast button also requires the ZhuangbeiZhuzao function to be
                        // unlocked, as reported by FunctionUnLockDataManager.
                        bool bIsZhuzaoOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZhuangbeiZhuzao);
                        if (bIsZhuzaoOpen)
                        {
                            tab_tabBtn = panelOb.AddTabBtn("UI17011");
                            if (tab_tabBtn != null)
                            {
                                m_DicTabHandle.Add(tab_tabBtn, OpenCastPanel);
                            }
                        }

                        bool bIsRefineOpen = FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Refine);
                        int boxLv = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(equipPosCast);
                        // Refine needs both the unlocked Refine function and a strengthen level of
                        // at least 10 on that slot, read from RoleEquipmentInfo. For example,
                        // level 9 hides the button and level 10 shows it.
                        if (bIsRefineOpen == true && boxLv >= 10)
                        {
                            tab_tabBtn = panelOb.AddTabBtn("UI170019");
                            if (tab_tabBtn != null)
                            {
                                m_DicTabHandle.Add(tab_tabBtn, OpenRefinePanel);
                            }
                        }
                    }
                }

                // Unequip and chat buttons come last in the character case. Their height therefore
                // depends on how many strengthen, cast or refine buttons were stacked above them.
                tab_tabBtn = panelOb.AddTabBtn("UI80002");
                if (tab_tabBtn != null)
                {
                    m_DicTabHandle.Add(tab_tabBtn, UndressEquipment);
                }

                tab_tabBtn = panelOb.AddTabBtn("UI80004");
                if (tab_tabBtn != null)
                {
                    m_DicTabHandle.Add(tab_tabBtn, DisplayInChat);
                }

                break;

            case OPENTYPE.FORDISPLAY:
 
                break;

            case OPENTYPE.SELFDISPLAY:

                break;

            case OPENTYPE.OTHERROLEDISPLAY:

                break;
        }

      
    }

    /// <summary>
    /// Stores a caller-given job before building, so the -1 check in InitTipsPanel keeps it instead
    /// of the current role's job. The job selects the refine data shown in the extra-property
    /// section.
    /// </summary>
    public void ThirdTipsPanelParam(int job, PackItemInfo info, int type, params object[] param)
    {
        m_Job = job;
        InitTipsPanel(info, type, param);
    }

    /// <summary>
    /// Moves the prefab 60 units left of where it is now. InitTipsPanel resets x and y to 0, so the
    /// shift lasts only until the next build.
    /// </summary>
    private void OffsetLeft()
    {
        Vector3 offsetPos = Vector3.zero;
        offsetPos.x = -60;
        offsetPos.y = 0;
        offsetPos.z = 0;

        m_UIPrefab.transform.localPosition = m_UIPrefab.transform.localPosition + offsetPos;
    }

    /// <summary>   
    /// 功能按钮     展示信息到聊天框
    /// </summary> 
    private void DisplayInChat()
    {
        // Opens the chat view when it is not already present. Then GUIManager is asked to pass the
        // chat view to OnDisplayInChat_CallView, which adds the item link.
        if (!GUIManager.HasView<ChatPanel>())
        {
            GUIManager.ShowView<ChatPanel>();
        }

        GUIManager.CallViewFunc<ChatPanel>(
            new GUIManager.OnCallView(OnDisplayInChat_CallView),
            new object[0]);

        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.OpenPanel);
    }

    /// <summary>
    /// Returns early when the view is null or is not a ChatPanel, so nothing is added in either
    /// case.
    /// </summary>
    private void OnDisplayInChat_CallView(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        var @this = view as ChatPanel;

        if (@this != null)
        {
            // A missing name becomes the empty string, so AddEquip still receives the unique id,
            // quality and item id that identify the item.
            string itemName = TextManager.GetNameString(m_equipData.itemId);

            if (itemName == null)
            {
                itemName = string.Empty;
            }

            @this.AddEquip(itemName, m_equipData.uniqueId, m_equipData.quality, m_equipData.itemId);
        }
    }

    ////////////////////////////////////////// 包裹页面功能   //////////////////////////////////////////

    private void SellEquipment()
    {
        // Quality 4 and above asks for confirmation through a system prompt first; lower qualities
        // send the sell request immediately.
        if (m_equipData.quality >= 4)
        {
            // The prompt's text key is derived from quality: 4 gives UI70010, 5 gives UI70011 and
            // 6 gives UI70012. The item name is the format's only argument.
            string sellFormat = TextManager.GetUIString("UI" + (70006 + m_equipData.quality));
            string strall = string.Format(sellFormat, TextManager.GetNameString(m_equipData.itemId));

            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI50022");
            data.content = strall;
            data.style = PromptType.Style.CANCEL;
            // okParam carries 1 to ConfirmSellGridEnemy, which casts it back and uses it as the
            // third command argument. The confirmed request therefore carries the same arguments
            // as the direct one below.
            data.callback_ok = ConfirmSellGridEnemy;
            data.okParam = 1;
            GUIManager.ShowView<SystemPrompt>(data);
        }
        else
        {
            // Sends the container command with the same arguments as the confirmed path, but plays
            // no sold sound.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER, 1, m_equipData.uniqueId, 1, m_equipData.viewid);
        }
    }

    private void ConfirmSellGridEnemy(PromptType data)
    {
        int viewid = (int)data.okParam;
        // Runs when the prompt's OK is pressed, after OnClick has already destroyed this view.
        // m_equipData is still available because OnDestroy does not clear it. okParam must hold a
        // boxed int, as set in SellEquipment, or the cast throws.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER, 1, m_equipData.uniqueId, viewid, m_equipData.viewid);

        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.Sold);
    }
    ////////////////////////////////////////// 角色面板页面功能   //////////////////////////////////////

    private void UndressEquipment()
    {
        // Stops with a warning when the item has no equipment config, because the slot index is
        // derived from its equip type.
        EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(m_equipData.itemId);
        if (itemInfo == null)
        {
            LogSystem.LogWarning("UndressEquipment item info error");
            return;
        }

        int pos = UtilsProp.GetEquipPosition(itemInfo.strEquipType);
        if (ObjectManager.mRole != null)
        {
            // The four trailing arguments mirror DressEquipment's, with the two pairs in the
            // opposite order: view 1 and the item's slot come first, then the item's own viewid
            // and 0. The undress sound plays only when ChaneEquipment returns true.
            if (ObjectManager.mRole.ChaneEquipment(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER, 5, 1, pos, m_equipData.viewid, 0))
            {
                SoundControl.PlayUIAudio(UIPlaySound.SoundMode.Undress);
            }
        }
    }

    ////////////////////////////////////////// 包裹面板页面功能   //////////////////////////////////////

    private void DressEquipment()
    {
        EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(m_equipData.itemId);
        if (itemInfo == null)
        {
            LogSystem.LogWarning("DressEquipment item info error");
            return;
        }

        int pos = UtilsProp.GetEquipPosition(itemInfo.strEquipType);

        if (ObjectManager.mRole != null)
        {
            // Looks the item up again by unique id, so the viewid and index come from the current
            // package data rather than from the snapshot stored when the tooltip opened. Nothing
            // is sent when the lookup returns null.
            var data = PackageDataManager.Instance.GetItemByUID(m_equipData.uniqueId);

            if (data != null)
            {
                if (ObjectManager.mRole.ChaneEquipment(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER, 5, data.viewid, data.index, 1, pos))
                {
                    SoundControl.PlayUIAudio(UIPlaySound.SoundMode.DRESS);
                }
            }
        }
    }

    ////////////////////////////////  强化，铸造，精炼功能   //////////////////////////////////////////

    private void OpenStrenPanel()
    {
        // The character view is destroyed before the config check. It therefore closes even when
        // the lookup below fails and StrengthenPanel is never shown.
        GUIManager.DestroyView<CharacterPanel>();

        EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(m_equipData.itemId);
        if (itemInfo == null)
        {
            LogSystem.LogWarning("EquipmentTipsPanel::OpenStrenPanel item info error");
            return;
        }

        int pos = UtilsProp.GetEquipPosition(itemInfo.strEquipType);

        // The slot index derived from the equip type tells StrengthenPanel which slot to select,
        // and tab picks the page. OpenCastPanel and OpenRefinePanel follow the same steps and
        // differ only in the tab.
        StrengthenPanel.PanelOpenParam objParam = new StrengthenPanel.PanelOpenParam();
        objParam.tab = StrengthenPanel.TABNAME.STRENGTHEN;
        objParam.index = pos;

        GUIManager.ShowView<StrengthenPanel>(objParam);
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.OpenPanel);
    }

    /// <summary>
    /// Same sequence as OpenStrenPanel with the CAST tab: the character view is destroyed first,
    /// then the slot index is resolved and StrengthenPanel is opened on it.
    /// </summary>
    private void OpenCastPanel()
    {
        GUIManager.DestroyView<CharacterPanel>();

        EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(m_equipData.itemId);
        if (itemInfo == null)
        {
            LogSystem.LogWarning("EquipmentTipsPanel::OpenCastPanel item info error");
            return;
        }

        int pos = UtilsProp.GetEquipPosition(itemInfo.strEquipType);
        StrengthenPanel.PanelOpenParam objParam = new StrengthenPanel.PanelOpenParam();
        objParam.tab = StrengthenPanel.TABNAME.CAST;
        objParam.index = pos;

        GUIManager.ShowView<StrengthenPanel>(objParam);
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.OpenPanel);
    }

    /// <summary>
    /// Same sequence as OpenStrenPanel with the REFINE tab.
    /// </summary>
    private void OpenRefinePanel()
    {
        GUIManager.DestroyView<CharacterPanel>();

        EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(m_equipData.itemId);
        if (itemInfo == null)
        {
            LogSystem.LogWarning("EquipmentTipsPanel:: OpenRefinePanel item info error");
            return;
        }

        int pos = UtilsProp.GetEquipPosition(itemInfo.strEquipType);
        StrengthenPanel.PanelOpenParam objParam = new StrengthenPanel.PanelOpenParam();
        objParam.tab = StrengthenPanel.TABNAME.REFINE;
        objParam.index = pos;

        GUIManager.ShowView<StrengthenPanel>(objParam);
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.OpenPanel);
    }

    private bool IsStrenOpen()
    {
        // The threshold comes from the StrengBtn config entry, parsed with 0 as the fallback. For
        // example, a threshold of 30 hides the strengthen button for a level-29 player and shows
        // it at level 30. A missing or unparsable entry yields 0, so any level of 0 or more
        // passes.
        int strenopenlimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("StrengBtn"), 0);
        int curLv = 0;
        IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        player.QueryPropInt("Level", ref curLv);

        return curLv >= strenopenlimit ? true : false;
    }

    public override void OnDestroy()
    {
        // Only references are dropped here; the buttons themselves are children of the prefab.
        m_closeBtn = null;

        m_DicTabHandle = null;

        // Clears the shared record without destroying its objects, so the next InitTipsPanel has
        // nothing left to destroy. The recorded roots are children of this view's prefab.
        if (panelObjectList != null)
        {
            panelObjectList.Clear();
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Builds one tooltip under a given parent. ComponentInit finds the template widgets, InitPanel
    /// creates a root and a Content child, the open type's Create*Style method calls the Insert*
    /// sections in a fixed order, and FixUIFrame centres the content and sizes the frame. Sections
    /// place widgets relative to a cursor that starts at 0 and grows more negative; scroll-flagged
    /// sections use a second cursor inside a clip panel. The public Add* and SetLocalPosition*
    /// methods act only once init has been set.
    /// </summary>
    private class TipPanelObject
    {
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////
        //   颜色常量
        //
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////
        private const string COLOR_BRIYELLOW = "FFFD4D";
        /// <summary>
        /// Hex colours inserted into NGUI [RRGGBB]...[-] markup, either by CreateColorLabel or by
        /// the inline string building in the sections.
        /// </summary>
        private const string COLOR_YELLOW    = "FFC826";
        private const string COLOR_WHITE     = "FFFFFF";
        private const string COLOR_RICE      = "E8D9BC";                   //米白
        private const string COLOR_SP        = "FF8000";                   //橙色词条
        private const string COLOR_GREEN     = "00FF00";
        private const string COLOR_RED       = "FF0000";
        private const string COLOR_GRAY      = "707070";
        private const string COLOR_TITLE     = "FFE599";

        /// <summary>
        /// Layout sizes in UI units: content pad and clip width 369, outer frame width 396, scroll
        /// viewport height capped at 345, and a 5-unit gap between the viewport bottom and the drag
        /// arrow.
        /// </summary>
        private const int contentPadWidth = 369;
        private const int outFrameWidth   = 396;
        private const int scrollMaxHeight = 345;
        private const int reserveWidth    = 5;

        /// <summary>
        /// Parent passed to InitTipPanelObject. ComponentInit looks up every template under
        /// Components/ beneath it, and the comparison panel is built under the same parent.
        /// </summary>
        private Transform m_transMain;

        /// <summary>
        /// Root object created by InitPanel. It is registered in the outer view's static list, so
        /// the next build destroys it.
        /// </summary>
        private GameObject panelGameobject;         // 格子面板GO

        private UINumLabel              m_ArtLabelObj;
        private UILabel                 m_LabelObj;
        private UISprite                m_SpriteObj;
        private UISprite                xingSpr1;
        private UISprite                xingSpr2;
        private UISprite                xingSpr3;
        private UISprite                xingSpr4;
        private UISprite                xingSpr5;
        private UISprite                m_SpriteArtObj;
        private GameObject              m_ItemslotObj;
        private GameObject              m_LineObj;
        private GameObject              m_FunctionbtnObj;
        private UISprite                m_SpriteOuterFrame;
        private UISprite                m_PicBack;
        private UISprite                m_SpriteContentPad;
        private Transform               m_CloseBtn;
        private GameObject              m_ContentTitleFieldObj_2;
        private UIPanel                 m_UIPanelObj;
        private Transform               dragItem;
        private GameObject              dragItemObj;

        /// <summary>
        /// Star sprites found under the icon slot's Star node. The list is cleared and refilled on
        /// every call, so ShowStars only ever sees the current slot's stars.
        /// </summary>
        List<UISprite> starList = new List<UISprite>();

        /// <summary>
        /// Item being shown. InitPanel stores it, and every Insert* section reads it.
        /// </summary>
        private PackItemInfo    m_info;
        /// <summary>
        /// Extra arguments from the caller. The by-param sections read index 0 as the strengthen
        /// level (int), index 1 as the soul id (string) and index 4 as the gem ids
        /// (List&lt;string&gt;); the sale section reads indexes 2 and 3 as cloud and order (int).
        /// </summary>
        private object[]        m_paramData;
        /// <summary>
        /// Equipment config for m_info, looked up in InitPanel. Sections read its equip type, job
        /// limit, level limit and sell price.
        /// </summary>
        private EquipItemInfo   eiInfo;

        /// <summary>
        /// Root transform. Its position, the close button, the tab buttons and the outer frame all
        /// live in its space.
        /// </summary>
        private Transform m_transSelfPanel = null;
        /// <summary>
        /// Content child that receives every widget made by the Create* helpers. FixUIFrame shifts
        /// it so the laid-out content is centred on the root.
        /// </summary>
        private Transform m_transCurContent = null;
        private UISprite sp_outFrame;

        /// <summary>
        /// Open scroll panel while a run of scroll-flagged sections is being laid out, and null
        /// otherwise. ScrollDisconnect resets it, so the next run creates a new panel.
        /// </summary>
        private UIPanel m_scrollPanel = null;
        /// <summary>
        /// Collider on the drag item cloned together with the current scroll panel. ScrollSwallow
        /// resizes and moves it to match the content span.
        /// </summary>
        private BoxCollider m_dragBox = null;

        /// <summary>
        /// Arrow controller for the last scroll panel whose content was taller than the viewport.
        /// </summary>
        private ScrollDragArrowInfo arrowInfo;

        /// <summary>
        /// Set to true at the end of InitPanel. It gates the public Add* and position methods as
        /// well as EquipmentComparison.
        /// </summary>
        private bool init = false;

        /// <summary>
        /// Main cursor: the y of the next free row outside scroll panels. It is 0 at the start and
        /// grows more negative as sections are added; for example, a 62-unit title followed by a
        /// 93-unit icon block leaves it at -155.
        /// </summary>
        private int Height
        {
            get
            {
                return currentHeight;
            }
        } 
        
        /// <summary>
        /// Y of the next tab button. FixUIFrame sets it from the frame height, and each AddTabBtn
        /// lowers it by 60.
        /// </summary>
        private int curTabBtnHeight = 0;
        /// <summary>
        /// Backing value for Height. It changes only through IncreaseHeight and the jumps made in
        /// ScrollDisconnect.
        /// </summary>
        private int currentHeight = 0;

        /// <summary>   
        /// 滚动板高度
        /// </summary> 
        private int ScrollHeight
        {
            get
            {
                return currentScrollHeight;
            }
        }        
        /// <summary>
        /// Second cursor used inside an open scroll panel. ScrollPanelInstance starts it at the
        /// main cursor; scroll-flagged sections then move it down while the main cursor stays at
        /// the top of the panel.
        /// </summary>
        private int currentScrollHeight = 0;

        /// <summary>
        /// Returns the cursor a section should use: the scroll cursor when laying out into the
        /// scroll panel, and the main cursor otherwise.
        /// </summary>
        private int RealHeight(bool isScroll = false)
        {
            if (isScroll)
            {
                return currentScrollHeight;
            }
            return currentHeight;
        }

        /// <summary>
        /// Moves the chosen cursor down by value, subtracting because y decreases downward; a
        /// negative value moves it up instead. For example, a cursor at -155 with value 62 ends at
        /// -217.
        /// </summary>
        private void IncreaseHeight(int value, bool isScroll = false)
        {
            if (!isScroll)
            {
                currentHeight -= value;
            }
            else
            {
                currentScrollHeight -= value;
            }
        }


        /// <summary>
        /// Widgets created by the current scroll-flagged section that have not yet been moved into
        /// the scroll panel. ScrollSwallow moves them and empties the list.
        /// </summary>
        List<GameObject> m_listNewObjs;

        /// <summary>
        /// Job used for the refine data lookup, taken from InitTipPanelObject's argument.
        /// </summary>
        private int m_Job = 0;

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// 
        ///  方式2 面板组件传输  用于所有的tips面板
        /// 
        /// </summary> 
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public void InitTipPanelObject(Transform mainPanel, int job, PackItemInfo info, OPENTYPE openType, params object[] param)
        {
            // The job is stored before the argument check, so it is set even when building stops
            // right below.
            m_Job = job;

            if (mainPanel == null || info == null)
            {
                LogSystem.LogWarning("EquipmentTipsPanel::InitTipPanelObject pls check params");
                return;
            }

            m_transMain = mainPanel;

            // The templates must be found before any section can clone them.
            if (!ComponentInit())
            {
                init = false;

                LogSystem.LogWarning("error:pls check init of components");
                return;
            }

            // Stored before InitPanel, because the by-param sections and the sale section read it
            // during layout.
            m_paramData = param;

            // panel init
            InitPanel(info, openType);

            //人物面板展示对比tips 
            EquipmentComparison(info, openType);
        }

        /// <summary>
        /// Finds the template widgets under Components/. The art label, label, sprite, star, art
        /// sprite, slot, line, button and title templates are looked up behind null guards.
        /// OuterFrame, the slot's backPic, ContentPad, ClipPanel and DragItem are used without a
        /// guard, so the prefab must contain them. Each Create* helper activates its own clone.
        /// </summary>
        private bool ComponentInit()
        {
            Transform trans = null;

            trans = m_transMain.FindChild("Components/ArtLabelObj");
            if (trans != null)
            {
                m_ArtLabelObj = trans.GetComponent<UINumLabel>();
            }

            trans = m_transMain.FindChild("Components/LabelObj");
            if (trans != null)
            {
                m_LabelObj = trans.GetComponent<UILabel>();
            }

            trans = m_transMain.FindChild("Components/SpriteObj");
            if (trans != null)
            {
                m_SpriteObj = trans.GetComponent<UISprite>();
            }

            //新星星
            trans = m_transMain.FindChild("Components/xing1");
            if (trans != null)
            {
                xingSpr1 = trans.GetComponent<UISprite>();
            }


            trans = m_transMain.FindChild("Components/xing2");
            if (trans != null)
            {
                xingSpr2 = trans.GetComponent<UISprite>();
            }


            trans = m_transMain.FindChild("Components/xing3");
            if (trans != null)
            {
                xingSpr3 = trans.GetComponent<UISprite>();
            }


            trans = m_transMain.FindChild("Components/xing4");
            if (trans != null)
            {
                xingSpr4 = trans.GetComponent<UISprite>();
            }


            trans = m_transMain.FindChild("Components/xing5");
            if (trans != null)
            {
                xingSpr5 = trans.GetComponent<UISprite>();
            }



            trans = m_transMain.FindChild("Components/SpriteArtObj");
            if (trans != null)
            {
                m_SpriteArtObj = trans.GetComponent<UISprite>();
            }

            trans = m_transMain.FindChild("Components/ItemslotObj");
            if (trans != null)
            {
                m_ItemslotObj = trans.gameObject;
            }

            trans = m_transMain.FindChild("Components/LineObj");
            if (trans != null)
            {
                m_LineObj = trans.gameObject;
            }

            trans = m_transMain.FindChild("Components/FunctionbtnObj");
            if (trans != null)
            {
                m_FunctionbtnObj = trans.gameObject;
            }

            trans = m_transMain.FindChild("Components/OuterFrame");
            m_SpriteOuterFrame = trans.GetComponent<UISprite>();

            trans = m_transMain.FindChild("Components/ItemslotObj/itemFrame/backPic");
            m_PicBack = trans.GetComponent<UISprite>();
            // Hides the grey backing of the slot template. Gem and soul placeholders switch it on
            // before cloning, and every clone made afterwards keeps it on until the next init
            // hides it here again.
            m_PicBack.gameObject.SetActive(false);

            trans = m_transMain.FindChild("Components/ContentPad");
            m_SpriteContentPad = trans.GetComponent<UISprite>();

            m_CloseBtn = m_transMain.FindChild("Components/CloseBtn");

            trans = m_transMain.FindChild("Components/ContentTitleField_2");
            if (trans != null)
            {
                m_ContentTitleFieldObj_2 = trans.gameObject;
            }

            //scrollview拖动 
            trans = m_transMain.FindChild("Components/ClipPanel");
            // Clip panel template cloned by ScrollPanelInstance. DragItem is cloned alongside it
            // to take drag input for the scroll view.
            m_UIPanelObj = trans.GetComponent<UIPanel>();

            trans = m_transMain.FindChild("Components/DragItem");
            dragItem = trans;

            return true;
        }


        /// <summary>
        /// Creates the root and Content objects, places the root by open type, looks up the
        /// equipment config, runs the open type's sections, sizes the frame and finally sets init.
        /// When the item has no equipment config, it returns after creating an empty root with init
        /// still false, so no buttons or comparison follow.
        /// </summary>
        public void InitPanel(PackItemInfo info, OPENTYPE openType)
        {
            GameObject goInst = new GameObject("TipPanelObj");
            panelGameobject = goInst;

            // Registered before any content exists, so even a root abandoned by the early returns
            // below is destroyed on the next build.
            EquipmentTipsPanel.AddPanelObjRecord(panelGameobject);

            goInst.layer = UnityEngine.LayerMask.NameToLayer("UI");

            m_transSelfPanel = goInst.transform;
            m_transSelfPanel.parent = m_transMain;

            // Starting x by open type: bag -240, character 200, display -190, self display -180,
            // other role 200. For bag tooltips, EquipmentComparison may shift the root later
            // through AddOffset.
            switch (openType)
            {
                case OPENTYPE.PACKPANEL:

                    Vector3 pos1 = Vector3.zero;
                    pos1.x = -240;
                    pos1.y = 0;
                    pos1.z = 0;
                    m_transSelfPanel.localPosition = pos1;

                    break;
                case OPENTYPE.CHARACTERPANEL:

                    Vector3 pos2 = Vector3.zero;
                    pos2.x = 200;
                    pos2.y = 0;
                    pos2.z = 0;
                    m_transSelfPanel.localPosition = pos2;

                    break;
                case OPENTYPE.FORDISPLAY:

                    Vector3 pos3 = Vector3.zero;
                    pos3.x = -190;
                    pos3.y = 0;
                    pos3.z = 0;
                    m_transSelfPanel.localPosition = pos3;

                    break;
                case OPENTYPE.SELFDISPLAY:

                    Vector3 pos4 = Vector3.zero;
                    pos4.x = -180;
                    pos4.y = 0;
                    pos4.z = 0;
                    m_transSelfPanel.localPosition = pos4;

                    break;
                case OPENTYPE.OTHERROLEDISPLAY:

                    Vector3 pos5 = Vector3.zero;
                    pos5.x = 200;
                    pos5.y = 0;
                    pos5.z = 0;
                    m_transSelfPanel.localPosition = pos5;

                    break;
            }

            // Scale and rotation are reset after parenting because assigning Transform.parent
            // keeps world-space values.
            m_transSelfPanel.localScale = Vector3.one;
            m_transSelfPanel.rotation = Quaternion.identity;

            // Every section widget is parented to this Content object, so FixUIFrame can move all
            // of the laid-out content with a single position change.
            goInst = new GameObject("Content");
            goInst.layer = UnityEngine.LayerMask.NameToLayer("UI");
            m_transCurContent = goInst.transform;
            m_transCurContent.parent = m_transSelfPanel;
            m_transCurContent.localPosition = Vector3.zero;
            m_transCurContent.localScale = Vector3.one;
            m_transCurContent.rotation = Quaternion.identity;

            // No scroll panel is open when a layout starts.
            m_scrollPanel = null;
            m_info = info;

            if (m_info == null)
            {
                LogSystem.LogWarning("Equipmenttipspanel::InitPanel m_info is null");
                return;
            }

            eiInfo = ItemManager.GetEquipItemInfo(m_info.itemId);
            if (eiInfo == null)
            {
                LogSystem.LogWarning("Equipmenttipspanel::InitPanel eiInfo is null");
                return;
            }

            //////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // 面板样式
            //
            // 背包页面-仅展示,  角色面板 - 可脱可穿, 展示面板 - 仅展示
            //
            //////////////////////////////////////////////////////////////////////////////////////////////////////////////

            switch (openType)
            {
                case OPENTYPE.PACKPANEL:
                    CreatePackPanelStyle(info);
                    break;
                case OPENTYPE.CHARACTERPANEL:
                    CreateCharacterPanelStyle(info);
                    break;
                case OPENTYPE.FORDISPLAY:
                    CreateDisplayStyle(info);
                    break;
                case OPENTYPE.SELFDISPLAY:
                    CreateSelfDisplayStyle(info);
                    break;
                case OPENTYPE.OTHERROLEDISPLAY:
                    CreateOtherRoleDisplayStyle(info);
                    break;
            }

            // Runs after all sections, when Height holds the total content height.
            FixUIFrame();

            // Set last, so each early return above leaves init false.
            init = true;
        }

        /// <summary>
        /// Clones the label template into Content and wraps the text in NGUI colour markup; for
        /// example, COLOR_RED with "Lv" gives "[FF0000]Lv[-]". With isFit, the label keeps a fixed
        /// labWidth by labHeight box and shrinks its text to fit, with no line limit. Otherwise
        /// MakePixelPerfect runs before the text is set, so callers that need a text-sized label
        /// call it again.
        /// </summary>
        private UILabel CreateColorLabel(int posX, int posY, int labelSize, string colorStyle, string content, string labelName = "LabelObj", UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft, bool isFit = false, int labWidth = 0, int labHeight = 0)
        {
            UILabel labelObj = UnityEngine.Object.Instantiate(m_LabelObj) as UILabel;
            labelObj.ChangeFont();

            if (!isFit)
            {
                labelObj.MakePixelPerfect();
            }
            else
            {
                labelObj.overflowMethod = UILabel.Overflow.ShrinkContent;
                labelObj.alignment = NGUIText.Alignment.Automatic;

                labelObj.width = labWidth;
                labelObj.height = labHeight;
                labelObj.maxLineCount = 0;
            }

            labelObj.pivot = pivot;

            labelObj.transform.parent = m_transCurContent;
            labelObj.transform.localScale = Vector3.one;

            Vector2 lbPos = Vector2.zero;
            lbPos.x = posX;
            lbPos.y = posY;

            labelObj.transform.localPosition = lbPos;
            labelObj.fontSize = labelSize;

            labelObj.text = "[" + colorStyle + "]" + content + "[-]";
            labelObj.name = labelName;

            labelObj.gameObject.SetActive(true);

            return labelObj;
        }

        /// <summary>
        /// Same as CreateColorLabel but without colour wrapping or fit mode. MakePixelPerfect runs
        /// after the text is assigned, so the label's size follows its text.
        /// </summary>
        private UILabel CreateLabel(int posX, int posY, int labelSize, string content, string labelName = "LabelObj", UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft)
        {
            UILabel labelObj = UnityEngine.Object.Instantiate(m_LabelObj) as UILabel;
            labelObj.ChangeFont();

            labelObj.pivot = pivot;

            labelObj.transform.parent = m_transCurContent;
            labelObj.transform.localScale = Vector3.one;

            Vector2 lbPos = Vector2.zero;
            lbPos.x = posX;
            lbPos.y = posY;

            labelObj.transform.localPosition = lbPos;
            labelObj.fontSize = labelSize;

            labelObj.text = content;
            labelObj.name = labelName;

            labelObj.gameObject.SetActive(true);

            labelObj.MakePixelPerfect();

            return labelObj;
        }

        /// <summary>
        /// style selects the UINumLabel glyph set used for the digits.
        /// </summary>
        private UINumLabel CreateArtLabel(int posX, int posY, int labelSize, string content, string style = "",string labelName = "ArtLabelObj", UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft)
        {
            UINumLabel labelObj = UnityEngine.Object.Instantiate(m_ArtLabelObj) as UINumLabel;
            labelObj.ChangeFont();

            labelObj.pivot = pivot;

            labelObj.transform.parent = m_transCurContent;
            labelObj.transform.localScale = Vector3.one;

            Vector2 lbPos = Vector2.zero;
            lbPos.x = posX;
            lbPos.y = posY;

            labelObj.transform.localPosition = lbPos;
            labelObj.fontSize = labelSize;

            labelObj.WriteConstomNumText(content, style, string.Empty);
            labelObj.name = labelName;

            labelObj.gameObject.SetActive(true);

            labelObj.MakePixelPerfect();

            return labelObj;
        }

        /// <summary>
        /// Clones the slot template, fills it through SingleItemShow, then applies the scale. The
        /// by-param gem and soul sections use it with scale 0.5.
        /// </summary>
        private GameObject CreateItemSlot(int posX, int posY, float scale, Item itemInfo, string slotName = "SlotObj")
        {
            GameObject goInst = UnityEngine.Object.Instantiate(m_ItemslotObj) as GameObject;
            goInst.transform.parent = m_transCurContent;
            ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);
            goInst.transform.localScale = Vector3.one * scale;

            Vector2 slotPos = Vector2.zero;
            slotPos.x = posX;
            slotPos.y = posY;

            goInst.transform.localPosition = slotPos;
            goInst.name = slotName;

            goInst.SetActive(true);

            return goInst;
        }

        /// <summary>
        /// Clones the separator template at a Content position. Unlike InsertLine, it keeps the
        /// clone's default name.
        /// </summary>
        private GameObject CreateLine(int posX, int posY, string lineName = "Line")
        {
            GameObject goInst = UnityEngine.Object.Instantiate(m_LineObj) as GameObject;
            goInst.transform.parent = m_transCurContent;
            goInst.transform.localScale = Vector3.one;

            Vector2 linePos = Vector2.zero;
            linePos.x = posX;
            linePos.y = posY;

            goInst.transform.localPosition = linePos;

            goInst.SetActive(true);

            return goInst;
        }

        /// <summary>
        /// Generic clone-and-place helper for any template. x is a float so InsertLine can pass
        /// -1.28.
        /// </summary>
        private GameObject CreateOneObject(float posX, int posY, GameObject prefab, string objName = "Object")
        {
            GameObject goInst = UnityEngine.Object.Instantiate(prefab) as GameObject;
            goInst.transform.parent = m_transCurContent;
            goInst.transform.localScale = Vector3.one;

            Vector2 linePos = Vector2.zero;
            linePos.x = posX;
            linePos.y = posY;

            goInst.transform.localPosition = linePos;
            goInst.name = objName;

            goInst.SetActive(true);

            return goInst;
        }

        /// <summary>
        /// Clones a given sprite, with a Top pivot by default. ScrollDisconnect uses it for the
        /// content pad, so the pad hangs down from the y it is given.
        /// </summary>
        private UISprite CreateBackSprite(int posX, int posY, UISprite spObj, string objName = "Object", UIWidget.Pivot pivot = UIWidget.Pivot.Top)
        {
            UISprite goInst = UnityEngine.Object.Instantiate(spObj) as UISprite;
            goInst.transform.parent = m_transCurContent;
            goInst.transform.localScale = Vector3.one;

            goInst.name = objName;

            goInst.gameObject.SetActive(true);

            goInst.pivot = pivot;

            Vector2 linePos = Vector2.zero;
            linePos.x = posX;
            linePos.y = posY;

            goInst.transform.localPosition = linePos;

            return goInst;
        }

        /// <summary>
        /// Clones the plain sprite template. MakePixelPerfect sizes it to the sprite before the
        /// scale is applied, so scale multiplies the sprite's native size.
        /// </summary>
        private UISprite CreateSprite(int posX, int posY, string spriteName, float scale = 1.0f)
        {
            UISprite spObj = UnityEngine.Object.Instantiate(m_SpriteObj) as UISprite;
            spObj.transform.parent = m_transCurContent;

            spObj.spriteName = spriteName;
            spObj.MakePixelPerfect();

            spObj.transform.localScale = Vector3.one * scale;

            Vector2 spPos = Vector2.zero;
            spPos.x = posX;
            spPos.y = posY;

            spObj.transform.localPosition = spPos;

            spObj.gameObject.SetActive(true);

            return spObj;
        }

        /// <summary>
        /// Same as CreateSprite but clones the star template passed in, so each of the five star
        /// positions keeps its own template's settings.
        /// </summary>
        private UISprite GreateStarSprite(int posX, int posY, UISprite star, string spName, float scale = 1.0f)
        {
            UISprite spObj = UnityEngine.Object.Instantiate(star) as UISprite;
            spObj.transform.parent = m_transCurContent;

            spObj.spriteName = spName;
            spObj.MakePixelPerfect();

            spObj.transform.localScale = Vector3.one * scale;

            Vector2 spPos = Vector2.zero;
            spPos.x = posX;
            spPos.y = posY;

            spObj.transform.localPosition = spPos;

            spObj.gameObject.SetActive(true);

            return spObj;
        }

        /// <summary>
        /// Same as CreateSprite, using the art sprite template.
        /// </summary>
        private UISprite CreateArtSprite(int posX, int posY, string spriteName, float scale = 1.0f)
        {
            UISprite spObj = UnityEngine.Object.Instantiate(m_SpriteArtObj) as UISprite;
            spObj.transform.parent = m_transCurContent;

            spObj.spriteName = spriteName;
            spObj.MakePixelPerfect();

            spObj.transform.localScale = Vector3.one * scale;

            Vector2 spPos = Vector2.zero;
            spPos.x = posX;
            spPos.y = posY;

            spObj.transform.localPosition = spPos;

            spObj.gameObject.SetActive(true);

            return spObj;
        }

        /// <summary>
        /// Returns the open scroll panel, creating it on first use in a run. Creation clones the
        /// clip panel and the drag item, places both at the main cursor and sets the scroll cursor
        /// to that same y. Later calls in the run return the same panel until ScrollDisconnect
        /// clears it.
        /// </summary>
        private UIPanel ScrollPanelInstance
        {
            get
            {
                if (m_scrollPanel != null)
                {
                    return m_scrollPanel;
                }

                m_scrollPanel = UnityEngine.Object.Instantiate(m_UIPanelObj) as UIPanel;
                m_scrollPanel.transform.parent = m_transCurContent;
                m_scrollPanel.transform.localScale = Vector3.one;

                Vector2 spPos = Vector2.zero;
                spPos.x = 0;
                spPos.y = Height;

                m_scrollPanel.transform.localPosition = spPos;

                // The scroll cursor starts where the main cursor is, so the scroll-flagged
                // sections continue at the same height.
                currentScrollHeight = Height;

                m_scrollPanel.name = "ScrollPanel";

                m_scrollPanel.gameObject.SetActive(true);

                // The drag item is placed as a sibling of the panel under Content, at the top of
                // the run. ScrollSwallow later sets its size and position from the span.
                dragItemObj = UnityEngine.Object.Instantiate(dragItem.gameObject) as GameObject;
                if (dragItemObj != null)
                {
                    dragItemObj.transform.parent = m_transCurContent;
                    dragItemObj.transform.localScale = Vector3.one;

                    Vector2 lbPos = Vector2.zero;
                    lbPos.x = 0;
                    lbPos.y = Height;
                    dragItemObj.transform.localPosition = lbPos;

                    dragItemObj.name = "DragItem";

                    dragItemObj.gameObject.SetActive(true);

                    m_dragBox = dragItemObj.GetComponent<BoxCollider>();
                }
 
                return m_scrollPanel;
            }
        }

        /// <summary>
        /// Creates the pending list on first use and appends to it. Scroll-flagged sections call it
        /// for every widget they create.
        /// </summary>
        private void AddToList(GameObject go)
        {
            if (m_listNewObjs == null)
            {
                m_listNewObjs = new List<GameObject>();
            }
            m_listNewObjs.Add(go);
        }

        /// <summary>
        /// Closes the current scroll run when a non-scroll section starts. The span is the distance
        /// between the main cursor, which is the panel top, and the scroll cursor, which is the
        /// content bottom; a background pad of that height is swallowed into the panel. Spans over
        /// 345 leave a 345-high viewport with a drag arrow, while shorter spans take their full
        /// height with scrolling switched off. Without an open panel, only the pending list is
        /// cleared.
        /// </summary>
        private void ScrollDisconnect()
        {
            // Widgets a section left in the list without swallowing them are dropped from it; they
            // stay under Content.
            if (m_listNewObjs != null)
            {
                m_listNewObjs.Clear();
            }
            // 插入兼容contentPad
            if (m_scrollPanel != null)
            {
                UISprite contentPad = CreateBackSprite(0, Height, m_SpriteContentPad, "SpriteContentPad");
                if (contentPad != null)
                {
                    // The pad height is the span; for example, a main cursor at -155 and a scroll
                    // cursor at -655 give a 500-high pad.
                    contentPad.SetDimensions(contentPadWidth, currentHeight - currentScrollHeight);
                    AddToList(contentPad.gameObject);
                }

                // Moves the pad into the panel and updates the clip region and drag box for the
                // final span.
                ScrollSwallow();
                if (m_listNewObjs != null)
                {
                    m_listNewObjs.Clear();
                }

                // For example, a 500-unit span exceeds 345, so the main cursor drops from -155 to
                // -500 and the rest of the content scrolls. A 300-unit span instead makes the main
                // cursor jump to the scroll cursor, -455.
                if (currentHeight - currentScrollHeight > scrollMaxHeight)
                {
                    //  新建panel clipping offset
                    currentHeight -= scrollMaxHeight;

                    // Links the drag item to this panel's scroll view, so drags on its collider
                    // move the content.
                    UIScrollView myScrollView = m_scrollPanel.GetComponent<UIScrollView>();

                    UIDragScrollView scrollView = dragItemObj.GetComponent<UIDragScrollView>();

                    if (scrollView != null && myScrollView != null)
                    {
                        scrollView.scrollView = myScrollView;
                    }

                    //拖动标志
                    UISprite arrowTip = CreateSprite(0, RealHeight() - reserveWidth, "tipsjiantou", 1.0f);
                    // The arrow sits 5 units below the viewport bottom on the updated main cursor,
                    // and its controller turns it with drags and edge events.
                    arrowInfo = new ScrollDragArrowInfo(arrowTip, myScrollView, scrollView);
                    arrowInfo.OnShow();
                }
                else// 内容过少
                {
                    // The content fits, so the main cursor continues below it and the scroll view
                    // is disabled.
                    currentHeight = currentScrollHeight;

                    UIScrollView myScrollView = m_scrollPanel.GetComponent<UIScrollView>();
                    if (myScrollView != null)
                    {
                        myScrollView.enabled = false;
                    }
                    else
                    {
                        LogSystem.LogWarning("Equipmenttipspanel:: UIScrollView not found");
                    }
                }

                // Forgetting the panel makes the next scroll-flagged section start a new one.
                m_scrollPanel = null;
                m_dragBox = null;
            }
        }

        /// <summary>
        /// Moves pending widgets into the scroll panel and recomputes the clip region and drag box
        /// from the current span. It is called at the end of each scroll-flagged section and by
        /// ScrollDisconnect, and returns without change when nothing is pending.
        /// </summary>
        private void ScrollSwallow()
        {
            if (m_listNewObjs != null)
            {
                if (m_listNewObjs.Count == 0)
                {
                    return;
                }
                // Assigning the parent keeps each widget's world position. Widgets laid out in
                // Content coordinates therefore stay where they are while coming under the panel's
                // clipping.
                for (int i = 0; i < m_listNewObjs.Count; i++)
                {
                    m_listNewObjs[i].transform.parent = ScrollPanelInstance.transform;
                }
                m_listNewObjs.Clear();

                // The clip offset is reset to zero on every swallow.
                m_scrollPanel.clipOffset = Vector2.zero;
                // For example, a main cursor at -155 and a scroll cursor at -455 give 300, shown
                // in full; -655 gives 500, which is capped to 345.
                int clipRange = Mathf.Abs(ScrollHeight - Height);

                if (clipRange > scrollMaxHeight)
                {
                    clipRange = scrollMaxHeight;
                }

                // The clip region is 369 wide and clipRange high, centred clipRange/2 below the
                // panel origin at the main cursor, so it hangs down from the top of the run. For a
                // 345 range the centre is -172 by integer division.
                m_scrollPanel.baseClipRegion = new Vector4(0, (-clipRange / 2), contentPadWidth, clipRange);

                Vector2 dragBoxSize = Vector2.zero;
                dragBoxSize.x = contentPadWidth;
                // The drag box covers the whole span, not just the visible part; for example, it
                // is 500 high for a 500-unit span.
                dragBoxSize.y = Mathf.Abs(ScrollHeight - Height);
                m_dragBox.size = dragBoxSize;

                Vector3 dragBoxPos = Vector3.zero;
                dragBoxPos.x = 0;
                // The drag item's y is half the negative span, for example -250 for a 500-unit
                // span.
                dragBoxPos.y = (ScrollHeight - Height) / 2;
                dragBoxPos.z = 0;
                m_dragBox.transform.localPosition = dragBoxPos;
            }
        }

        /// <summary>
        /// Adds the item name in its quality colour and, for worn items, the slot's strengthen
        /// level, then moves the cursor down 62. Korean and the listed languages use size 20 with
        /// the strengthen text on a second line. The default uses size 26 with the strengthen text
        /// on the same row at x -29.
        /// </summary>
        private void InsertTitle(bool isOnBody = false, bool addScroll = false)
        {
            // Every Insert* section starts like this: scroll-flagged sections join or open the
            // scroll panel, and the others first close any open run so they lay out below it.
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            string itemName = LabelTool.Quality(TextManager.GetNameString(m_info.itemId), m_info.quality);
            UILabel label = null;
            // Only the text offset and font size depend on the language; the name's x stays -160.
            if (Language.LanguageVersion == Language.LanguageType.Korea)
            {
                label = CreateLabel(-160, RealHeight(addScroll) - 6, 20, itemName, "LabelItemName", UIWidget.Pivot.TopLeft);
            }
            else if (Language.LanguageVersion == Language.LanguageType.NorthAmerica
                || Language.LanguageVersion == Language.LanguageType.Russia
                || Language.LanguageVersion == Language.LanguageType.Vietnam
                || Language.LanguageVersion == Language.LanguageType.Thailand
                || Language.LanguageVersion == Language.LanguageType.Indonesia)
            {
                label = CreateLabel(-160, RealHeight(addScroll) - 2, 20, itemName, "LabelItemName", UIWidget.Pivot.TopLeft);
            }
            else
            {
                label = CreateLabel(-160, RealHeight(addScroll) - 13, 26, itemName, "LabelItemName", UIWidget.Pivot.TopLeft);
            }

            if (addScroll)
            {
                AddToList(label.gameObject);
            }


            // The strengthen level comes from the current role's equipment for the item's slot,
            // not from the item itself. For example, level 10 renders as bracket, strengthen
            // caption, green +10 and closing bracket.
            if (isOnBody)
            {
                int pos = UtilsProp.GetEquipPosition(eiInfo.strEquipType);
                int boxLv = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(pos);
                if (boxLv > 0)
                {
                    //已强化10的格式:已强化+10
                    string strenDes = "[" + COLOR_WHITE + "]" + TextManager.GetUIString("BracketL") + TextManager.GetUIString("UI60000") + "[-]" + "[" + COLOR_GREEN + "]" + "+" + boxLv + "[-]" + "[" + COLOR_WHITE + "]" + TextManager.GetUIString("BracketR");
                    if (Language.LanguageVersion == Language.LanguageType.Korea)
                    {
                        label = CreateLabel(-160, RealHeight(addScroll) - 29, 20, strenDes, "LabelStrenNum", UIWidget.Pivot.TopLeft);
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.NorthAmerica
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Vietnam
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateLabel(-160, RealHeight(addScroll) - 25, 20, strenDes, "LabelStrenNum", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateLabel(-29, RealHeight(addScroll) - 13, 26, strenDes, "LabelStrenNum", UIWidget.Pivot.TopLeft);
                    }

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }
                }
            }

            // 62 units cover the name row and the optional second line.
            IncreaseHeight(62, addScroll);

            // In scroll mode, the widgets created above are moved into the panel only now, after
            // their positions were computed from the scroll cursor.
            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        // 他人面板展示 通过传参字段获取信息
        private void InsertTitleByParm(bool addScroll = false)
        {
            // This variant needs the caller's extra arguments. With none, it adds nothing and
            // leaves both cursors and any open scroll run unchanged.
            if (m_paramData == null || m_paramData.Length == 0)
            {
                LogSystem.LogWarning("InsertTitleByParm need extra parm");
                return;
            }

            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            string itemName = LabelTool.Quality(TextManager.GetNameString(m_info.itemId), m_info.quality);
            UILabel label = null;
            if (Language.LanguageVersion == Language.LanguageType.Korea)
            {
                label = CreateLabel(-160, RealHeight(addScroll) - 6, 20, itemName, "LabelItemName", UIWidget.Pivot.TopLeft);
            }
            else if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                || Language.LanguageVersion == Language.LanguageType.Russia 
                || Language.LanguageVersion == Language.LanguageType.Thailand
                || Language.LanguageVersion == Language.LanguageType.Indonesia)
            {
                label = CreateLabel(-160, RealHeight(addScroll) - 2, 20, itemName, "LabelItemName", UIWidget.Pivot.TopLeft);
            }
            else
            {
                label = CreateLabel(-160, RealHeight(addScroll) - 13, 26, itemName, "LabelItemName", UIWidget.Pivot.TopLeft);
            }
            if (addScroll)
            {
                AddToList(label.gameObject);
            }

            // 强化信息   已强化 + 10
            if (m_paramData.Length > 0 && m_paramData[0] is int)
            {
                // The strengthen level is taken from m_paramData[0] when that is a boxed int,
                // instead of from the current role's equipment.
                int boxLv = (int)m_paramData[0];
                if (boxLv > 0)
                {
                    //已强化10的格式:已强化+10
                    string strenDes = "[" + COLOR_WHITE + "]" + TextManager.GetUIString("BracketL") + TextManager.GetUIString("UI60000") + "[-]" + "[" + COLOR_GREEN + "]" + "+" + boxLv  + "[-]" + "[" + COLOR_WHITE + "]" + TextManager.GetUIString("BracketR");

                    if (Language.LanguageVersion == Language.LanguageType.Korea)
                    {
                        label = CreateLabel(-160, RealHeight(addScroll) - 29, 20, strenDes, "LabelStrenNum", UIWidget.Pivot.TopLeft);
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateLabel(-160, RealHeight(addScroll) - 25, 20, strenDes, "LabelStrenNum", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateLabel(-29, RealHeight(addScroll) - 18, 26, strenDes, "LabelStrenNum", UIWidget.Pivot.TopLeft);
                    }

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }
                }
            }

            // Same 62-unit advance as InsertTitle, so both title variants leave the cursor at the
            // same place.
            IncreaseHeight(62, addScroll);

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        /// <summary>
        /// Places a separator at x -1.28 and the given y. In scroll mode it is queued for the next
        /// swallow.
        /// </summary>
        private void InsertLine(int height, bool addScroll)
        {
            GameObject line = CreateOneObject(-1.28f, (height), m_LineObj, "Line");
            if (addScroll)
            {
                AddToList(line);
            }
        }

        /// <summary>   
        /// 星星显示逻辑 
        /// </summary> 
        private void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
        {
            // Sets every sprite to xing1, then sets the first curStarLv sprites to xing3, capped
            // at the list size. For example, 3 with five sprites changes the first three, and 7
            // changes all five.
            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].spriteName = "xing1";  //hui
            }

            for (int i = 0; i < curStarLv && i < starList.Count; i++)
            {
                starList[i].spriteName = "xing3";   //liang
            }
        }

        /// <summary>
        /// Draws the icon block: separator, battle-power figure, item slot, job requirement, then
        /// either the star row for quality 6 or the level requirement. When isCompare is set, a
        /// sprite compares battle power with the item worn in the same slot. Positions are offsets
        /// from the cursor at entry; the block then takes 88 units, a closing separator and 5 more
        /// units.
        /// </summary>
        private void InsertIconField(bool isCompare = false, bool addScroll = false)
        {
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            // The separator sits 10 units above the cursor, that is, above the block.
            InsertLine(RealHeight(addScroll) + 10, addScroll);

            // 战力
            if (m_info.battleAbility > 0)
            {
                // Battle power is shown only when it is above 0. The Russian layout moves both the
                // caption sprite and the number 10 and 28 units right respectively.
                UISprite lpicbp;
                if (Language.LanguageVersion == Language.LanguageType.Russia)
                {
                    lpicbp = CreateArtSprite(-35, RealHeight(addScroll) - 67, "zhandouli", 1.0f);
                }
                else
                {
                    lpicbp = CreateArtSprite(-45, RealHeight(addScroll) - 67, "zhandouli", 1.0f);
                }

                if (addScroll)
                {
                    AddToList(lpicbp.gameObject);
                }

                UINumLabel bplp;
                if (Language.LanguageVersion == Language.LanguageType.Russia)
                {
                    bplp = CreateArtLabel(20, RealHeight(addScroll) - 73, 30, m_info.battleAbility.ToString(), "zdl", "LabelBattlePointValue", UIWidget.Pivot.Left);
                }
                else
                {
                    bplp = CreateArtLabel(-8, RealHeight(addScroll) - 73, 30, m_info.battleAbility.ToString(), "zdl", "LabelBattlePointValue", UIWidget.Pivot.Left);
                }

                if (addScroll)
                {
                    AddToList(bplp.gameObject);
                }

                // Negative spacing tightens the digits. MakePixelPerfect is called again so the
                // label size matches the new spacing.
                bplp.spacingX = -1;
                bplp.MakePixelPerfect();
            }

            // The slot sits 34 units below the cursor at x -129; the float y is truncated to an
            // int.
            GameObject goInst = CreateOneObject(-129, (int)(RealHeight(addScroll) - 34.0f), m_ItemslotObj, "ItemSlot");
            ItemObjectShow.SingleItemShow(m_info, goInst.transform, 0, null);

            // Star node under the slot clone. It may be missing, in which case no stars are set.
            Transform StarBgNode = goInst.transform.FindChild("Star");

            //红装
            if (m_info.quality == 6)
            {
                // Stage badge: for redStageLevel above 0 the script child is shown and its jieshu
                // sprite is named after the level, so level 3 selects sprite "3". At 0 the badge
                // is hidden.
                if (m_info.redStageLevel > 0)
                {
                    Transform jieshuTrans = goInst.transform.FindChild("script");
                    if (jieshuTrans != null)
                    {
                        jieshuTrans.gameObject.SetActive(true);

                        UISprite spSprite = jieshuTrans.FindChild("jieshu").GetComponent<UISprite>();
                        if (spSprite != null)
                        {
                            spSprite.spriteName = m_info.redStageLevel.ToString();
                            spSprite.MakePixelPerfect();
                        }
                    }
                }
                else
                {
                    Transform jieshuTrans = goInst.transform.FindChild("script");

                    if (jieshuTrans != null)
                    {
                        jieshuTrans.gameObject.SetActive(false);
                    }
                }

                // starList is filled only when the Star node exists, so the Count check below also
                // guards the StarBgNode access.
                starList.Clear();

                if (StarBgNode != null)
                {
                    //新增星级
                    UISprite star1 = StarBgNode.FindChild("star1").GetComponent<UISprite>();
                    starList.Add(star1);

                    UISprite star2 = StarBgNode.FindChild("star2").GetComponent<UISprite>();
                    starList.Add(star2);

                    UISprite star3 = StarBgNode.FindChild("star3").GetComponent<UISprite>();
                    starList.Add(star3);

                    UISprite star4 = StarBgNode.FindChild("star4").GetComponent<UISprite>();
                    starList.Add(star4);

                    UISprite star5 = StarBgNode.FindChild("star5").GetComponent<UISprite>();
                    starList.Add(star5);
                }

                if (starList.Count > 0)
                {
                    StarBgNode.gameObject.SetActive(true);

                    // Sets redStarLevel of the five stars through ShowStars.
                    ShowStars(m_info.redStarLevel, 10, starList);
                }

            }//普通装备
            else
            {
                if (StarBgNode != null)
                {
                    StarBgNode.gameObject.SetActive(false);
                }
            }

            if (addScroll)
            {
                AddToList(goInst);
            }

            // 职业要求

            UILabel lpro;

            // Job requirement caption; only the font size differs by language.
            if (Language.LanguageVersion == Language.LanguageType.NorthAmerica)
            {
                lpro = CreateColorLabel(-76, RealHeight(addScroll) + 2, 20, COLOR_RICE, TextManager.GetUIString("UI17003"), "LabelJobReq", UIWidget.Pivot.TopLeft);
            }
            else if(Language.LanguageVersion == Language.LanguageType.Russia)
            { 
                lpro = CreateColorLabel(-76, RealHeight(addScroll) + 2, 16, COLOR_RICE, TextManager.GetUIString("UI17003"), "LabelJobReq", UIWidget.Pivot.TopLeft);
            }
            else
            {
                lpro = CreateColorLabel(-76, RealHeight(addScroll) + 2, 21, COLOR_RICE, TextManager.GetUIString("UI17003"), "LabelJobReq", UIWidget.Pivot.TopLeft);
            }
            if (addScroll)
            {
                AddToList(lpro.gameObject);
            }

            // Without a role, job 1 is used for the suitability check.
            int playerJob = 1;
            if (ObjectManager.mRole != null)
            {
                playerJob = ObjectManager.mRole.job;
            }
            string strJobName = string.Empty;
            // iClasslimit is read as decimal digits, one job per digit. For example, 13 becomes
            // the names for keys Job1 and Job3, separated by a space.
            string tjob = eiInfo.iClasslimit.ToString();
            int count = tjob.Length;
            for (int i = 0; i < count; i++)
            {
                int job = tjob[i] - '0';
                if (i != 0)
                {
                    strJobName += " ";
                }
                strJobName += TextManager.GetString("Job" + job);
            }

            string jobColor = string.Empty;
            // The job names use the normal colour when CheckSuitEquip accepts the player's job,
            // and red otherwise.
            if (UtilsProp.CheckSuitEquip(playerJob, eiInfo.iClasslimit) == true)
            {
                jobColor = COLOR_RICE;
            }
            else
            {
                jobColor = COLOR_RED;
            }
            if (Language.LanguageVersion == Language.LanguageType.NorthAmerica)
            {
                lpro = CreateColorLabel(36, RealHeight(addScroll) + 2, 20, jobColor, strJobName, "LabelJob", UIWidget.Pivot.TopLeft);
            }
            else if (Language.LanguageVersion == Language.LanguageType.Russia)
            {
                lpro = CreateColorLabel(-13, RealHeight(addScroll) + 2, 16, jobColor, strJobName, "LabelJob", UIWidget.Pivot.TopLeft);
                // Russian text may wrap to two lines within 198 units, with the height growing to
                // fit.
                lpro.overflowMethod = UILabel.Overflow.ResizeHeight;
                lpro.maxLineCount = 2;
                lpro.SetDimensions(198, lpro.height);
            }
            else if (Language.LanguageVersion == Language.LanguageType.Indonesia)
            {
                lpro = CreateColorLabel(-10, RealHeight(addScroll) + 2, 21, jobColor, strJobName, "LabelJob", UIWidget.Pivot.TopLeft);
            }
            else if (Language.LanguageVersion == Language.LanguageType.Thailand)
            {
                lpro = CreateColorLabel(-10, RealHeight(addScroll) + 2, 21, jobColor, strJobName, "LabelJob", UIWidget.Pivot.TopLeft);
                lpro.SetDimensions(120, 22);
            }
            else
            {
                lpro = CreateColorLabel(8, RealHeight(addScroll) + 2, 21, jobColor, strJobName, "LabelJob", UIWidget.Pivot.TopLeft);
            }

            if (addScroll)
            {
                AddToList(lpro.gameObject);
            }

            //红装
            if (m_info.quality == 6)
            {
                //星阶数
                if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia)
                {
                    // Quality 6 shows a star-level caption. Indonesian and Russian place it at -18
                    // instead of -28, 10 units higher.
                    lpro = CreateColorLabel(-76, RealHeight(addScroll) - 18, 21, COLOR_RICE, TextManager.GetUIString("UI17021"), "LabelStarLvReq", UIWidget.Pivot.TopLeft);
                }
                else
                {
                    lpro = CreateColorLabel(-76, RealHeight(addScroll) - 28, 21, COLOR_RICE, TextManager.GetUIString("UI17021"), "LabelStarLvReq", UIWidget.Pivot.TopLeft);
                }

                if (addScroll)
                {
                    AddToList(lpro.gameObject);
                }

                //星阶数值

                //未开放0阶
                UISprite xingji1;
                UISprite xingji2;
                UISprite xingji3;
                UISprite xingji4;
                UISprite xingji5;
                // Five star sprites, one per template xingSpr1 to xingSpr5, 27 units apart. The
                // first redStarLevel of them use xingji1 and the rest xingji2, so level 2 gives
                // two xingji1 then three xingji2. Indonesian, Russian and Thai rows start at x -68
                // at y -46, other languages at 13 at y -37. Levels outside 0 to 5 add no star
                // sprites.
                if (m_info.redStarLevel == 0)
                {
                    if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Thailand)
                    {
                        xingji1 = GreateStarSprite(-68, RealHeight(addScroll) - 46, xingSpr1, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(-41, RealHeight(addScroll) - 46, xingSpr2, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(-14, RealHeight(addScroll) - 46, xingSpr3, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(13, RealHeight(addScroll) - 46, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(40, RealHeight(addScroll) - 46, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }
                    else
                    {
                        xingji1 = GreateStarSprite(13, RealHeight(addScroll) - 37, xingSpr1, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(40, RealHeight(addScroll) - 37, xingSpr2, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(67, RealHeight(addScroll) - 37, xingSpr3, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(94, RealHeight(addScroll) - 37, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(121, RealHeight(addScroll) - 37, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }


                }
                else if (m_info.redStarLevel == 1)
                {
                    if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Thailand)
                    {
                        xingji1 = GreateStarSprite(-68, RealHeight(addScroll) - 46, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(-41, RealHeight(addScroll) - 46, xingSpr2, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(-14, RealHeight(addScroll) - 46, xingSpr3, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(13, RealHeight(addScroll) - 46, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(40, RealHeight(addScroll) - 46, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }
                    else
                    {
                        xingji1 = GreateStarSprite(13, RealHeight(addScroll) - 37, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(40, RealHeight(addScroll) - 37, xingSpr2, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(67, RealHeight(addScroll) - 37, xingSpr3, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(94, RealHeight(addScroll) - 37, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(121, RealHeight(addScroll) - 37, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }
                }
                else if (m_info.redStarLevel == 2)
                {
                    if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Thailand)
                    {
                        xingji1 = GreateStarSprite(-68, RealHeight(addScroll) - 46, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(-41, RealHeight(addScroll) - 46, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(-14, RealHeight(addScroll) - 46, xingSpr3, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(13, RealHeight(addScroll) - 46, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(40, RealHeight(addScroll) - 46, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }
                    else
                    {
                        xingji1 = GreateStarSprite(13, RealHeight(addScroll) - 37, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(40, RealHeight(addScroll) - 37, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(67, RealHeight(addScroll) - 37, xingSpr3, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(94, RealHeight(addScroll) - 37, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(121, RealHeight(addScroll) - 37, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }

                }
                else if (m_info.redStarLevel == 3)
                {

                    if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Thailand)
                    {
                        xingji1 = GreateStarSprite(-68, RealHeight(addScroll) - 46, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(-41, RealHeight(addScroll) - 46, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(-14, RealHeight(addScroll) - 46, xingSpr3, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(13, RealHeight(addScroll) - 46, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(40, RealHeight(addScroll) - 46, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }
                    else
                    {
                        xingji1 = GreateStarSprite(13, RealHeight(addScroll) - 37, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(40, RealHeight(addScroll) - 37, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(67, RealHeight(addScroll) - 37, xingSpr3, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(94, RealHeight(addScroll) - 37, xingSpr4, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(121, RealHeight(addScroll) - 37, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }

                }
                else if (m_info.redStarLevel == 4)
                {


                    if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Thailand)
                    {
                        xingji1 = GreateStarSprite(-68, RealHeight(addScroll) - 46, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(-41, RealHeight(addScroll) - 46, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(-14, RealHeight(addScroll) - 46, xingSpr3, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(13, RealHeight(addScroll) - 46, xingSpr4, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(40, RealHeight(addScroll) - 46, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }

                    }
                    else
                    {
                        xingji1 = GreateStarSprite(13, RealHeight(addScroll) - 37, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(40, RealHeight(addScroll) - 37, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(67, RealHeight(addScroll) - 37, xingSpr3, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(94, RealHeight(addScroll) - 37, xingSpr4, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(121, RealHeight(addScroll) - 37, xingSpr5, "xingji2", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }

                }
                else if (m_info.redStarLevel == 5)
                {
                    if (Language.LanguageVersion == Language.LanguageType.Indonesia || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Thailand)
                    {
                        xingji1 = GreateStarSprite(-68, RealHeight(addScroll) - 46, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(-41, RealHeight(addScroll) - 46, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(-14, RealHeight(addScroll) - 46, xingSpr3, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(13, RealHeight(addScroll) - 46, xingSpr4, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(40, RealHeight(addScroll) - 46, xingSpr5, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }

                    }
                    else
                    {
                        xingji1 = GreateStarSprite(13, RealHeight(addScroll) - 37, xingSpr1, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji1.gameObject);
                        }
                        xingji2 = GreateStarSprite(40, RealHeight(addScroll) - 37, xingSpr2, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji2.gameObject);
                        }
                        xingji3 = GreateStarSprite(67, RealHeight(addScroll) - 37, xingSpr3, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji3.gameObject);
                        }
                        xingji4 = GreateStarSprite(94, RealHeight(addScroll) - 37, xingSpr4, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji4.gameObject);
                        }
                        xingji5 = GreateStarSprite(121, RealHeight(addScroll) - 37, xingSpr5, "xingji1", 1.0f);
                        if (addScroll)
                        {
                            AddToList(xingji5.gameObject);
                        }
                    }

                }
            }
            else
            {
                //#等级需求#
                lpro = CreateColorLabel(-76, RealHeight(addScroll) - 28, 21, COLOR_RICE, TextManager.GetUIString("UI17004"), "LabelLvReq", UIWidget.Pivot.TopLeft);
                if (addScroll)
                {
                    AddToList(lpro.gameObject);
                }

                //#等级#
                IGameSceneObj pMainPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

                // The level requirement turns red when the player's Level property is below
                // iLimitLevel, for example 45 against 50. Without a player it stays in the normal
                // colour.
                jobColor = COLOR_RICE;
                if (pMainPlayer != null)
                {
                    int curLevel = 0;
                    pMainPlayer.QueryPropInt("Level", ref  curLevel);

                    if (curLevel < eiInfo.iLimitLevel)
                    {
                        jobColor = COLOR_RED;
                    }
                    else
                    {
                        jobColor = COLOR_RICE;
                    }
                }
                
                // Chinese and Taiwanese put the number before the UI17006 text; other languages
                // put it after.
                if (Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Taiwan)
                {
                    lpro = CreateColorLabel(13, RealHeight(addScroll) - 28, 21, jobColor, UtilTools.StringBuilder(eiInfo.iLimitLevel.ToString(), TextManager.GetUIString("UI17006")), "LabelLv", UIWidget.Pivot.TopLeft);
                }
                else
                {
                    lpro = CreateColorLabel(13, RealHeight(addScroll) - 28, 21, jobColor, UtilTools.StringBuilder(TextManager.GetUIString("UI17006"), eiInfo.iLimitLevel.ToString()), "LabelLv", UIWidget.Pivot.TopLeft);
                }

                if (addScroll)
                {
                    AddToList(lpro.gameObject);
                }
            }

            // 穿戴对比 - 人物面板使用   
            if (isCompare)
            {
                // Slot 0 skips the comparison. Otherwise the item worn in the same slot is
                // compared by battle power: higher shows one arrow sprite, lower shows the other,
                // and equal shows none.
                int pos = UtilsProp.GetEquipPosition(eiInfo.strEquipType);

                if (pos != 0)
                {
                    PackItemInfo otherEquip = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(pos);

                    if (otherEquip != null)
                    {
                        if (m_info.battleAbility > otherEquip.battleAbility)
                        {
                            UISprite lsjt = CreateSprite(135, RealHeight(addScroll) - 70, "lvjiantou", 1.0f);
                            if (addScroll)
                            {
                                AddToList(lsjt.gameObject);
                            }
                        }
                        else if (m_info.battleAbility < otherEquip.battleAbility)
                        {
                            UISprite lsjt = CreateSprite(135, RealHeight(addScroll) - 70, "hongjiantou", 1.0f);
                            if (addScroll)
                            {
                                AddToList(lsjt.gameObject);
                            }
                        }
                    }
                }
            }

            // The block advances 88 units before the swallow and the closing separator. The
            // separator lies at the new cursor, and the final 5 units come after it.
            IncreaseHeight(88, addScroll);
            if (addScroll)
            {
                ScrollSwallow();
            }

            InsertLine(RealHeight(addScroll), addScroll);
            IncreaseHeight(5, addScroll);
        }

        /// <summary>
        /// Lists base properties from UtilsProp for the item id and quality under a title bar. For
        /// worn items, each row except BreakDefendRate gets the strengthen increment at the same
        /// index for the slot's level. BreakDefendRate rows use COLOR_SP and the others COLOR_RICE.
        /// With no properties it returns before drawing anything, even if a scroll panel was just
        /// opened.
        /// </summary>
        private void InsertBasePropField(bool isOnBody = false, bool addScroll = false)
        {
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            // strHeight is the next row's distance below the heading and grows by marginHeight per
            // row; 20 is the first row's offset.
            int strHeight = 20;
            int marginHeight = 34;

            int allItemNum = 0;
            string resultStr;

            List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(m_info.itemId, m_info.quality);
            allItemNum += equipBaseProperty.Count; //基础属性大小

            List<string> propNameList = new List<string>();
            propNameList.Clear();
            // 基础属性
            if (equipBaseProperty.Count > 0)
            {
                for (int i = 0, count = equipBaseProperty.Count; i < count; i++)
                {
                    BasePackInfo baseInfo = equipBaseProperty[i] as BasePackInfo;
                    string propName = TextManager.GetUIString(baseInfo.ValueName);
                    string propValue = UtilTools.StringBuilder(" ", baseInfo.ValueNum);
                    string propStengthValue = string.Empty;

                    // check is on body
                    if (isOnBody && baseInfo.ValueName != "BreakDefendRate")
                    {
                        // The level is read per row from the current role's equipment slot. The
                        // increment list is matched to base properties by index, so both lists
                        // must be in the same order.
                        int pos = UtilsProp.GetEquipPosition(eiInfo.strEquipType);
                        int boxLv = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(pos);

                        if (boxLv > 0)
                        {
                            List<object> stengthProp = UtilsProp.GetEquipStrengthenIncrementByLv(m_info, boxLv);

                            // Rows past the end of the increment list get no bonus text.
                            if (stengthProp != null && i < stengthProp.Count)
                            {
                                BasePackInfo stengthBaseInfo = stengthProp[i] as BasePackInfo;
                                propStengthValue = "[" + COLOR_WHITE + "]" +TextManager.GetUIString("BracketL")+ "[-]" + "[" + COLOR_GREEN + "]" + "+" + stengthBaseInfo.ValueNum + "[-]" + "[" + COLOR_WHITE + "]" +TextManager.GetUIString("BracketR");
                            }
                        }
                    }

                    // BreakDefendRate never gets strengthen bonus text, because the isOnBody
                    // branch above excludes it.
                    if (baseInfo.ValueName == "BreakDefendRate")
                    {
                        resultStr = "[" + COLOR_SP + "]" + propName + propValue + "[-]" + propStengthValue;
                    }
                    else
                    { 
                        resultStr = "[" + COLOR_RICE + "]" + propName + propValue + "[-]" + propStengthValue;
                    }

                    propNameList.Add(resultStr);
                }
            }
            else
            {
                return;
            }

            int baseCount = propNameList.Count;

            if (baseCount > 0)
            {
                //基本属性UI
                GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) - 2, m_ContentTitleFieldObj_2, "BasePropTitle");
                // The title bar sits 2 units above the cursor and the caption 7 below; the heading
                // then takes 42 units.
                if (addScroll)
                {
                    AddToList(ContentTitleFieldInstObj2);
                }

                UILabel label = CreateColorLabel(0, RealHeight(addScroll) - strHeight + 13, 21, COLOR_TITLE, TextManager.GetUIString("UI17001"), "LabelBattlePoint", UIWidget.Pivot.Top);
                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                IncreaseHeight(42, addScroll);
                for (int i = 0; i < baseCount; i++)
                {
                    // Row i sits at cursor - strHeight + 13; with three rows that gives -7, -41
                    // and -75 relative to the cursor after the heading.
                    UILabel label2 = CreateLabel(0, RealHeight(addScroll) - strHeight + 13, 21, propNameList[i], "LabelMainProp", UIWidget.Pivot.Center);

                    if (addScroll)
                    {
                        AddToList(label2.gameObject);
                    }

                    // The margin is added after every row except the last. Three rows end with
                    // strHeight 88, and the extra 70 gives 158, so the section takes 42 + 158 =
                    // 200 units.
                    if (i != allItemNum - 1)
                    {
                        strHeight += marginHeight;
                    }
                }

                strHeight += 70;
                IncreaseHeight(strHeight, addScroll);
            }
            else
            {
                return;
            }

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        /// <summary>
        /// Other-role variant. It merges the item's red properties into matching base rows before
        /// listing, takes the strengthen level from m_paramData[0], and appends in red any red
        /// properties that had no base match.
        /// </summary>
        private void InsertBasePropFieldByParam(bool addScroll = false)
        {
            if (m_paramData == null || m_paramData.Length == 0)
            {
                LogSystem.LogWarning("InsertBasePropFieldByParam need extra parm");
                return;
            }

            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            int strHeight     = 20;
            int marginHeight  = 34;

            int allItemNum    = 0;
            string resultStr;

            List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(m_info.itemId, m_info.quality);
            List<object> equipRedBaseProperty = new List<object>();
            List<object> found_equipRedBaseProperty = new List<object>();

            // Red properties are fetched only for quality 6; other qualities keep the empty list.
            if (m_info.quality == 6)
            {
                equipRedBaseProperty = UtilsProp.GetRedEquipBaseProperty(m_info);
            }

            //合并红色属性和基础属性
            if (equipRedBaseProperty.Count > 0)
            {
                string newValueNum;
                for (int i = 0; i < equipBaseProperty.Count; i++)
                {
                    for (int j = 0; j < equipRedBaseProperty.Count; j++)
                    {
                        int numMin = 0;
                        int numMax = 0;
                        int RednumMin = 0;
                        int RednuMax = 0;
                        int countArt1Min = 0;
                        int countArt2Min = 0;
                        BasePackInfo item = equipBaseProperty[i] as BasePackInfo;
                        BasePackInfo _item = equipRedBaseProperty[j] as BasePackInfo;
                        // A red property merges into the base row with the same ValueName. Ranges
                        // add bound by bound, so "100~200" plus "10~20" gives "110~220". When
                        // either summed bound is 0, the whole values are parsed and added instead,
                        // so "50" plus "5" gives "55". The result is written back to the base
                        // entry.
                        if (item.ValueName.CompareTo(_item.ValueName) == 0)
                        {
                            found_equipRedBaseProperty.Add(_item); //添加相同项进找到元素容器

                            if (item.ValueNum.Contains("~"))
                            {
                                string[] strData = item.ValueNum.Split('~');
                                numMin = UtilTools.IntParse(strData[0], 0);
                                numMax = UtilTools.IntParse(strData[1], 0);
                            }

                            if (_item.ValueNum.Contains("~"))
                            {
                                string[] strRedData = _item.ValueNum.Split('~');
                                RednumMin = UtilTools.IntParse(strRedData[0], 0);
                                RednuMax = UtilTools.IntParse(strRedData[1], 0);
                            }

                            countArt1Min = numMin + RednumMin;
                            countArt2Min = numMax + RednuMax;

                            if (countArt1Min != 0 && countArt2Min != 0)
                            {
                                newValueNum = UtilTools.StringBuilder(countArt1Min.ToString(), "~", countArt2Min.ToString());
                            }
                            else
                            {
                                int countArtNum = UtilTools.IntParse(item.ValueNum, 0) + UtilTools.IntParse(_item.ValueNum, 0);
                                newValueNum = countArtNum.ToString();
                            }

                            item.ValueNum = newValueNum;
                        }
                    }
                }
            }

            //去掉相同项
            if (found_equipRedBaseProperty.Count > 0)
            { 
                 // Merged red entries are removed, so only unmatched ones are listed separately
                 // below.
                 for (int i = 0; i < found_equipRedBaseProperty.Count; i++)
                 {
                    equipRedBaseProperty.Remove(found_equipRedBaseProperty[i]);
                 }
            }

            List<string> propNameList = new List<string>();
            propNameList.Clear();

            // allItemNum counts the base rows here and, for quality 6, adds the unmatched red rows
            // below, so the last-row test covers the combined list.
            allItemNum += equipBaseProperty.Count; //基础属性大小

            // 基础属性
            if (equipBaseProperty != null && equipBaseProperty.Count > 0)
            {
                for (int i = 0, count = equipBaseProperty.Count; i < count; i++)
                {
                    BasePackInfo baseInfo   = equipBaseProperty[i] as BasePackInfo;
                    string propName         = TextManager.GetUIString(baseInfo.ValueName);
                    string propValue        = UtilTools.StringBuilder(" ", baseInfo.ValueNum);
                    string propStengthValue = string.Empty;

                    // Bonus text requires m_paramData[0] to be a boxed int above 0;
                    // BreakDefendRate rows never get it.
                    if (baseInfo.ValueName != "BreakDefendRate" && m_paramData.Length > 0 && m_paramData[0] is int)
                    {
                        int boxLv = (int)m_paramData[0];

                        if (boxLv > 0)
                        {
                            List<object> stengthProp = UtilsProp.GetEquipStrengthenIncrementByLv(m_info, boxLv);

                            if (stengthProp != null && i < stengthProp.Count)
                            {
                                BasePackInfo stengthBaseInfo = stengthProp[i] as BasePackInfo;
                                propStengthValue = "[" + COLOR_WHITE + "]" +TextManager.GetUIString("BracketL")+ "[-]" + "[" + COLOR_GREEN + "]" + "+" + stengthBaseInfo.ValueNum + "[-]" + "[" + COLOR_WHITE + "]" +TextManager.GetUIString("BracketR");
                            }
                        }
                    }
                    if (baseInfo.ValueName == "BreakDefendRate")
                    {
                        resultStr = "[" + COLOR_SP + "]" + propName + propValue + "[-]" + propStengthValue;
                    }
                    else
                    { 
                        resultStr = "[" + COLOR_RICE + "]" + propName + propValue + "[-]" + propStengthValue;
                    }
                    propNameList.Add(resultStr);
                }
            }
            else
            {
                return;
            }

            //红色属性
            if (m_info.quality == 6)
            {
                allItemNum +=  equipRedBaseProperty.Count; //基础属性大小加上红色属性大小

                if (equipRedBaseProperty.Count > 0)
                {
                    for (int i = 0; i < equipRedBaseProperty.Count; i++)
                    {
                        BasePackInfo redInfo = equipRedBaseProperty[i] as BasePackInfo;
                        if (redInfo != null)
                        {
                            string redPropName = "[FF0000]" + TextManager.GetUIString(redInfo.ValueName) + "[-]";
                            string redPropValue = string.Empty;
                            // Rate properties are divided by 100 and shown with a percent sign, so
                            // "1250" becomes 12.5%. Other red values are shown as stored.
                            if (redInfo.ValueName.Contains("AddHurtRate") || redInfo.ValueName.Contains("DecHurtRate") || redInfo.ValueName.Contains("HealRate"))
                            {
                                float radio = UtilTools.FloatParse(redInfo.ValueNum, 0f)/100;
                                redPropValue = LabelTool.RedString("  " + TextManager.GetString("UI210026") + radio + "%");
                            }
                            else
                            {
                                redPropValue = LabelTool.RedString("  " + TextManager.GetString("UI210026") + redInfo.ValueNum);
                            }
                            
                            resultStr = UtilTools.StringBuilder(redPropName, redPropValue);

                            propNameList.Add(resultStr);
                        }
                    }
                }
            }

            // The layout below matches InsertBasePropField, with red rows included in the count
            // and spacing.
            int baseCount = propNameList.Count;

            if (baseCount > 0)
            {
                //基本属性UI
                GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) - 2, m_ContentTitleFieldObj_2, "BasePropTitle");
                if (addScroll)
                {
                    AddToList(ContentTitleFieldInstObj2);
                }

                UILabel label = CreateColorLabel(0, RealHeight(addScroll) - strHeight + 13, 21, COLOR_TITLE, TextManager.GetUIString("UI17001"), "LabelBattlePoint", UIWidget.Pivot.Top);
                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                IncreaseHeight(42, addScroll);
                for (int i = 0; i < baseCount; i++)
                {
                    UILabel label2 = CreateLabel(0, RealHeight(addScroll) - strHeight + 13, 21, propNameList[i], "LabelMainProp", UIWidget.Pivot.Center);

                    if (addScroll)
                    {
                        AddToList(label2.gameObject);
                    }

                    if (i != allItemNum - 1)
                    {
                        strHeight += marginHeight;
                    }
                }

                strHeight += 70;
                IncreaseHeight(strHeight, addScroll);
            }
            else
            {
                return;
            }

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        /// <summary>
        /// Lists additional properties. Each row shows the name in the item's quality colour and
        /// the value coloured by the per-property colour quality from GetEquipExtraPropColor. When
        /// refine data lines up, a refine bonus coloured by range follows. Without additional
        /// properties, the section only reserves 25 units.
        /// </summary>
        private void InsertExtraPropField(bool addScroll = false)
        {
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            List<object> equipExtraProperty = UtilsProp.GetEquipExtraProp(m_info);

            Dictionary<string, UtilsProp.EquExtraColorInfo> allPropDesc = new Dictionary<string, UtilsProp.EquExtraColorInfo>();
            UtilsProp.GetEquipExtraPropColor(m_info, ref allPropDesc);

            // 附加属性
            if (equipExtraProperty != null && equipExtraProperty.Count > 0)
            {
                // 附加属性字样
                GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) + 48, m_ContentTitleFieldObj_2, "ExtraPropTitle");
                // The title bar and caption use positive offsets (+48 and +40), as do the rows
                // (+66), so they are placed above the cursor at entry.
                if (addScroll)
                {
                    AddToList(ContentTitleFieldInstObj2);
                }

                UILabel label = CreateColorLabel(0, RealHeight(addScroll) + 40, 21, COLOR_TITLE, TextManager.GetUIString("UI17002"), "ExtraProp", UIWidget.Pivot.Top);
                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                IncreaseHeight(42, addScroll);

                int strHeight = 20;
                int marginHeight = 34;

                EquipItemInfo equipItem = ItemManager.GetEquipItemInfo(m_info.itemId);
                int index = UtilsProp.GetEquipPosition(equipItem.strEquipType);

                // Refine config is looked up by slot index and m_Job, so a job set through
                // ThirdTipsPanelParam selects that job's refine data.
                RoleRefinProInfo itemInfo = RefineDataManager.GetItemInfoByJob(index.ToString(), m_Job);
                EquipmentInfo eInfo = m_info.additional as EquipmentInfo;

                for (int i = 0; i < equipExtraProperty.Count; i++)
                {
                    BasePackInfo baseInfo = equipExtraProperty[i] as BasePackInfo;

                    string propName = LabelTool.Quality(TextManager.GetUIString(baseInfo.ValueName), m_info.quality);

                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                        || Language.LanguageVersion == Language.LanguageType.Russia 
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateLabel(-160, RealHeight(addScroll) - strHeight + 66, 21, propName, "Labelprop", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateLabel(-80, RealHeight(addScroll) - strHeight + 66, 21, propName, "Labelprop", UIWidget.Pivot.TopLeft);
                    }

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }

                    // The colour quality is -1 when the property has no entry, so qual + 1 yields
                    // 0; an entry of 2 yields 3.
                    int qual = -1;
                    if (allPropDesc.ContainsKey(baseInfo.ValueName))
                    {
                        qual = allPropDesc[baseInfo.ValueName].mColorQuality;
                    }
                    string propValue = LabelTool.Quality(UtilTools.StringBuilder("+", baseInfo.ValueNum), qual + 1);
                    label = CreateLabel(0, RealHeight(addScroll) - strHeight + 66, 21, propValue, "Labelpropvalue", UIWidget.Pivot.TopLeft);

                    if (addScroll)
                    {
                        AddToList(label.gameObject);    
                    }

                    // Refine bonuses are shown only when the item's refine data holds exactly one
                    // value per configured refine property. The property's index in the config
                    // picks the value; for example, index 1 shows "(+", the second value and ")".
                    if (itemInfo != null && eInfo != null && eInfo.refineData.Count == itemInfo.mPro.Length)
                    {
                        int index2 = itemInfo.Contains(baseInfo.ValueName);
                        if (index2 != -1)
                        {
                            propValue = UtilTools.StringBuilder("(+", eInfo.refineData[index2], ")");
                            propValue = RefineDataManager.GetRangeColorStr(baseInfo.ValueName, eInfo.refineData[index2], propValue);

                            label = CreateLabel(100, RealHeight(addScroll) - strHeight + 66, 21, propValue, "LabelObj", UIWidget.Pivot.TopLeft);
                            if (addScroll)
                            {
                                AddToList(label.gameObject);
                            }
                        }
                    }

                    // Two rows end with strHeight 54, and the extra 35 gives 89, so the section
                    // takes 42 + 89 = 131 units.
                    if (i != equipExtraProperty.Count - 1)
                    {
                        strHeight += marginHeight;
                    }
                }

                strHeight += 35;
                IncreaseHeight(strHeight, addScroll);
            }
            else
            {
                IncreaseHeight(25, addScroll);
            }

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        /// <summary>
        /// Shows gem sockets for the item's slot from the current role's equipment. When no socket
        /// holds a gem, or the item is not worn, every socket gets a grey placeholder. Otherwise
        /// filled sockets show icon, name and first property, and empty ones show the placeholder.
        /// Rows are 46 apart, and the section adds totalHeight - 110 after a 42-unit heading.
        /// </summary>
        private void InsertGeminfoField(bool addScroll = false, bool isOnBody = true)
        {
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }
            // Slot 0 stops the section before the heading is drawn.
            int pos = UtilsProp.GetEquipPosition(eiInfo.strEquipType);
            if (pos == 0)
            {
                LogSystem.LogWarning("EquipmenttipsPanel::InsertGeminfoField equip pos is 0 or 11");
                return;
            }


            List<string> gemList = Instance.Get<RoleEquipmentInfo>().GetBoxGemList(pos);
            // hasGem becomes true on the first non-empty socket id.
            bool hasGem = false;
            for (int index = 0; index < gemList.Count; index++)
            {
                if (!string.IsNullOrEmpty(gemList[index]))
                {
                    hasGem = true;
                    break;
                }
            }

            // Heading at +100 and +91 above the cursor, followed by the usual 42-unit advance.
            GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) + 100, m_ContentTitleFieldObj_2, "GemTitle");
            if (addScroll)
            {
                AddToList(ContentTitleFieldInstObj2);
            }

            UILabel label = CreateColorLabel(0, RealHeight(addScroll) + 91, 21, COLOR_TITLE, TextManager.GetUIString("UI17007"), "GemTitleName", UIWidget.Pivot.Top);
            if (addScroll)
            {
                AddToList(label.gameObject);
            }

            IncreaseHeight(42, addScroll);

            int totalHeight = 27;
            int margin = 46;

            // Placeholder path: one row per socket using the Jewel2410301 config as the icon with
            // quality -1 and the grey UI17009 text.
            if (!hasGem || !isOnBody)
            {
                //模拟。。。
                for (int i = 0; i < gemList.Count; i++)
                {
                    // When IsSpecialGemOpen is "0", only the first four sockets are shown.
                    if (Config.IsSpecialGemOpen == "0" && i == 4)
                    {
                        break;
                    }
                    // Switching on the template slot's grey backing before cloning makes this
                    // clone, and every later slot clone, show it.
                    m_PicBack.gameObject.SetActive(true);

                    PackItemInfo itemInfo = new PackItemInfo();
                    ItemInfo gemInfo = UtilsProp.GetItemInfo("Jewel2410301", 0);
                    itemInfo.itemId = gemInfo.strID;
                    itemInfo.quality = -1;

                    GameObject goInst = CreateOneObject(-140, RealHeight(addScroll) - totalHeight + 108, m_ItemslotObj, "gemSlot");
                    ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);
                    goInst.transform.localScale = Vector3.one * 0.5f;

                    if (addScroll)
                    {
                        AddToList(goInst);
                    }

                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                        || Language.LanguageVersion == Language.LanguageType.Russia 
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 133, 21, COLOR_GRAY, TextManager.GetUIString("UI17009"), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 122, 21, COLOR_GRAY, TextManager.GetUIString("UI17009"), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }

                    // Each socket adds 46. Four sockets give 27 + 184 = 211, so the section adds
                    // 211 - 110 = 101 units, with rows at +81, +35, -11 and -57 from the cursor
                    // after the heading.
                    totalHeight += margin;
                }

                IncreaseHeight(totalHeight - 110, addScroll);
                if (addScroll)
                {
                    ScrollSwallow();
                }
                return;
            }


            for (int i = 0; i < gemList.Count; i++)
            {
                if (Config.IsSpecialGemOpen == "0" && i == 4)
                {
                    break;
                }
                string gem = gemList[i];
                // An empty socket id gets the same placeholder as the path above.
                if (string.IsNullOrEmpty(gem))
                {
                    //灰色框
                    m_PicBack.gameObject.SetActive(true);

                    PackItemInfo itemInfo = new PackItemInfo();
                    ItemInfo gemInfo = UtilsProp.GetItemInfo("Jewel2410301", 0);
                    itemInfo.itemId = gemInfo.strID;
                    itemInfo.quality = -1;

                    GameObject goInst = CreateOneObject(-140, RealHeight(addScroll) - totalHeight + 108, m_ItemslotObj, "gemSlot");

                    ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);
                    goInst.transform.localScale = Vector3.one * 0.5f;
                    if (addScroll)
                    {
                        AddToList(goInst);
                    }

                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 133, 21, COLOR_GRAY, TextManager.GetUIString("UI17009"), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 122, 21, COLOR_GRAY, TextManager.GetUIString("UI17009"), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }

                    totalHeight += margin;
                }
                else
                {
                    // icon
                    PackItemInfo itemInfo = new PackItemInfo();
                    ItemInfo gemInfo = UtilsProp.GetItemInfo(gem, 0);
                    // A gem id with no config is logged and skipped without advancing totalHeight,
                    // so the next socket takes its row.
                    if (gemInfo == null)
                    {
                        LogSystem.LogWarning("EquipmentTipsPanel:: can not fetch ", gem, " config");
                        continue;
                    }
                    itemInfo.itemId = gemInfo.strID;
                    // The gem's own colour level and icon path drive how the slot is drawn.
                    itemInfo.quality = gemInfo.iColorLevel;
                    itemInfo.iconPath = UtilsProp.GetItemIconPath(gemInfo);

                    GameObject goInst = CreateOneObject(-140, RealHeight(addScroll) - totalHeight + 108, m_ItemslotObj, "gemSlot");

                    ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);
                    goInst.transform.localScale = Vector3.one * 0.5f;
                    if (addScroll)
                    {
                        AddToList(goInst);
                    }

                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 126, 21, COLOR_RICE, TextManager.GetNameString(itemInfo.itemId), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.Vietnam)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 125, 16, COLOR_RICE, TextManager.GetNameString(itemInfo.itemId), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 116, 21, COLOR_RICE, TextManager.GetNameString(itemInfo.itemId), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }

                    string propName = string.Empty;
                    string propValue = string.Empty;
                    // Only the first jewel property is shown; without properties the name and
                    // value labels are empty.
                    List<object> allProps = UtilsProp.GetJewelBaseProperty(itemInfo.itemId);
                    if (allProps != null && allProps.Count > 0)
                    {
                        BasePackInfo prop = allProps[0] as BasePackInfo;

                        propName = TextManager.GetUIString(prop.ValueName);
                        propValue = UtilTools.StringBuilder("+", prop.ValueNum.ToString());
                    }
                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica 
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 107, 21, COLOR_RICE, propName, "LabelGemProp", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                        label = CreateColorLabel(45, RealHeight(addScroll) - totalHeight + 107, 21, COLOR_RICE, propValue, "LabelGemPropValue", UIWidget.Pivot.TopLeft);
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.Vietnam)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 108, 16, COLOR_RICE, propName, "LabelGemProp", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateColorLabel(38, RealHeight(addScroll) - totalHeight + 117, 21, COLOR_RICE, propName, "LabelGemProp", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                        label = CreateColorLabel(98, RealHeight(addScroll) - totalHeight + 117, 21, COLOR_RICE, propValue, "LabelGemPropValue", UIWidget.Pivot.TopLeft);
                    }
                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }

                    totalHeight += margin;
                }
            }

            // Same closing arithmetic as the placeholder path: totalHeight - 110 after the rows.
            IncreaseHeight(totalHeight - 110, addScroll);
            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        // 他人面板展示 通过传参字段获取信息  宝石 or 法宝
        private void InsertGeminfoFieldByParam(bool addScroll = false, bool isFaBao = false)
        {
            // Other-role variant that reads gem ids from m_paramData[4]; a missing or non-list
            // entry gives an empty list. isFaBao moves every widget 14 units down.
            if (m_paramData == null || m_paramData.Length == 0)
            {
                LogSystem.LogWarning("InsertGeminfoFieldByParam need extra parm");
                return;
            }

            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            int tmpOffsetY = 0;
            if (isFaBao)
            {
                tmpOffsetY = -14;
            }

            GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) + 100 + tmpOffsetY, m_ContentTitleFieldObj_2, "GemTitle");
            if (addScroll)
            {
                AddToList(ContentTitleFieldInstObj2);
            }

            UILabel label = CreateColorLabel(0, RealHeight(addScroll) + 91 + tmpOffsetY, 21, COLOR_TITLE, TextManager.GetUIString("UI17007"), "GemTitleName", UIWidget.Pivot.Top);
            if (addScroll)
            {
                AddToList(label.gameObject);
            }

            IncreaseHeight(42, addScroll);

            List<string> gemList = new List<string>();

            if (m_paramData.Length > 4 && m_paramData[4] is List<string>)
            {
                gemList = (List<string>)m_paramData[4];
            } 

            int totalHeight = 27;
            int margin = 46;

            for (int i = 0; i < gemList.Count; i++)
            {
                if (Config.IsSpecialGemOpen == "0" && i == 4)
                {
                    break;
                }
                string gem = gemList[i];

                // An unknown or empty id leaves itemInfo empty, shows the grey backing and writes
                // the placeholder text. A gem with config shows its name and first property.
                ItemInfo gemInfo = UtilsProp.GetItemInfo(gem, 0);
                PackItemInfo itemInfo = new PackItemInfo();
                if (gemInfo != null)
                {
                    itemInfo.itemId = gemInfo.strID;
                    itemInfo.quality = gemInfo.iColorLevel;
                    itemInfo.iconPath = UtilsProp.GetItemIconPath(gemInfo);
                } 

                GameObject goInst = CreateItemSlot(-140, RealHeight(addScroll) - totalHeight + 108 + tmpOffsetY, 0.5f, itemInfo, "gemSlot");

                //灰色框 - 无宝石
                Transform picBackTrans = goInst.transform.FindChild("itemFrame/backPic");
                // The backing is set on this clone only, so the shared template is not touched
                // here.
                if (picBackTrans != null)
                {
                    picBackTrans.gameObject.SetActive(gemInfo != null ? false : true);
                }

                // The slot contents are shown again after the backing is set.
                ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);

                if (addScroll)
                {
                    AddToList(goInst);
                }

                if (gemInfo != null)
                {


                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 137 + tmpOffsetY, 21, COLOR_RICE, TextManager.GetNameString(itemInfo.itemId), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.Vietnam)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 125 + tmpOffsetY, 16, COLOR_RICE, TextManager.GetNameString(itemInfo.itemId), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 116 + tmpOffsetY, 21, COLOR_RICE, TextManager.GetNameString(itemInfo.itemId), "LabelGemName", UIWidget.Pivot.TopLeft);
                    }
                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }

                    string propName = string.Empty;
                    string propValue = string.Empty;
                    List<object> allProps = UtilsProp.GetJewelBaseProperty(itemInfo.itemId);
                    if (allProps != null && allProps.Count > 0)
                    {
                        BasePackInfo prop = allProps[0] as BasePackInfo;

                        propName = TextManager.GetUIString(prop.ValueName);
                        propValue = UtilTools.StringBuilder("+", prop.ValueNum.ToString());
                    }

                    if (Language.LanguageVersion == Language.LanguageType.NorthAmerica
                        || Language.LanguageVersion == Language.LanguageType.Russia
                        || Language.LanguageVersion == Language.LanguageType.Thailand
                        || Language.LanguageVersion == Language.LanguageType.Indonesia)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 107 + tmpOffsetY, 21, COLOR_RICE, propName, "LabelGemProp", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                        label = CreateColorLabel(45, RealHeight(addScroll) - totalHeight + 107 + tmpOffsetY, 21, COLOR_RICE, propValue, "LabelGemPropValue", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.Vietnam)
                    {
                        label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 108 + tmpOffsetY, 16, COLOR_RICE, propName, "LabelGemProp", UIWidget.Pivot.TopLeft);
                    }
                    else
                    {
                        label = CreateColorLabel(38, RealHeight(addScroll) - totalHeight + 117 + tmpOffsetY, 21, COLOR_RICE, propName, "LabelGemProp", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                        label = CreateColorLabel(98, RealHeight(addScroll) - totalHeight + 117 + tmpOffsetY, 21, COLOR_RICE, propValue, "LabelGemPropValue", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                    }
                }
                else
                {
                    label = CreateColorLabel(-100, RealHeight(addScroll) - totalHeight + 122 + tmpOffsetY, 21, COLOR_GRAY, TextManager.GetUIString("UI17009"), "LabelGemDescription", UIWidget.Pivot.TopLeft);

                    if (addScroll)
                    {
                        AddToList(label.gameObject);
                    }
                }

                totalHeight += margin;
            }

            IncreaseHeight(totalHeight - 110, addScroll);

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        /// <summary>
        /// Shows the soul for the item's slot from the current role's equipment. Slot 11 skips the
        /// section entirely. An empty soul id, slot 0 or a non-worn item shows a grey placeholder
        /// taking 62 units after the heading; otherwise the soul's icon, name and properties take
        /// 65.
        /// </summary>
        private void InsertSoulinfoField(bool addScroll = false, bool isOnBody = true)
        {
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            int pos = UtilsProp.GetEquipPosition(eiInfo.strEquipType);

            if (pos == 11) //戒指和项链没有魂器
            {
                return;
            }

            // The soul id is read before the slot 0 check below, which then routes slot 0 to the
            // placeholder.
            string soulStr = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(pos);

            GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) + 75, m_ContentTitleFieldObj_2, "SoulTitle");
            if (addScroll)
            {
                AddToList(ContentTitleFieldInstObj2);
            }

            UILabel label = CreateColorLabel(0, RealHeight(addScroll) + 68, 21, COLOR_TITLE, TextManager.GetUIString("UI17008"), "SoulTitleName", UIWidget.Pivot.Top);
            if (addScroll)
            {
                AddToList(label.gameObject);
            }

            IncreaseHeight(42, addScroll);

            ItemInfo soulInfo = null;

            if (string.IsNullOrEmpty(soulStr) || pos == 0 || !isOnBody)
            {
                // Same template-backing switch as the gem placeholders, so later slot clones show
                // the backing too.
                m_PicBack.gameObject.SetActive(true);
                GameObject goInst = CreateOneObject(-140, RealHeight(addScroll) + 57, m_ItemslotObj, "soulSlot");
                ItemObjectShow.SingleItemShow(new PackItemInfo(), goInst.transform, 0, null);
                goInst.transform.localScale = Vector3.one * 0.5f;

                if (addScroll)
                {
                    AddToList(goInst);
                }

                label = CreateColorLabel(-100, RealHeight(addScroll) + 65, 21, COLOR_GRAY, TextManager.GetUIString("UI17010"), "LabelSoulName", UIWidget.Pivot.TopLeft);
                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                IncreaseHeight(62, addScroll);

                if (addScroll)
                {
                    ScrollSwallow();
                }
                return;
            }
            else
            { 
                // The config for the soul id is read directly, so a soul id must have a config
                // entry.
                soulInfo = UtilsProp.GetItemInfo(soulStr, 0);

                PackItemInfo itemInfo = new PackItemInfo();
                itemInfo.itemId = soulInfo.strID;
                itemInfo.quality = soulInfo.iColorLevel;
                itemInfo.iconPath = UtilsProp.GetItemIconPath(soulInfo);

                GameObject goInst = CreateOneObject(-140, RealHeight(addScroll) + 59, m_ItemslotObj, "soulSlot");
                ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);
                goInst.transform.localScale = Vector3.one * 0.5f;

                if (addScroll)
                {
                    AddToList(goInst);
                }

                // Trailing spaces are appended to the soul name before sizing.
                label = CreateColorLabel(-100, RealHeight(addScroll) + 80, 21, COLOR_BRIYELLOW, UtilTools.StringBuilder(TextManager.GetNameString(itemInfo.itemId), "    "), "LabelSoulName", UIWidget.Pivot.TopLeft);
                label.MakePixelPerfect();

                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                string propName = string.Empty;
                string propValue = string.Empty;
                List<object> allProps = UtilsProp.GetSoulBaseProperty(soulInfo.strID);
                if (allProps != null && allProps.Count > 0)
                {
                    // Properties run left to right from x -100. After each name and each value,
                    // the next x is the previous x plus the label width plus 10; for example, a
                    // name 60 wide and a value 30 wide put the value at -30 and the next name at
                    // 10.
                    int startX = -100;
                    for (int i = 0; i < allProps.Count; i++)
                    {
                        BasePackInfo prop = allProps[i] as BasePackInfo;

                        propName = TextManager.GetUIString(prop.ValueName);
                        propValue = UtilTools.StringBuilder("+", prop.ValueNum.ToString());

                        label = CreateColorLabel(startX, RealHeight(addScroll) + 55, 21, COLOR_BRIYELLOW, propName, "LabelSoulProp", UIWidget.Pivot.TopLeft);
                        // Sized again because CreateColorLabel sized the label before setting its
                        // text, and the width is read next.
                        label.MakePixelPerfect();
                        startX = startX + label.width + 10;

                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                        label = CreateColorLabel(startX, RealHeight(addScroll) + 55, 21, COLOR_BRIYELLOW, propValue, "LabelSoulPropValue", UIWidget.Pivot.TopLeft);
                        label.MakePixelPerfect();

                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }

                        startX = startX + label.width + 10;
                    }
                }

                // The filled soul row always takes 65 units, whatever the number of properties.
                IncreaseHeight(65, addScroll);

                if (addScroll)
                {
                    ScrollSwallow();
                }
            }
        }

        /// <summary>
        /// Other-role variant that reads the soul id from m_paramData[1]. Unlike
        /// InsertSoulinfoField it has no slot checks and always takes 65 units after the heading.
        /// </summary>
        private void InsertSoulinfoFieldByParam(bool addScroll = false)
        {
            if (m_paramData == null || m_paramData.Length == 0)
            {
                LogSystem.LogWarning("InsertSoulinfoFieldByParam need extra parm");
                return;
            }

            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            GameObject ContentTitleFieldInstObj2 = CreateOneObject(0, RealHeight(addScroll) + 75, m_ContentTitleFieldObj_2, "SoulTitle");
            if (addScroll)
            {
                AddToList(ContentTitleFieldInstObj2);
            }

            UILabel label = CreateColorLabel(0, RealHeight(addScroll) + 68, 21, COLOR_TITLE, TextManager.GetUIString("UI17008"), "SoulTitleName", UIWidget.Pivot.Top);
            if (addScroll)
            {
                AddToList(label.gameObject);
            }

            IncreaseHeight(42, addScroll);

            string soulStr = string.Empty;
            if (m_paramData.Length > 1 && m_paramData[1] is string)
            {
                 soulStr = (string)m_paramData[1];
            } 

            ItemInfo soulInfo = null;
            PackItemInfo itemInfo = new PackItemInfo();

            // An empty or unknown id leaves soulInfo null, which selects the grey backing and the
            // placeholder text.
            soulInfo = UtilsProp.GetItemInfo(soulStr, 0);
            if (soulInfo != null)
            {
                itemInfo.itemId = soulInfo.strID;
                itemInfo.quality = soulInfo.iColorLevel;
                itemInfo.iconPath = UtilsProp.GetItemIconPath(soulInfo);
            }

            GameObject goInst = CreateItemSlot(-140, RealHeight(addScroll) + 59, 0.5f, itemInfo, "soulSlot");

            //灰色框 - 无魂器
            Transform picBackTrans = goInst.transform.FindChild("itemFrame/backPic");
            if (picBackTrans != null)
            {
                picBackTrans.gameObject.SetActive(soulInfo != null ? false : true);
            }

            ItemObjectShow.SingleItemShow(itemInfo, goInst.transform, 0, null);

            if (addScroll)
            {
                AddToList(goInst);
            }

            if (soulInfo != null)
            {
                label = CreateColorLabel(-100, RealHeight(addScroll) + 80, 21, COLOR_BRIYELLOW, UtilTools.StringBuilder(TextManager.GetNameString(itemInfo.itemId), "    "), "LabelSoulName", UIWidget.Pivot.TopLeft);
                label.MakePixelPerfect();

                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                string propName = string.Empty;
                string propValue = string.Empty;
                List<object> allProps = UtilsProp.GetSoulBaseProperty(soulInfo.strID);
                if (allProps != null && allProps.Count > 0)
                {
                    int startX = -100;
                    for (int i = 0; i < allProps.Count; i++)
                    {
                        BasePackInfo prop = allProps[i] as BasePackInfo;

                        propName = TextManager.GetUIString(prop.ValueName);
                        propValue = UtilTools.StringBuilder("+", prop.ValueNum.ToString());

                        label = CreateColorLabel(startX, RealHeight(addScroll) + 55, 21, COLOR_BRIYELLOW, propName, "LabelSoulProp", UIWidget.Pivot.TopLeft);
                        label.MakePixelPerfect();
                        startX = startX + label.width + 10;

                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }
                        label = CreateColorLabel(startX, RealHeight(addScroll) + 55, 21, COLOR_BRIYELLOW, propValue, "LabelSoulPropValue", UIWidget.Pivot.TopLeft);
                        if (addScroll)
                        {
                            AddToList(label.gameObject);
                        }


                        startX = startX + label.width + 10;
                    }
                }
            }
            else
            {
                label = CreateColorLabel(-100, RealHeight(addScroll) + 65, 21, COLOR_GRAY, TextManager.GetUIString("UI17010"), "LabelSoulDescription", UIWidget.Pivot.TopLeft);

                if (addScroll)
                {
                    AddToList(label.gameObject);
                }
            }

            IncreaseHeight(65, addScroll);

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        //字段依次展示如果前面的字段没有数据则略过前面的字段
        private void InsertSaleinfoField(OPENTYPE opentype, bool addScroll = false)
        {
            // Closing section. It shows the strengthen cap or the wing text, then, when the item
            // has a non-negative sell price, a separator, an optional wing skill description and
            // the sell price with a coin sprite. It runs without scrolling in every layout, so it
            // is where an open scroll run gets closed.
            if (addScroll)
            {
                m_scrollPanel = ScrollPanelInstance;
            }
            else
            {
                ScrollDisconnect();
            }

            // Cloud and order stay -1 unless the open type sets them.
            int mCloud = -1;
            int mOrder = -1;

            // Bag and display use 1 and 1. Character and self display read TalismanCloud and
            // TalismanOrder from the current role. Other role takes m_paramData[2] and [3], which
            // must be boxed ints whenever more than three arguments are given.
            switch (opentype)
            {
                case OPENTYPE.PACKPANEL:
                    mCloud = 1;
                    mOrder = 1;

                    break;

                case OPENTYPE.CHARACTERPANEL:
                    ObjectManager.mRole.mDataObject.QueryPropInt( "TalismanCloud" , ref mCloud);
                    ObjectManager.mRole.mDataObject.QueryPropInt( "TalismanOrder" , ref mOrder);
                    break;

                case OPENTYPE.FORDISPLAY:
                    mCloud = 1;
                    mOrder = 1;

                    break;

                case OPENTYPE.SELFDISPLAY:
                    ObjectManager.mRole.mDataObject.QueryPropInt("TalismanCloud", ref mCloud);
                    ObjectManager.mRole.mDataObject.QueryPropInt("TalismanOrder", ref mOrder);

                    break;
                case OPENTYPE.OTHERROLEDISPLAY:
                    if (m_paramData != null && m_paramData.Length > 3)
                    {
                        mCloud = (int)m_paramData[2];
                        mOrder = (int)m_paramData[3];
                    }
                    break;
            }
            if (m_info != null)
            {
                // Non-wing items show the maximum strengthen level when it is above 0 and then
                // take 30 units. Wings show the UI600089 text, with a second line in Russian, and
                // also take 30. In both cases 15 more units follow.
                if (eiInfo.strEquipType != "Wing")
                {
                    int maxLV = EquipStrengthenConfiger.GetEquipStrenMaxLv(m_info.itemId, m_info.quality);

                    if (maxLV > 0)
                    {
                        // The max level is passed as the format argument of UI600084.
                        string tContent = TextManager.GetString("UI600084", maxLV);

                        UILabel tLabel ;

                        if (Language.LanguageVersion == Language.LanguageType.Korea 
                        || Language.LanguageVersion == Language.LanguageType.NorthAmerica)
                        {
                          tLabel = CreateColorLabel(0, RealHeight(addScroll) - 15, 18, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                        }
                        else if (Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.Vietnam)
                        {
                            tLabel = CreateColorLabel(0, RealHeight(addScroll) - 15, 16, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                            tLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                            tLabel.maxLineCount = 2;
                            tLabel.SetDimensions(320, 22);
                        }
                        else if (Language.LanguageVersion == Language.LanguageType.Thailand)
                        {
                            tLabel = CreateColorLabel(0, RealHeight(addScroll) - 15, 21, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                            tLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                            tLabel.maxLineCount = 2;
                            tLabel.SetDimensions(320, 22);
                        }
                        else if (Language.LanguageVersion == Language.LanguageType.Indonesia)
                        { 
                            tLabel = CreateColorLabel(0, RealHeight(addScroll) - 7, 16, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                            tLabel.SetDimensions(350, 36);
                            tLabel.maxLineCount = 2;
                            tLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                        }
                        else
                        {
                          tLabel = CreateColorLabel(0, RealHeight(addScroll) - 15, 21, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                        }

                        if (addScroll)
                        {
                            AddToList(tLabel.gameObject);
                        }

                        IncreaseHeight(30, addScroll);
                    }
                }
                else
                {
                    string tContent = TextManager.GetUIString("UI600089");

                    if (Language.LanguageVersion == Language.LanguageType.Korea)
                    {
                        CreateColorLabel(0, RealHeight(addScroll), 15, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                    }
                    else if (Language.LanguageVersion == Language.LanguageType.Russia)
                    {
                        string maxLevelText = TextManager.GetUIString("UI600090");
                        CreateColorLabel(0, RealHeight(addScroll) - 15, 18, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                        CreateColorLabel(0, RealHeight(addScroll) - 30, 18, COLOR_YELLOW, maxLevelText, "maxLvLabel", UIWidget.Pivot.Top);
                    }
                    else
                    {
                        CreateColorLabel(0, RealHeight(addScroll), 21, COLOR_YELLOW, tContent, "maxLvLabel", UIWidget.Pivot.Top);
                    }

                    IncreaseHeight(30, addScroll);
                }

                IncreaseHeight(15, addScroll);
            }

            // A negative sell price ends the section here, so no separator or price is drawn.
            if (eiInfo.iSellPrice < 0)
            {
                return;
            }
            InsertLine(RealHeight(addScroll), addScroll);

            bool moveFlag = false;
            int saleOffset = 0;         

            // Wings of quality 3 or more show the skill text for their cloud and order. A missing
            // skill or description pack logs and ends the section before the price.
            if (eiInfo.strEquipType == "Wing" && m_info.quality >= 3)
            {
                FaBaoSkillInfo sinfo = FaBaoConfigManager.GetFaBaoSkillInfo(eiInfo.strID, mCloud, mOrder);

                if (sinfo == null)
                {
                    LogSystem.LogWarning("ReadPropPack is faild " + eiInfo.strID + "mSkyLv" + mCloud + "mStepLv" + mOrder);
                    return;
                }

                PropPack currentPack = PropManager.GetSkillDescPropPack(sinfo.MagicSkillID);

                if (currentPack == null)
                {
                    LogSystem.LogWarning("ReadPropPack is faild " + sinfo.MagicSkillID);
                    return;
                }

                string content = ShowSkillDes(TextManager.GetUIString(sinfo.UIdes), currentPack, mCloud, mOrder);
                // A fixed 350 by 100 box with shrinking text keeps long descriptions inside the
                // reserved space.
                UILabel label = CreateColorLabel(-170, RealHeight(addScroll) - 15, 21, COLOR_RICE, content, "SaleLabel", UIWidget.Pivot.TopLeft, true, 350, 100);

                if(addScroll)
                {
                    AddToList(label.gameObject);
                }  

                moveFlag = true;
                // The price row then sits 135 units below the cursor and the section adds 160.
                // Without a skill description it sits 30 below and the section adds 75.
                saleOffset = 105;
            }
            else
            {
                moveFlag = false;
                saleOffset = 30;
            }

            if (moveFlag)
            {
                UILabel label = CreateColorLabel(-18, RealHeight(addScroll) - saleOffset - 30, 21, COLOR_RICE, UtilTools.StringBuilder(TextManager.GetUIString("UI17005"), eiInfo.iSellPrice.ToString()), "SaleLabel", UIWidget.Pivot.Center);

                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                UISprite tongqain1;
                if (Language.LanguageVersion == Language.LanguageType.Russia)
                {
                    tongqain1 = CreateSprite((int)(label.transform.localPosition.x + label.width - 80), RealHeight(addScroll) - saleOffset - 30, "tongqian", 1.0f);
                }
                else
                {
                    // The coin follows the price label: its x is the label's x plus its width plus
                    // 25, or minus 80 in Russian, and its size is forced to 35 by 35.
                    tongqain1 = CreateSprite((int)(label.transform.localPosition.x + label.width + 25), RealHeight(addScroll) - saleOffset - 30, "tongqian", 1.0f);
                }
                tongqain1.width = 35;
                tongqain1.height = 35;

                if (addScroll)
                {
                    AddToList(tongqain1.gameObject);
                }
            }
            else
            { 
                UILabel label = CreateColorLabel(-18, RealHeight(addScroll) - saleOffset, 21, COLOR_RICE, UtilTools.StringBuilder(TextManager.GetUIString("UI17005"), eiInfo.iSellPrice.ToString()), "SaleLabel", UIWidget.Pivot.Center);

                if (addScroll)
                {
                    AddToList(label.gameObject);
                }

                UISprite tongqain1;
                if (Language.LanguageVersion == Language.LanguageType.Russia)
                {
                    tongqain1 = CreateSprite((int)(label.transform.localPosition.x + label.width - 80), RealHeight(addScroll) - saleOffset, "tongqian", 1.0f);
                }
                else
                {
                    tongqain1 = CreateSprite((int)(label.transform.localPosition.x + label.width + 25), RealHeight(addScroll) - saleOffset, "tongqian", 1.0f);
                }
                tongqain1.width = 35;
                tongqain1.height = 35;

                if (addScroll)
                {
                    AddToList(tongqain1.gameObject);
                }
            }

            if (moveFlag)
            {
                IncreaseHeight(160, addScroll);
            }
            else
            {
                IncreaseHeight(75, addScroll);
            }

            if (addScroll)
            {
                ScrollSwallow();
            }
        }

        /// <summary>
        /// Fills the description format with {0} as cloud, {1} as order, then one red-wrapped value
        /// per pack key in enumeration order. For example, cloud 2, order 3 and two keys with
        /// values 10 and 20 give the arguments 2, 3, red 10 and red 20. An empty string is returned
        /// when the pack or its Keys is null.
        /// </summary>
        private string ShowSkillDes(string uistring, PropPack currentPack, int cloud, int order)
        {
            string currentStr = string.Empty;

            if (currentPack != null && currentPack.Keys != null)
            { 
                int propCount = currentPack.Keys.Count + 2;
                string[] formatArgs = new string[propCount];
                int index = 0;
                formatArgs[index++] = cloud.ToString();
                formatArgs[index++] = order.ToString();

                foreach (string item in currentPack.Keys)
                {
                    formatArgs[index] = LabelTool.RedString(currentPack.GetPropValue(item).ToString());
                    index++;
                }

                currentStr = string.Format(uistring, formatArgs);
            }

            return currentStr;
        }

        /// <summary>
        /// Centres the content vertically and sizes the frame around it. For example, a total
        /// height of -600 moves Content up 300, so it spans +300 to -300. The frame is then 396 by
        /// 610 at x 4, the close button goes to y 270 and the first tab button to y 212.
        /// </summary>
        private void FixUIFrame()
        {
            //中内容容器y轴偏移
            Vector3 contentInitPos = m_transCurContent.localPosition;
            contentInitPos.y -= Height / 2;

            m_transCurContent.localPosition = contentInitPos;

            //----------------------------------------
            //  生成outFrame，由于锚点在左下角，所以分上下进行对outFrame位置调整
            sp_outFrame = UnityEngine.Object.Instantiate(m_SpriteOuterFrame) as UISprite;
            // The frame is a child of the root, not of Content, so the shift above does not move
            // it. With a Center pivot, its height extends evenly up and down.
            sp_outFrame.gameObject.SetActive(true);

            sp_outFrame.name = "OuterFrame";

            sp_outFrame.transform.parent = m_transSelfPanel;
            sp_outFrame.transform.localScale = Vector3.one;

            sp_outFrame.pivot = UIWidget.Pivot.Center;

            Vector3 outFramePosition = Vector3.zero;
            outFramePosition.x = 4;
            outFramePosition.y = 0;
            outFramePosition.z = 0;

            sp_outFrame.transform.localPosition = outFramePosition;

            sp_outFrame.width = outFrameWidth;
            // The height adds 10 to the absolute content height. The first tab button sits 93
            // units below the frame's top edge.
            sp_outFrame.height = Mathf.Abs(Height) + 10;

            //功能按钮初始位置
            curTabBtnHeight = sp_outFrame.height / 2 - 93;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// 
        /// 公共方法 添加UI 区域
        /// 
        /// </summary> 
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public GameObject AddCloseBtn()
        {
            // Returns null before init, which leaves the outer view's close-button reference null.
            if (!init)
            {
                return null;
            }

            Transform goInst = UnityEngine.Object.Instantiate(m_CloseBtn) as Transform;
            goInst.gameObject.SetActive(true);

            goInst.name = "CloseBtn";
            goInst.parent = m_transSelfPanel;
            goInst.localScale = Vector3.one;

            Vector3 closeBtnPosition = Vector3.zero;
            closeBtnPosition.x = 158;
            // Placed at x 158, 35 units below the frame's top edge.
            closeBtnPosition.y = sp_outFrame.height / 2 - 35;
            closeBtnPosition.z = 0;

            goInst.localPosition = closeBtnPosition;

            return goInst.gameObject;
        }

        /// <summary>
        /// Clones the function button at x 178 and the current tab height, then lowers that height
        /// by 60 for the next button. The caption is the UI text for tabName, and the order of
        /// calls is the top-to-bottom order.
        /// </summary>
        public GameObject AddTabBtn(string tabName)
        {
            if (!init)
            {
                return null;
            }

            GameObject goInst = UnityEngine.Object.Instantiate(m_FunctionbtnObj) as GameObject;
            goInst.SetActive(true);

            goInst.name = "TabBtn";
            goInst.transform.parent = m_transSelfPanel;
            goInst.transform.localScale = Vector3.one;

            Vector3 FunctionbtnPosition = Vector3.zero;
            FunctionbtnPosition.x = 178;
            FunctionbtnPosition.y = curTabBtnHeight;
            FunctionbtnPosition.z = 0;

            goInst.transform.localPosition = FunctionbtnPosition;

            curTabBtnHeight -= 60;

            Transform label = goInst.transform.FindChild("Label");
            UILabel funcLabel = label.GetComponent<UILabel>();
            if (funcLabel != null)
            {
                funcLabel.text = TextManager.GetUIString(tabName);
            }

            return goInst;
        }

        /// <summary>
        /// Shifts the root by offset plus a fixed 240 in x. EquipmentComparison chooses its offsets
        /// with that 240 included.
        /// </summary>
        public void AddOffset(Vector3 offset)
        {
            if (!init)
            {
                return;
            }

            Vector3 offsetPos = Vector3.zero;
            offsetPos.x = 240;
            offsetPos.y = 0;
            offsetPos.z = 0;

            m_transSelfPanel.localPosition = m_transSelfPanel.localPosition + offset + offsetPos;
        }

        /// <summary>
        /// Replaces only the x coordinate; the call is ignored before init.
        /// </summary>
        public void SetLocalPositionX(float x)
        {
            if (!init)
            {
                return ;
            }

            Vector3 offsetPos = m_transSelfPanel.localPosition;
            offsetPos.x = x;
            m_transSelfPanel.localPosition = offsetPos;
        }

        /// <summary>
        /// Replaces only the y coordinate; AlignYAxis uses it to line panels up.
        /// </summary>
        public void SetLocalPositionY(float y)
        {
            if (!init)
            {
                return;
            }

            Vector3 offsetPos = m_transSelfPanel.localPosition;
            offsetPos.y = y;
            m_transSelfPanel.localPosition = offsetPos;
        }

        /// <summary>
        /// Reads the frame created by FixUIFrame, so it is valid only after a completed InitPanel.
        /// </summary>
        public int OuterFrameHeight
        {
            get
            {
                return sp_outFrame.height;
            }
        }

        ////////////////////////////////////////////////  creating layout   //////////////////////////////////////////////////

        private void CreatePackPanelStyle(PackItemInfo info)
        {
            // Bag layout. Title and icon stay fixed, with the icon block comparing battle power
            // against the worn item. Base, extra, soul and gem share one scroll run, which the
            // sale section closes. Soul and gem are drawn as not worn, so they show placeholders.
            InsertTitle();
            InsertIconField(true);
            InsertBasePropField(false, true);
            InsertExtraPropField(true);
            InsertSoulinfoField(true, false);
            InsertGeminfoField(true, false);
            InsertSaleinfoField(OPENTYPE.PACKPANEL);
        }

        private void CreateCharacterPanelStyle(PackItemInfo info)
        {
            // Character layout. The worn slot's strengthen level appears in the title and base
            // properties, and soul and gem show the slot's real contents; there is no battle-power
            // comparison.
            InsertTitle( true);
            InsertIconField();
            InsertBasePropField( true, true);
            InsertExtraPropField( true);
            InsertSoulinfoField( true, true);
            InsertGeminfoField( true, true);
            InsertSaleinfoField(OPENTYPE.CHARACTERPANEL);
        }

        private void CreateDisplayStyle(PackItemInfo info)
        {
            // Display layout: the same sections as the bag layout, without the comparison in the
            // icon block.
            InsertTitle();
            InsertIconField();
            InsertBasePropField( false, true);
            InsertExtraPropField( true);
            InsertSoulinfoField(true, false);
            InsertGeminfoField( true, false);
            InsertSaleinfoField(OPENTYPE.FORDISPLAY);
        }

        private void CreateSelfDisplayStyle(PackItemInfo info)
        {
            // Self display: the same sections as the character layout, with self-display sale
            // data.
            InsertTitle( true);
            InsertIconField();
            InsertBasePropField( true, true);
            InsertExtraPropField( true);
            InsertSoulinfoField(true, true);
            InsertGeminfoField(true, true);
            InsertSaleinfoField(OPENTYPE.SELFDISPLAY);
        }

        private void CreateOtherRoleDisplayStyle(PackItemInfo info)
        {
            // Other-role layout. Title, base properties, soul and gems come from the caller's
            // extra arguments instead of the current role.
            InsertTitleByParm();
            InsertIconField();
            InsertBasePropFieldByParam(true);
            InsertExtraPropField(true);
            Show_soul_gem_InfoByParam(info); 
            InsertSaleinfoField(OPENTYPE.OTHERROLEDISPLAY);
        }

        private void Show_soul_gem_InfoByParam(PackItemInfo info)
        {
            if (info != null)
            {
                // Items that ItemManager reports as FaBao get no soul section, and their gem
                // section is drawn 14 units lower.
                if (!ItemManager.IsFaBao(info.itemId))
                {
                    InsertSoulinfoFieldByParam(true);
                    InsertGeminfoFieldByParam(true);
                }
                else
                {
                    InsertGeminfoFieldByParam(true, true);
                }
            }
        }

        /// <summary>
        /// Applies to bag tooltips only. When an item is worn in the same slot, this panel moves
        /// right and a second TipPanelObject for the worn item, built with the character layout, is
        /// placed to the left. With a 396-wide frame, this root goes from -240 to -240 + 202 + 240
        /// = 202, and the worn item's root from 200 to 200 - 639 + 240 = -199.
        /// </summary>
        private void EquipmentComparison(PackItemInfo info, OPENTYPE openType)
        {
            if (!init)
            {
                return;
            }

            if (openType == OPENTYPE.PACKPANEL)
            {
                EquipItemInfo equipItem = ItemManager.GetEquipItemInfo(info.itemId);

                if (equipItem == null)
                {
                    LogSystem.LogWarning("item info error");
                    return;
                }

                int pos = UtilsProp.GetEquipPosition(equipItem.strEquipType);

                // Slot 0 means no comparable slot, so the comparison is skipped with a warning.
                if (pos == 0)
                {
                    LogSystem.LogWarning("equip index is 0!");
                    return;
                }

                PackItemInfo otherEquip = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(pos);

                if (otherEquip == null)
                {
                    return;
                }

                Vector3 offsetPos = Vector3.zero;
                offsetPos.x = sp_outFrame.width / 2 + 4;
                offsetPos.y = 0;
                offsetPos.z = 0;
                AddOffset(offsetPos);

                // The worn-item panel shares the parent and job and registers its own root in the
                // static list. Its type is CHARACTERPANEL, so it builds no further comparison, and
                // it gets no buttons, because the outer view adds them only to the first panel.
                TipPanelObject panelOb = new TipPanelObject();
                panelOb.InitTipPanelObject(m_transMain, m_Job, otherEquip, OPENTYPE.CHARACTERPANEL);

                offsetPos.x = -sp_outFrame.width / 2 - 441;
                offsetPos.y = 0;
                offsetPos.z = 0;
                panelOb.AddOffset(offsetPos);

                //对比装备文字
                UISprite dpzbContrast = CreateSprite(-264, -24, "dangqianjineng", 0.7f);
                // Caption sprite at 0.7 scale and depth 15, placed in this panel's Content at x
                // -264, left of this panel's centre.
                dpzbContrast.depth = 15;
                AddToList(dpzbContrast.gameObject);              
            }
        }

        /// <summary>
        /// Lines up the top edges of frames that are centred on their roots. The tallest keeps y 0,
        /// and each other panel moves up by half the height difference; for example, heights 610
        /// and 410 put the shorter panel at y 100, so both tops sit at 305. Every panel must be
        /// initialized, since frame heights are read.
        /// </summary>
        public static void AlignYAxis(params TipPanelObject[] panels)
        {
            if (panels == null || panels.Length == 0)
            {
                return ;
            }

            TipPanelObject maxPanel = panels[0];
            for ( int i = 0; i < panels.Length; i++)
            {
                if (panels[i].OuterFrameHeight > maxPanel.OuterFrameHeight)
                {
                    maxPanel = panels[i];
                }
            }

            for (int i = 0; i < panels.Length; i++ )
            {
                if (panels[i] == maxPanel)
                {
                    panels[i].SetLocalPositionY(0);
                }
                else
                {
                    panels[i].SetLocalPositionY((maxPanel.OuterFrameHeight - panels[i].OuterFrameHeight) / 2);
                }
            }
        }

        /// <summary>
        /// 滚动拖动箭头显示
        /// </summary>
        private class ScrollDragArrowInfo
        {
            /// <summary>
            /// Arrow sprite rotated to show the scroll direction; it stays null when construction
            /// stopped early.
            /// </summary>
            UISprite arrowTip;
            /// <summary>
            /// Current arrow direction. It starts false, so the SetArrowDown call in the
            /// constructor applies the rotation.
            /// </summary>
            bool     isDown;
            /// <summary>
            ///  初始化，用于同传一个ui
            /// </summary>
            /// <param name="sp">箭头</param>
            /// <param name="sv">内容</param>
            /// <param name="dsv">拖动区</param>
            public ScrollDragArrowInfo(UISprite sp, UIScrollView sv, UIDragScrollView dsv)
            {
                // When any part is missing, nothing is stored or subscribed, and the arrow keeps
                // the orientation it was created with.
                if (sp == null || sv == null || dsv == null)
                {
                    LogSystem.LogWarning("Equipmenttipspanel :: ScrollDragArrowInfo component null");
                    return;
                }

                arrowTip = sp;
                arrowTip.SetDimensions(22, 18);
                sp.depth = 22;

                SetArrowDown();
                // From here on, drags and the scroll view's top and bottom edge events set the
                // arrow's direction.
                dsv.onDragDelegate += OnDrag;
                sv.OnTopEdge += OnTopEdgeEvent;
                sv.OnBottomEdge += OnBottomEdgeEvent;
            }

            /// <summary>
            ///  箭头朝上
            /// </summary>
            private void SetArrowUp()
            {
                // Skips the work when the arrow already points up.
                if ( !isDown )
                {
                    return;
                }
                
                if (arrowTip != null)
                {
                    Vector3 tv = Vector3.zero;
                    tv.x = 0;
                    tv.y = 0;
                    tv.z = 0;
                    // Euler angles of zero are the up orientation; SetArrowDown uses z 180 for
                    // down.
                    arrowTip.transform.eulerAngles = tv;
                }

                isDown = false;
            }

            /// <summary>
            /// 箭头朝下
            /// </summary>
            private void SetArrowDown()
            {
                // Skips the work when the arrow already points down.
                if (isDown)
                {
                    return;
                }

                if (arrowTip != null)
                {
                    Vector3 tv = Vector3.zero;
                    tv.x = 0;
                    tv.y = 0;
                    tv.z = 180;
                    arrowTip.transform.eulerAngles = tv;
                }

                isDown = true;
            }

            private void OnDrag(Vector2 delta)
            {
                // A positive y drag points the arrow down and a negative one points it up; a zero
                // y delta leaves it as it is.
                if( delta.y > 0 )
                {
                    SetArrowDown();
                }
                else if( delta.y < 0 )
                {
                    SetArrowUp();
                }
            }

            /// <summary>
            /// Reaching the top edge points the arrow down, and reaching the bottom edge points it
            /// up.
            /// </summary>
            private void OnTopEdgeEvent()
            {
                SetArrowDown();
            }

            private void OnBottomEdgeEvent()
            {
                SetArrowUp();
            }

            /// <summary>
            ///  展示
            /// </summary>
            public void OnShow()
            {
            }
        }
    }

   }
