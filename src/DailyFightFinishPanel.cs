/*
 * Shows the daily fight result screen: UpdateFinish takes the server's settlement VarList, fills
 * the battle stats, reward labels and item grid, plays a win or lose clip, then hands the star
 * grade to SetGameWin. SetGameWin reveals the hidden "win" group and starts a chain in
 * SetStarOverAni. Each star's sprite animation callback turns on that star and starts the next
 * one. When the chain ends, a 0.5 second timer calls OnSecretOver_EquipSound. That call shows the
 * close button, and a full three-star grade also shakes the panel. Clicking close asks the server
 * to leave the scene and destroys this view.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyFightFinishPanel : IView
{
    UILabel killContribLbl;
    UILabel killEnemyLbl; 
    UILabel deadCountLbl;

    //奖励
    UIGrid mGrid;
    UILabel mlabExp;
    UILabel mlabMoney;
    UILabel mlabContrib;
    UIButton mclose;

    //星星
    GameObject[] mstars = new GameObject[3];

    GameObject[] stareffects = new GameObject[3];

    GameObject mWin;

    public DailyFightFinishPanel()
        : base("DailyFightFinishPanel")
    {
        isDefault = true;
        isHideMainView = true;
    }

    public override void OnDestroy()
    {
        killContribLbl = null;
        killEnemyLbl = null;
        deadCountLbl = null;
        mGrid = null;
        for (int i = 0; i < 3; i++)
        {
            mstars[i] = null;
        }
        mstars = null;
        mlabExp = null;
        mlabMoney = null;
        mlabContrib = null;
        for (int i = 0; i < 3; i++)
        {
            stareffects[i] = null;
        }
        stareffects = null;
        mclose = null;
        mWin = null;
        base.OnDestroy();
    }
    public override void OnStart()
    {
        // Stat labels and reward labels are filled only by UpdateFinish, so this setup must run
        // before it.
        killContribLbl = GetChild<UILabel>("win/general/Sprite2/labNum");
        killEnemyLbl = GetChild<UILabel>("win/general/Sprite0/labTime");
        deadCountLbl = GetChild<UILabel>("win/general/Sprite1/labGNum");

        mstars[0] = GetChild("win/general/star0");
        mstars[0].SetActive(false);
        mstars[1] = GetChild("win/general/star1");
        mstars[1].SetActive(false);
        mstars[2] = GetChild("win/general/star2");
        mstars[2].SetActive(false);

        mlabExp = GetChild<UILabel>("win/value/labExp");
        mlabMoney = GetChild<UILabel>("win/value/labMoney");
        mlabContrib = GetChild<UILabel>("win/value/contrib");
        mGrid = GetChild<UIGrid>("win/value/EquipPanel/grid");
        // The grid draws each entry through UpdateChangeItem, so only PackItemInfo items from the
        // attachment list appear.
        mGrid.BindCustomCallBack(UpdateChangeItem);
        mGrid.StartCustom();

        mclose = GetChild<UIButton>("close");
        // The close button starts hidden, so the player cannot leave before the star sequence
        // finishes.
        mclose.gameObject.SetActive(false);

        stareffects[0] = GetChild("win/general/stareffect0");
        stareffects[0].SetActive(false);
        stareffects[1] = GetChild("win/general/stareffect1");
        stareffects[1].SetActive(false);
        stareffects[2] = GetChild("win/general/stareffect2");
        stareffects[2].SetActive(false);

        mWin = GetChild("win");
        // The whole result group stays hidden until SetGameWin turns it on after the data is
        // filled in.
        mWin.SetActive(false);

        UITexture texture = GetChild<UITexture>("Background/UpFlower");
        UtilTools.SetMainTexture(texture, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));
        texture = GetChild<UITexture>("Background/BottomFlower");
        UtilTools.SetMainTexture(texture, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));
    }

    /// <summary>
    /// A grade of 1 to 3 plays its own sound and starts the star chain at star 0. Any other value
    /// skips the stars and shows the close button at once, passing 0 so there is no shake.
    /// </summary>
    void SetGameWin(int score)
    {
        //胜利
        if (1 == score)
        {
            SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Nation_Match_03);
            SetStarOverAni(0, score);
        }
        else if (2 == score)
        {
            SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Nation_Match_04);
            SetStarOverAni(0, score);
        }
        else if (3 == score)
        {
            SoundControl.PlayUIAudio((int)UIPlaySound.SoundMode.Nation_Match_05);
            SetStarOverAni(0, score);
        }
        else
        {
            OnSecretOver_EquipSound(new object[] { 0 });
        }
   
        mWin.SetActive(true);
    }

    /// <summary>
    /// Runs once per star through the animation callback, not in a loop. For a grade of 2: effect 0
    /// plays, then its callback hides it, shows star 0 and calls again with index 1. Effect 1 plays
    /// in the same way, then index 2 reaches the grade and the timer is started. Checking
    /// stareffects.Length keeps a grade above 3 from reading past the three slots.
    /// </summary>
    void SetStarOverAni(int index, int score)
    {
        if (index >= score || index >= stareffects.Length)
        {
            //爆装备
            TimerManager.AddTimer("SecretOver_EquipSound", 0.5f, OnSecretOver_EquipSound, score);
            return;
        }

        UISpriteAnimation ani = stareffects[index].GetComponent<UISpriteAnimation>();
        stareffects[index].SetActive(true);
        // The lambda captures index, so the pre-increment passes the next star number to the
        // recursive call.
        ani.m_callBack = () =>
        {
            stareffects[index].SetActive(false);
            mstars[index].SetActive(true);
            SetStarOverAni(++index, score);
        };
    }

    void OnSecretOver_EquipSound(params object[] args)
    {
        int score = (int)args[0];
        // The timer can fire after OnDestroy has nulled the fields, so a missing button ends the
        // call early.
        if (null == mclose)
            return;

        mclose.gameObject.SetActive(true);
        if (score == 3)
            Finished();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            DailyFightManager.LeaveDailyFightSence();
            GUIManager.DestroyView<DailyFightFinishPanel>();
        }
    }

    public void UpdateFinish(SysUtils.VarList args)
    {
        // fight_end is 2 and the message type itself sits at index 2 (see ServerCallBack), so the
        // payload starts at index 3. The order is: win flag 3, kills 4, own losses 5, contribution
        // 6, star grade 7, copper 8, exp 9, contribution reward 10, item string 11.
        int baseIndex = (int)DailyFightManager.SCGuideBattleMsg.SC_GUIDE_BATTLE_fight_end;

        int index = baseIndex + 1;
        bool win = (args.GetInt(index++) == 1) ? true : false;  //资格赛结束胜利标志 0失败 1成功
        killEnemyLbl.text = args.GetInt(index++).ToString();    //击杀对方数量
        deadCountLbl.text = args.GetInt(index++).ToString();    //自军损失
        killContribLbl.text = args.GetInt(index++).ToString();  //团队贡献度

        int gradeResult = args.GetInt(index++);

        mlabMoney.text = args.GetInt(index++).ToString();      //物品:铜币
        mlabExp.text = args.GetInt(index++).ToString();       //物品:经验
        mlabContrib.text = args.GetInt(index++).ToString();  //物品:贡献度

        string strItem = args.GetString(index++);         //物品: 装备：2,9040,9 IE装备ID 类型
        List<object> attachmentsInfo = MailPanel.GetAttachmentsInfo(string.Empty, strItem);//获取附件信息
        mGrid.ClearCustomGrid();
        mGrid.AddCustomDataList(attachmentsInfo);
        mGrid.UpdateCustomView();

        //播放背景声音：
        Instance.Get<SoundControl>().StopMusicBack();
        // The win flag only picks the clip. The stars come from gradeResult, which is read
        // separately.
        if (null != Camera.main)
        { 
            Instance.Get<SoundControl>().PlayObjectAudio(Camera.main.gameObject, win ? "win" : "lose"); 
        }
        SetGameWin(gradeResult);
    }

    void Finished()
    {
        if (m_UIPrefab != null)
        {
            Vector3 value = Vector3.zero;
            value.x = 0.05f;
            value.y = 0.05f;
            value.z = 1;
            // Shakes the panel's prefab locally by 0.05 on x and y for 0.5 seconds. It is reached
            // only for a three-star grade.
            iTween.ShakePosition(m_UIPrefab, iTween.Hash("amount", value, "time", 0.5f, "islocal", true, "speed", 0.5f));
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        GUIManager.ShowSceneCG(false);
    }

    public override void OnShow()
    {
        GUIManager.ShowSceneCG(true);
    }
    //列表更新
    void UpdateChangeItem(UIGridItem griditem)
    {
        if (null == griditem)
            return;
        PackItemInfo tag = griditem.oData as PackItemInfo;
        if (null != tag)
            ItemObjectShow.SingleItemShow(tag, griditem.transform, 0);
    }
}
