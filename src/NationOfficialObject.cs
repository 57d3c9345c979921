using System.Collections.Generic;
using System.Text;

using SysUtils;

using UnityEngine;

public class NationOfficialObject : SubUIObject
{
    /// <summary>
    /// Holds one official's name, slot index, job and sex. Job and sex use -1 for "unset", so a
    /// freshly built or cleared instance reports NULL.
    /// </summary>
    public class OfficialData
    {
        public string name;
        public int officail;
        public int job;
        public int sex;
        public OfficialData()
        {  
            name = string.Empty;
           
            job = -1;
            sex = -1;
        }

        /// <summary>
        /// Resets name, job and sex but keeps officail, so a cleared slot still knows which
        /// position it stands for.
        /// </summary>
        public void Clear()
        {
            name = string.Empty;
           
            job = -1;
            sex = -1;
        }

        /// <summary>
        /// True when job or sex is negative or the name is null or empty; only data passing all
        /// three checks is drawn or offered in the role menu.
        /// </summary>
        public bool NULL
        {
            get
            {
                if (job < 0 || sex < 0)
                    return true;
                if (string.IsNullOrEmpty(name))
                    return true;
                return false;
            }
        }
    }

    // button
    private bool bKing;
    private bool bKingObject;
    private bool hasOfficial;
    // player infomation
    private UISprite icon;
    private UILabel name;
    // Parent panel
    private NationInfoInformation panel;
    // data 
    private OfficialData data;

    /// <summary>
    /// king is taken to mean the viewer can appoint, and kingObject marks this slot as the king's
    /// own; the two together decide whether empty slots accept input and whether Recall is offered.
    /// </summary>
    public NationOfficialObject(GameObject go, int official, bool king = false,bool kingObject = false):base(go)
    {
        bKing = king;
        bKingObject = kingObject;
        if (data == null)
            data = new OfficialData();
        data.officail = official;
    }
	// On Start View
    public override void OnStart()
    {
        icon = GetChild<UISprite>("icon");
        name = GetChild<UILabel>("name");

        // The slot stays hidden until OnShow or OnUpdate activates it.
        Active = false;
    }
	// On Destroy
    public override void OnDestroy()
    {
        icon = null;
        name = null;
    }
    // On Click View
    public override bool OnClick(GameObject go)
    {
        // Any click on the icon is reported as handled, even when it leads to no action; clicks
        // elsewhere return false so other handlers can take them.
        if (icon != null && go == icon.gameObject)
        {
            if (data != null)
            {
                if (!data.NULL)
                {
                    PopRoleTips();
                }
                else
                {
                    // An empty slot opens the parent's input view only for a king viewer on a
                    // non-king slot, and only after OnShow has set the panel.
                    if (bKing)
                    {
                        if (!bKingObject)
                        {
                            if (panel != null)
                                panel.OpenInputView(data);
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }
    // On Show View
    public override void OnShow(params object[] args)
    {
        if (!Active)
            Active = true;

        // Exactly one argument is expected, the parent panel; any other count blanks the slot
        // instead.
        if (args == null || args.Length != 1)
        {
            ToDoErrorData();
            return;
        }
        panel = args[0] as NationInfoInformation;
        DisPlayOfficialInfo();
    }
	// On Update View
    public override void OnUpdate(params object[] args)
    {
        if (!Active)
            Active = true;

        if (args == null || args.Length != 1)
        {
            ToDoErrorData();
            return;
        }
        // A non-OfficialData argument keeps the previous data, which is then redrawn.
        OfficialData valueData = args[0] as OfficialData;
        if (valueData != null)
            data = valueData;
        DisPlayOfficialInfo();
    }
    // On Hide View
    public override void OnHide()
    {
        Active = false;
    }
    private void DisPlayOfficialInfo()
    {
        if (data.NULL)
        {
            ToDoErrorData();
            return;
        }
        // Model info is looked up by job and sex; a null result means the pair is unknown, and the
        // slot is blanked.
        ModelInfo pInfo = RoleConfigManager.GetModelInfo(data.job, data.sex);
        if (pInfo == null)
        {
            ToDoErrorData();
            return;
        }
        if (icon != null)
        {
            // Two portraits per job: iSex 1 uses index iJob*2-1 and any other sex uses iJob*2, so
            // iJob 3 gives index 5 or 6 after the "pic_" prefix.
            if (pInfo.iSex == 1)
            {
                icon.spriteName = UtilTools.StringBuilder("pic_", pInfo.iJob * 2 - 1);
            }
            else
            {
                icon.spriteName = UtilTools.StringBuilder("pic_", pInfo.iJob * 2);
            }
        }
        if (name != null)
        {
            name.text = data.name;
        }
    }

    /// <summary>
    /// Blanks both widgets and clears the data, so a later click sees NULL data and treats the slot
    /// as empty.
    /// </summary>
    private void ToDoErrorData()
    {
        if (name != null)
            name.text = string.Empty;

        if (icon != null)
            icon.spriteName = string.Empty;

        if(data != null)
            data.Clear();
    }
    // 右边菜单栏
    private void PopRoleTips()
    {
        // The first three entries are always present; the fourth, bound to Recall, is added only
        // for a king viewer on a non-king slot.
        List<SystemBtnItem> vList = new List<SystemBtnItem>();

        vList.Add(new SystemBtnItem(TextManager.GetUIString("UI20345"), new SystemBtnItem.CallFunction(OnButtonClick2Look), data));
        vList.Add(new SystemBtnItem(TextManager.GetUIString("UI20346"), new SystemBtnItem.CallFunction(OnButtonClick2Chat), data));
        vList.Add(new SystemBtnItem(TextManager.GetUIString("UI10050"), new SystemBtnItem.CallFunction(OnButtonClickAddFriend), data));
        if (bKing)
        {
            if (!bKingObject)
            {
                vList.Add(new SystemBtnItem(TextManager.GetUIString("UI15115"), new SystemBtnItem.CallFunction(OnButtonClick2Recall), data));
            }
        }

        Information vInfo = null;
        // The nation comes from the local role when it exists and is 0 otherwise.
        if (ObjectManager.mRole != null)
            vInfo = new Information(data.name, ObjectManager.mRole.Nation, 0, string.Empty, data.sex, data.job, true);
        else
            vInfo = new Information(data.name, 0, 0, string.Empty, data.sex, data.job, true);
        // The list view is opened only if absent, and CallViewFunc then hands the list and info to
        // ReqPopRoleTips once the view is available.
        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }
        GUIManager.CallViewFunc<SystemBtnList>(ReqPopRoleTips, vList, vInfo);
    }

    /// <summary>
    /// Expects args[0] as the button list and args[1] as the Information; the list is set before
    /// the info is shown.
    /// </summary>
    public void ReqPopRoleTips(IView pView, params object[] args)
    {
        SystemBtnList pSublist = pView as SystemBtnList;

        if (pSublist != null && args.Length > 1)
        {
            List<SystemBtnItem> vList = null;
            Information vInfo = null;
            vList = (List<SystemBtnItem>)args[0];
            vInfo = (Information)args[1];
            if (vList != null && vInfo != null)
            {
                pSublist.SetButtonList(vList);
                pSublist.ShowInfo(vInfo);
            }
        }
    }

    /// <summary>
    /// Each handler returns early when data is null and uses the OfficialData stored in the button
    /// item, not the field.
    /// </summary>
    private void OnButtonClick2Look(object oData = null)
    {
        if (data == null)
            return;

        OfficialData vData = oData as OfficialData;
        if (vData == null)
            return;

        ThirdRoleViewPanel.LookOthers(vData.name, vData.job);
    }

    private void OnButtonClickAddFriend(object oData = null)
    {
        if (data == null)
            return;

        OfficialData vData = oData as OfficialData;
        if (vData == null)
            return;

        // Sends the friend request as a custom message carrying the name in wide-string form.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 1, WideString.ToWideString(vData.name), 0);
    }

    private void OnButtonClick2Chat(object oData = null)
    {
        if (data == null)
            return;

        OfficialData vData = oData as OfficialData;
        if (vData == null)
            return;

        // Opens the chat panel on the whisper tab if absent, then ReqSetWhisperName fills in the
        // target name.
        if (!GUIManager.HasView<ChatPanel>())
        {
            GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
        }
        GUIManager.CallViewFunc<ChatPanel>(ReqSetWhisperName,vData.name);
    }

    public void ReqSetWhisperName(IView pView, params object[] args)
    {
        ChatPanel pSubPanel = pView as ChatPanel;

        if (pSubPanel != null && args.Length > 0)
        {
            string vName = string.Empty;
            vName = (string)args[0];
            pSubPanel.SetWhisperName(vName);
        }
    }
    private void OnButtonClick2Recall(object oData = null)
    {
        if (data == null)
            return;

        OfficialData vData = oData as OfficialData;
        if (vData == null)
            return;
        // Recall is requested by name only.
        NationInfoManager.RecallNationOfficialByName(vData.name);
    }
}
