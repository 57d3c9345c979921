/*
 * Shows another player's role, pet, mount and wing pages for the rank list. LookOthers opens the
 * panel with a name and job. OnShow registers custom callback 24, selects tab 0 and shows the role
 * page with that name and job. Tab touches hand the same name and job to the matching container's
 * OnShow. Server callbacks are routed by their command value to that container's OnUpdate. OnHide
 * hides every container, resets the tab state and unregisters the callback.
 */
using UnityEngine;

/// <summary>
/// 他人查看面板-排行榜用
/// </summary>
public class ThirdRoleViewPanel : IView
{
    /// <summary>
    /// Each container stays null when its child object is not found, so every use is null-checked.
    /// </summary>
    private ThirdRoleInfoContainer roleInfo = null;
    private ThirdRolePetContainer pet = null;
    private ThirdRoleMountContainer mount = null;
    private ThirdRoleWingContainer wing = null;

    private UISprite closedBtn = null;
    private SingleSelectionButton single = null;

    /// <summary>
    /// Values count up from 1, so RANK_LIST_PLAYER is 9, PET 10, RIDE 11 and WING 12. OnCallBack
    /// casts a received integer to this enum and handles only these four.
    /// </summary>
    public enum SNS_DATA_Em
    {
        SNS_DATA_REQUEST_FROM_NA = 1,
        SNS_DATA_REQUEST_FORM_RANK_LIST,                    //获取排行榜信息 
        SNS_DATA_REQUEST_FORM_CHAT,                            //聊天  
        SNS_DATA_REQUEST_FORM_FRIEND_UPDATE,     //界面更新
        SNS_DATA_REQUEST_FORM_FRIEND_BLACK,            //删除黑名单
        SNS_DATA_REQUEST_FORM_FRIEND_FIND,           //搜索
        SNS_DATA_REQUEST_FORM_NATION_OFFICIAL,     //国家官员排行榜
        SNS_DATA_REQUEST_FORM_ADD_FRIEND_APPLY, //接受添加好友请求
        SNS_DATA_REQUEST_FORM_RANK_LIST_PLAYER,	                //查看排行人物面板
        SNS_DATA_REQUEST_FORM_RANK_LIST_PET,    	                //查看排行宠物面板
        SNS_DATA_REQUEST_FORM_RANK_LIST_RIDE,    	                //查看排行坐骑面板
        SNS_DATA_REQUEST_FORM_RANK_LIST_WING,    	                //查看排行翎羽面板
    }

    /// <summary>
    /// Being private, only LookOthers can build the argument that OnShow recognises.
    /// </summary>
    private class RoleInfo
    {
        public string name;
        public int    job;
        public RoleInfo(string name, int job)
        {
            this.name = name;
            this.job  = job;
        }
    }

    private string others = null;
    private int job = 0;
    /// <summary>
    /// Index of the tab last shown; -1 means none, so the next OnTouch is never skipped.
    /// </summary>
    private int current = -1;

    public ThirdRoleViewPanel():base("ThirdRoleViewPanel")
    {
        isPop                = true;
        isShowBlackBg        = true;
        bAdaptUIZ            = true;
        MODEL_Z              = 600;
    }

    public static void LookOthers(string name, int job)
    {
        // An empty or null name opens nothing.
        if (string.IsNullOrEmpty(name)) return;

        RoleInfo roleInfo = new RoleInfo(name, job);

        // Any open instance is destroyed before ShowView, so the panel is shown anew for the new
        // target.
        if (GUIManager.HasView<ThirdRoleViewPanel>())GUIManager.DestroyView<ThirdRoleViewPanel>();
        GUIManager.ShowView<ThirdRoleViewPanel>(roleInfo);
    }

    public override void OnStart()
    {
        closedBtn = GetChild<UISprite>("CloseButton");

        GameObject roleGo = GetChild("OtherRoleInfoPanel");
        if (roleGo != null) roleInfo = new ThirdRoleInfoContainer(roleGo);

        GameObject petGo = GetChild("PetPanel");
        if (petGo != null) pet = new ThirdRolePetContainer(petGo);

        GameObject mountGo = GetChild("MountsPanel");
        if (mountGo != null) mount = new ThirdRoleMountContainer(mountGo);

        GameObject wingGo = GetChild("WingPanel");
        if (wingGo != null) wing = new ThirdRoleWingContainer(wingGo);

        single = GetChild<SingleSelectionButton>("tab");
        if (single != null)
        {
            single.Init(false, null);
            single.touchEvent = OnTouch;
        }
    }

    public override void OnDestroy()
    {
        if (roleInfo != null) roleInfo.OnDestroy();
        if (pet != null) pet.OnDestroy();
        if (mount != null) mount.OnDestroy();
        if (wing != null) wing.OnDestroy();

        if (single != null)
        {
            single.touchEvent = null;
            single            = null;
        }

        closedBtn = null;
    }

    public override void OnShow(object arge)
    {
        // Paired with the unregister of id 24 in OnHide.
        CustomSystem.RegistCustomCallback(24, OnCallBack);

        // A null argument hides the panel; the cast below then yields null, so nothing else runs.
        if (arge == null) Hiding();

        RoleInfo data = arge as RoleInfo;
        if (data != null)
        {
            others  = data.name;
            job     = data.job;
            // Reset so that OnTouch(0) passes its same-index guard even if tab 0 was shown last
            // time.
            current = -1;

            if (single != null)
            {
                // The tab is activated and OnTouch is also called directly to show the role page.
                single.Active(0);
                OnTouch(0, null);
            }
        }
    }

    public override void OnHide()
    {
        if (roleInfo != null) roleInfo.OnHide();
        if (pet      != null) pet.OnHide();
        if (mount    != null) mount.OnHide();
        if (wing     != null) wing.OnHide();

        // Clears the shared static ThirdBase.current alongside this panel's own tab index.
        ThirdBase.current = null;
        current           = -1;

        CustomSystem.UnRegistCustomCallback(24, OnCallBack);
    }

    /// <summary>
    /// The close button is checked first; then containers are asked in order, and the first that
    /// returns true consumes the click.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closedBtn.gameObject)
        {
            Hiding();
            return;
        }

        if (roleInfo != null && roleInfo.OnClick(sender)) return;
        if (pet      != null && pet.OnClick(sender))      return;
        if (mount    != null && mount.OnClick(sender))    return;
        if (wing     != null && wing.OnClick(sender))     return;
    }

    private void OnTouch(int index, GameObject go)
    {
        // Touching the already shown tab does nothing.
        if (current == index) return;

        current = index;

        // Index 0 is role, 1 pet, 2 mount and 3 wing. Any other index only updates current.
        switch (index)
        {
            case 0: { if (roleInfo != null) roleInfo.OnShow(new object[] { others, job }); break; }
            case 1: { if (pet      != null) pet.OnShow     (new object[] { others, job }); break; }
            case 2: { if (mount    != null) mount.OnShow   (new object[] { others, job }); break; }
            case 3: { if (wing     != null) wing.OnShow    (new object[] { others, job }); break; }
        }
    }

    private void OnCallBack(SysUtils.VarList args)
    {
        // The command is read from element 2. For example, a value of 10 casts to RANK_LIST_PET
        // and goes to pet.OnUpdate with the whole list. Any other command is ignored.
        SNS_DATA_Em cmd = (SNS_DATA_Em)args.GetInt(2);
        switch (cmd)
        {
            case SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_PLAYER: { if (roleInfo != null) roleInfo.OnUpdate(new object[] { args }); break; }
            case SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_PET:    { if (pet      != null) pet.OnUpdate     (new object[] { args }); break; }
            case SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_RIDE:   { if (mount    != null) mount.OnUpdate   (new object[] { args }); break; }
            case SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_WING:   { if (wing     != null) wing.OnUpdate    (new object[] { args }); break; }
        }
    }
}
