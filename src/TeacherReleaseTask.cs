/*
 * Offers two ways to release a task for the uid passed to OnShow, one paid in copper and one in
 * silver, showing each cost from TeacherAndPupilRela. Each release button calls ReleaseTask, which
 * checks the player's ingots only for the silver option. When they fall short it shows a system
 * prompt whose confirm action opens the shop; otherwise it sends the release request.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TeacherReleaseTask : IView
{
    private UISprite mclosedBtn;
    private UILabel mcost1;
    private UIButton mRelease1;
    private UILabel mcost2;
    private UIButton mRelease2;
    private string uid; 
    public TeacherReleaseTask() : base("TeacherReleaseTask")
    {
        this.isEffect = true;
        this.isPop = true;   
    }
    public override void OnStart()
    {
        this.mclosedBtn = GetChild<UISprite>("closedBtn");     
        this.mcost1 = GetChild<UILabel>("Item1/cost");
        mRelease1 = GetChild<UIButton>("Item1/Release");
        mcost2 = GetChild<UILabel>("Item2/cost");
        mRelease2 = GetChild<UIButton>("Item2/Release");
    }
    public override void OnShow(object args)
    {
        // uid is null if the argument is not a string; it is sent unchanged with the release
        // request.
        uid = args as string;
        if(mcost1 != null)
            mcost1.text = TeacherAndPupilRela.GetTaskReleaseCost(MoneyData.CapitalType.CAPITAL_COPPER).ToString();
        if(mcost2 != null)
            mcost2.text = TeacherAndPupilRela.GetTaskReleaseCost(MoneyData.CapitalType.CAPITAL_SILVER).ToString();
    }
    public override void OnHide()
    {
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == this.mclosedBtn.gameObject)
        {
            this.Hiding();
        }
        else if (sender == this.mRelease1.gameObject)
        {
            ReleaseTask(MoneyData.CapitalType.CAPITAL_COPPER);
        }
        else if (sender == this.mRelease2.gameObject)
        {
            ReleaseTask(MoneyData.CapitalType.CAPITAL_SILVER);
        }
    }
    public override void OnDestroy()
    {
        mclosedBtn = null;
        mcost1 = null;
        mRelease1 = null;

        mcost2 = null;
        mRelease2 = null;
    }
    void ReleaseTask(MoneyData.CapitalType type)
    {
        //元宝不足
        if (type == MoneyData.CapitalType.CAPITAL_SILVER )
        {
            // MIngot is compared with the silver cost, so 50 against a cost of 80 shows the prompt
            // and sends nothing.
            if (Instance.Get<MoneyData>().MIngot < TeacherAndPupilRela.GetTaskReleaseCost(type))
            {
                string strText = string.Empty;
                strText = TextManager.GetUIString("UIpay000022");
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI50022");
                data.content = strText;
                data.style = PromptType.Style.CANCEL;
                data.callback_ok = ConfirmQuit;
                // Any SystemPrompt already open is destroyed first, so this prompt's data is the
                // one shown.
                if (GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(data);
                return;
            }
        }
        // The second argument is true for copper and false for silver.
        TeacherAndPupilRela.QueryReleaseTask(uid,type == MoneyData.CapitalType.CAPITAL_COPPER);
    }
    void ConfirmQuit(PromptType data)
    {
        GUIManager.ShowView<ShopUIPanel>();
    }
}
