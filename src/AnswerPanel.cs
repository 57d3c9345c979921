/*
 * Shows a timed quiz question with four answer buttons, shuffles their order for each question and
 * sends the chosen answer to the server. OnCreate asks for two config files, and OnConfigLoaded
 * hands the binary one to AnswerManager.Init and the text one to InitAnwerString. SetAnswerInfo
 * reads the server message, fills the buttons and question, and starts a countdown keyed by
 * ANSWERCOUNTDOWNTIME. Choosing a radio button stops that timer and sends the answer key mapped to
 * the button, and hiding the panel also stops the timer.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;
using System;
using System.Text;

/**
 * 根据转盘的选择的时间进行问答
 */
public class AnswerPanel : IView
{

    /// <summary>
    /// Key shared by AddTimerCount in SetAnswerInfo and DestroyTimer in OnSelectEvent and OnHide.
    /// All three must use the same string, or the countdown cannot be stopped.
    /// </summary>
    private const string ANSWERCOUNTDOWNTIME = "AnswerCountDownTime";
    private List<UIButton> buttons;

    private UILabel mcontent;
    private UIButton mCloseButton;
    private UIButton mbtnHelp;
    private UILabel mlabTime;
    private UILabel mtip;
	//功能类型
    private int function_type;
    //问题id
    private int questionId;
    
    private RadioButtonGroup mGroup;

    /// <summary>
    /// Maps each answer button's GameObject to the answer key taken from AnswerVo. The label text
    /// and the key are set from the same field for the same button. Because the key follows the
    /// object and not the slot, the answer sent matches the label shown after shuffling.
    /// </summary>
    private Dictionary<GameObject, String> mSelectedAnswer = new Dictionary<GameObject, String>();

    private AnswerManager answerManager = new AnswerManager();

	public AnswerPanel() : base("AnswerPanel")
	{
        isPop = true;
        uiFlag = (int)Flag.IgnoreHideOuterView;
	}
	
	public override void OnStart()
	{
        // This order is only a starting order; SetAnswerInfo reshuffles the list before any button
        // is filled.
        buttons = new List<UIButton>();
        //四个答案
        var button = this.GetChild<UIButton>("RadioGroup/answer0");
        buttons.Add(button);

        button = this.GetChild<UIButton>("RadioGroup/answer1");
        buttons.Add(button);

        button = this.GetChild<UIButton>("RadioGroup/answer2");
        buttons.Add(button);

        button = this.GetChild<UIButton>("RadioGroup/answer3");
        buttons.Add(button);

        mtip = this.GetChild<UILabel>("tip");
        mcontent = this.GetChild<UILabel>("content");
        mCloseButton = this.GetChild<UIButton>("CloseButton");
        mbtnHelp = this.GetChild<UIButton>("btnHelp");
        mlabTime = this.GetChild<UILabel>("labTime");
        mGroup = this.GetChild<RadioButtonGroup>("RadioGroup");
        mGroup.Init();
        // Each change of selection calls OnSelectEvent with the chosen button's GameObject.
        mGroup.GroupChangeEvent = OnSelectEvent;
    }

	/**
	 * 发送选中的答案
	 */
    private void OnSelectEvent(GameObject button)
    {
        // The countdown is stopped before sending, so choosing an answer freezes the time label.
        // Selection sends sub-command 1 with function type, question id and answer key; the close
        // button sends sub-command 2 instead.
        TimerManager.DestroyTimer(ANSWERCOUNTDOWNTIME);
        string answer = this.mSelectedAnswer[button];
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ANSWER, 1, function_type, questionId, answer);
    }


    public override void OnShow()
    {
        base.OnShow();

    }
    /// <summary>
    /// 设置问答信息
    /// </summary>
    /// <param name="args"></param>
    /// 
    public void SetAnswerInfo(VarList args)
    {
        // Reading starts at position 3, so the first three entries of args are not used here. The
        // next four are, in order, function type, question id, countdown length and the title buff
        // time.
        int index = 3;
        function_type = args.GetInt(index++);
        questionId = args.GetInt(index++);
        int continu_time = args.GetInt(index++);
        float chenghaoBuffTime = args.GetFloat(index++);

        mGroup.Reset();

        //重置面板信息
        AnswerVo vo = answerManager.GetAnswerVoById(questionId);
        // GetRandomLabel empties the list it is given, so its result must be assigned back to
        // buttons.
        buttons = GetRandomLabel(buttons);

        UIButton tempbutton = buttons[0];
        if (tempbutton != null)
        {
            UILabel lab = GetChild<UILabel>("Label", tempbutton.gameObject);
            lab.text = answerManager.GetAnswerString(vo.answer_a);
            this.mSelectedAnswer[tempbutton.gameObject] = vo.answer_a;
        }

        tempbutton = buttons[1];
        if (tempbutton != null)
        {
            UILabel lab = GetChild<UILabel>("Label", tempbutton.gameObject);
            lab.text = answerManager.GetAnswerString(vo.answer_b);
            this.mSelectedAnswer[tempbutton.gameObject] = vo.answer_b;
        }

        tempbutton = buttons[2];
        if (tempbutton != null)
        {
            UILabel lab = GetChild<UILabel>("Label", tempbutton.gameObject);
            lab.text = answerManager.GetAnswerString(vo.answer_c);
            this.mSelectedAnswer[tempbutton.gameObject] = vo.answer_c;
        }

        tempbutton = buttons[3];
        if (tempbutton != null)
        {
            UILabel lab = GetChild<UILabel>("Label", tempbutton.gameObject);
            lab.text = answerManager.GetAnswerString(vo.answer_d);
            this.mSelectedAnswer[tempbutton.gameObject] = vo.answer_d;
        }

        mcontent.text = answerManager.GetAnswerString(vo.question);
        //增益称号加成提示
        mbtnHelp.gameObject.SetActive(function_type == (int)AnswerManager.AnswerFunction_Type.CHENGHAO);
        if (function_type == (int)AnswerManager.AnswerFunction_Type.CHENGHAO)
        {
            mtip.text = TextManager.GetString("UI460017", chenghaoBuffTime);
        }
        else
        {
            mtip.text = TextManager.GetString("UI460015");
        }
        //开启一个倒计时
        TimerManager.AddTimerCount(ANSWERCOUNTDOWNTIME, continu_time, OnAnswerTimerEvent);
    }

    private void OnAnswerTimerEvent(int count, params object[] args)
    {
        if (this == null)
        {
            return;
        }
        // A positive count shows the remaining time. At zero the label switches to UI460004, but
        // the panel stays open and no answer is sent.
        if (count > 0)
        {
            mlabTime.gameObject.SetActive(true);
            mlabTime.text = TextManager.GetString("UI460002", count);
        }
        else
        {
            mlabTime.text = TextManager.GetString("UI460004");
        }
    }

    /// <summary>
    /// Each round draws a random remaining element and moves it to the result, so any ordering can
    /// occur. Random.Range with int arguments excludes the upper bound: with 4 buttons the first
    /// pick is from 0–3, then 0–2, and so on until the input list is empty.
    /// </summary>
    private List<UIButton> GetRandomLabel(List<UIButton> labs)
    {

        int index = 0;
        UIButton button;
        List<UIButton> result = new List<UIButton>();
        while (labs.Count > 0)
        {
            index = UnityEngine.Random.Range(0, labs.Count);
            button = labs[index];
            labs.Remove(button);
            result.Add(button);
        }
        return result;
    }

    public override void OnHide()
    {
        // Calls Destroy on the answer manager and stops the countdown, so the timer callback no
        // longer updates the label once the panel is hidden.
        answerManager.Destroy();
        base.OnHide();
        TimerManager.DestroyTimer(ANSWERCOUNTDOWNTIME);
    }

    enum Answer_S2C_SubMsg
    {
        ANSWER_S2C_SUBMSG_RESOPND = 1,
        ANSWER_S2C_SUBMSG_SHUTDOWN =2,
    };

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnHelp.gameObject)
        {
            // Looks the question up again by the stored questionId. It sends the question as a
            // chat custom message, formatted through UI460005 and converted to a wide string.
            AnswerVo vo = this.answerManager.GetAnswerVoById(questionId);
            string question = answerManager.GetAnswerString(vo.question);
            String str = TextManager.GetString("UI460005", question);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 4, 0, WideString.ToWideString(str));
        }
        else if (sender == mCloseButton.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ANSWER, 2);
            Hiding();
        }

    }
    
    public override void OnCreate(object arge)
    {
        // Two configs are requested, and OnConfigLoaded tells them apart by name.
        SetConfig(ResourceDefine.LanguagePath + "Answer");
        SetConfig(ResourceDefine.XMLPath + "answer_Client");
    }

    /**
     * 解析配置
     */
    public override void OnConfigLoaded(VarStore store)
    {
        string configName  = store[0] as string;
        TextAsset file = store[1] as TextAsset;
        // Both entries are read out of the store before Collect is called.
        store.Collect();
        // The answer_Client test comes first, so a name that contains both substrings goes to the
        // binary parser. The other file is read as text for the answer strings.
        if (configName.Contains("answer_Client"))
        {
            this.answerManager.Init(file.bytes);
        }
        else if (configName.Contains("Answer"))
        {
            this.answerManager.InitAnwerString(file.text);
        }
    }
}
