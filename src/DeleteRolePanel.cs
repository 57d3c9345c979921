/// <summary>
/// A popup that asks the player to re-enter account name and password before a named character is
/// deleted. OnStart finds the buttons and inputs by child name, and SetDeleteRoleName must run
/// before a confirm click so the request carries the right name. On confirm, the entries are
/// checked against the account name saved in PlayerPrefs and the password held by ConnectStage. A
/// match sends the delete request and hides the panel; otherwise a prompt appears. Cancel returns
/// to the role-choice panel and hides this one.
/// </summary>
public class DeleteRolePanel : IView {

    public const string KeyUserName = "UserName";
    public const string KeyPassword = "Password";
   
    private UIButton mBtnSureDelete;
    private UIButton mBtnCancelDelete;

    private UIInput mInputUserName;
    private UIInput mInputPassword;

    /// <summary>
    /// Stays empty until SetDeleteRoleName is called, and that value is what DeleteRole receives.
    /// </summary>
    private string mstrDeleteRoleName = string.Empty;

    public DeleteRolePanel()
        : base("DeleteRolePanel")
    {
        isPop = true;
        isSound = false;
    }

    public override void OnStart()
    {
        mBtnSureDelete = GetChild<UIButton>("SureDelete");
        mBtnCancelDelete = GetChild<UIButton>("CancelDelete");

        mInputUserName = GetChild<UIInput>("AccountInput");
        mInputPassword = GetChild<UIInput>("PasswordInput");

    }

    public override void OnShow()
    {


    }

    public override void OnHide()
    {

    }

    public void SetDeleteRoleName(string strDeleteRoleName)
    {
        mstrDeleteRoleName = strDeleteRoleName;
    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (sender == mBtnSureDelete.gameObject)
        {
            string stiUser = mInputUserName.value;
            string strPwd = mInputPassword.value;

            // If either field is empty, nothing is sent. The prompt has no OK callback, so the
            // panel stays as it is.
            if(stiUser.Length == 0 || strPwd.Length == 0)
            {
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 5;
                data.title = TextManager.GetUIString("UI00031");
                data.content = TextManager.GetString("ErrorCode51002");
                data.style = PromptType.Style.OK;
            
                GUIManager.ShowView<SystemPrompt>(data);
            }
            else
            {
                // If no name was ever saved, the empty default can never equal the input, which is
                // already known to be non-empty.
                string userName = UnityEngine.PlayerPrefs.GetString(KeyUserName, string.Empty);
                string pwd = ConnectStage.Password;
            
                // Both values use exact, case-sensitive string equality.
                if(userName == stiUser && pwd == strPwd)
                {
                    Instance.Get<Game>().mGameSender.DeleteRole(mstrDeleteRoleName);
                
                    Hiding();
                }
                else
                {
                    PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    data.layer = 5;
                    data.title = TextManager.GetUIString("UI00031");
                    data.content = TextManager.GetString("ErrorCode51002");
                    data.style = PromptType.Style.OK;
                    data.callback_ok = OnPromptTypeOk;
                
                    GUIManager.ShowView<SystemPrompt>(data);
                    SystemWaitPanel.End();
                }
            }
        }else if(sender == mBtnCancelDelete.gameObject)
        {
            // The role-choice panel is only reshown if it already exists, but this panel hides
            // either way.
            ChooseRolePanel view = GUIManager.GetView<ChooseRolePanel>("ChooseRolePanel");
            if (view != null)
            {
                LoginStage.OnDestroyExplain();

                GUIManager.ShowView<ChooseRolePanel>();
                
            }
            
            Hiding();
        }
    }
    /// <summary>
    /// Pressing OK on the mismatch prompt closes it and shows this panel again so the player can
    /// retry.
    /// </summary>
    void OnPromptTypeOk(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
        GUIManager.ShowView<DeleteRolePanel>();
    }
    public override void OnDestroy()
    {
        mBtnSureDelete = null;
        mBtnCancelDelete = null;

        mInputUserName = null;
        mInputPassword = null;
        
        base.OnDestroy();
    }
}
