/*
 * Shows the outcome of an arena fight from the result list the arena panel hands over. OnShow
 * reads the result, the honor value, two reward strings and the ranks after and before the fight
 * from fixed positions. It then shows the win or failed branch with its rewards and plays the
 * matching sound. A separate check shows the rank-up mark and the breakthrough rewards when the
 * rank improved. OnShow turns the scene CG on and OnHide turns it off.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class AchieticsResultPanel : IView
{
    GameObject mWin;
    GameObject mFailed;
    GameObject mBreakthrough;
    GameObject mSign;

    public AchieticsResultPanel()
        : base("AchieticsResultPanel")
    {
        
        bClosedOnSenceChange = true;
        isBgReceiveEvent = false;

        isCanCloseDirect = BackBtnType.DoNoting;
    }
    
    public override void OnStart()
    {
        mWin = GetChild("offset/win");
        mFailed = GetChild("offset/failed");

        // mSign and mBreakthrough sit under offset/win, so they can be seen only while the win
        // node is active.
        mBreakthrough = GetChild("offset/win/Breakthrough");
        mSign = GetChild("offset/win/Sign");

        mBreakthrough.SetActive(false);
        mSign.SetActive(false);
    }

    #region 生命周期
    public override void OnShow(object args)
    {
        base.OnShow();
        GUIManager.ShowSceneCG (true);

        SysUtils.VarList list = args as SysUtils.VarList;

        // Positions read: 3 result, 5 honor, 6 first drops, 9 rank after, 10 rank before, 11
        // second drops. Positions 4, 7 and 8 are skipped.
        int index = 3;
        int iResult = list.GetInt(index++);
        index++;
        //玩家赢比配得到的荣誉值
        int iHonor = list.GetInt(index++);
        string ItemDrops1 = list.GetString(index++);
        index++;
        index++;
        //打之后的排名
        int eRankId = list.GetInt(index++);
        //打之前的排名
        int sRankId = list.GetInt(index++);
        string ItemDrops2 = list.GetString(index++);
        if (iResult == (int)ArenaBattleStatue.Win)
        {
            // The drops string becomes a map from key to number. A missing copper or battle soul
            // key shows "0".
            Dictionary<string, int> itemDrops = UtilTools.FormatKeyNumberDot2(ItemDrops1);
            mWin.gameObject.SetActive(true);
            mFailed.gameObject.SetActive(false);

            UILabel arenaHonor = GetChild<UILabel>("goulValue", mWin);
            UILabel money = GetChild<UILabel>("moneyValue", mWin);
            UILabel mRank = GetChild<UILabel>("labRank", mWin);
            UILabel honorValue = GetChild<UILabel>("soulValue", mWin);

            arenaHonor.text = iHonor.ToString();
            if (itemDrops.ContainsKey("CapitalCopper"))
            {
                money.text = itemDrops["CapitalCopper"].ToString();
            }
            else
            {
                money.text = "0";
            }
            if (itemDrops.ContainsKey("CapitalBattleSoul"))
            {
                honorValue.text = itemDrops["CapitalBattleSoul"].ToString();
            }
            else
            {
                honorValue.text = "0";
            }
            mRank.text = TextManager.GetString("UI230019", eRankId) ;
            SoundControl.PlayUIAudio(SoundEffect.ACHIETICS_WIN);
        }
        else
        {
            mWin.gameObject.SetActive(false);
            mFailed.gameObject.SetActive(true);
            SoundControl.PlayUIAudio(SoundEffect.ACHIETICS_FAIL);
        }

        // Both are reset before the check, so a previous show cannot leave them on.
        mSign.SetActive(false);
        mBreakthrough.SetActive(false);
        // A smaller number after the fight than before counts as an improvement, for example 50
        // before and 20 after. A before-rank of 0 also passes.
        if (eRankId < sRankId||sRankId==0)
        {
            mSign.SetActive(true);

            Dictionary<string, int> itemDrops = UtilTools.FormatKeyNumberDot2(ItemDrops2);
            UILabel honorValue = GetChild<UILabel>("soulValue", mBreakthrough);
            UILabel money = GetChild<UILabel>("moneyValue", mBreakthrough);
            UILabel gold = GetChild<UILabel>("goldValue", mBreakthrough);

            int copper=0;
            int soul=0;
            int silver=0;
            if(itemDrops.ContainsKey("CapitalCopper"))
            {
                copper=itemDrops["CapitalCopper"];
            }
            if(itemDrops.ContainsKey("CapitalBattleSoul"))
            {
                soul=itemDrops["CapitalBattleSoul"];
            }
            if(itemDrops.ContainsKey("CapitalSilver"))
            {
                silver=itemDrops["CapitalSilver"];
            }

            // The breakthrough block is hidden when copper, battle soul and silver are all 0.
            // Missing keys count as 0.
            bool haveitem = (copper != 0 || soul != 0 || silver != 0);
            mBreakthrough.gameObject.SetActive(haveitem);
            if (haveitem)
            {
                money.text = copper.ToString();
                honorValue.text = soul.ToString();
                gold.text = silver.ToString();
            }
        }
    }
    
    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG (false);
    }

    public override void OnClick(GameObject sender, object param)
    {
    }

    void OnClickIconHandler()
    {
    }
    #endregion 生命周期

    public override void OnDestroy()
    {
        mWin = null;
        mFailed = null;
        mBreakthrough = null;
        mSign = null;
        
        base.OnDestroy();
    }
}
