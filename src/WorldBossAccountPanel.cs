/*
 * Shows the world boss settlement screen. BossAccounData is filled from a server message with the
 * killer, the player's own "rank-hurt" score, two award strings and the damage ranking in order,
 * and is then passed to OnShow. OnShow clones the icon template once per award into two rows,
 * writes the killer line and fills the rank label from OutPutRankData. Clicks are ignored until a
 * 5-second timer started in OnShow sets bClick, so the panel cannot be closed at once. The scene
 * CG is switched on in OnShow and off in OnHide.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossAccountPanel : IView
{
    /// <summary>
    /// One line of the damage ranking; num is the 1-based position given by SetHurtRankData.
    /// </summary>
    public struct BossHurtRankData
    {
        public int num;
        public string name;
        public int hurt;
    }

    /// <summary>
    /// Settlement payload built by the message handler and handed to the panel as the OnShow
    /// argument.
    /// </summary>
    public class BossAccounData
    {
        public string killer;
        /// <summary>
        /// selfRank and selfHurt only count when bHasSelfScore is true.
        /// </summary>
        private int selfRank;
        private int selfHurt;
        private bool bHasSelfScore;
        /// <summary>
        /// Created on the first SetHurtRankData call and stays null if no ranking entries arrive.
        /// </summary>
        private List<BossHurtRankData> rankList;
        public string normalAward;
        public string rankAward;

        /// <summary>
        /// Expects "rank-hurt", e.g. "3-15000" gives selfRank 3 and selfHurt 15000. Null or empty
        /// clears the flag. A string that does not split into exactly two parts returns early and
        /// leaves the earlier values and flag as they were.
        /// </summary>
        public void SetSelfScore(string score)
        {
            if (string.IsNullOrEmpty(score))
            {
                bHasSelfScore = false;
            }
            else
            {
                string[] values = score.Split(new char[] { '-' });
                if (values == null || values.Length != 2)
                {
                    return;
                }
                bHasSelfScore = true;
                selfRank = UtilTools.IntParse(values[0]);
                selfHurt = UtilTools.IntParse(values[1]);
            }
            
        }

        /// <summary>
        /// Rank comes from call order: the first call gets 1 and each later call gets the current
        /// count plus one, so callers must add entries best first.
        /// </summary>
        public void SetHurtRankData(string name, int hurt)
        {
            int rank = 1;
            if (rankList == null)
            {
                rankList = new List<BossHurtRankData>();
            }
            else
            {
                rank = rankList.Count + 1;
            }

            BossHurtRankData data;
            data.num = rank;
            data.name = name;
            data.hurt = hurt;
            rankList.Add(data);
        }

        /// <summary>
        /// Builds the label text: one "UI200006" line per ranked entry, each ending in a newline,
        /// then the player's own "UI200012" line with no trailing newline. Returns an empty string
        /// when there are no entries and no own score.
        /// </summary>
        public string OutPutRankData()
        {
            string content = string.Empty;
            if (rankList != null && rankList.Count > 0)
            {                
                int count = rankList.Count;
                for (int i = 0; i < count; i++)
                {
                    string nameStr = rankList[i].name;
                    // Entries with an empty name are left out of the text, but the others keep
                    // their stored numbers, so the shown ranking can skip a number.
                    if (string.IsNullOrEmpty(nameStr))
                    {
                        continue;
                    }

                    // Names shorter than six characters get two spaces per missing character, e.g.
                    // "Tom" gets six spaces, so the columns line up roughly.
                    if (nameStr.Length < 6)
                    {
                        int len = 6 - nameStr.Length;
                        for (int j = 0; j < len; j++)
                        {
                            nameStr = UtilTools.StringBuilder(nameStr, "  ");
                        }
                    }
                    content = UtilTools.StringBuilder(content, TextManager.GetString("UI200006", rankList[i].num, nameStr, rankList[i].hurt), "\n");
                }
            }
            // The own-score line needs both a local role and a parsed score; the role name is
            // padded the same way as the ranked names.
            if (ObjectManager.mRole != null && bHasSelfScore)
            {
                string name = ObjectManager.mRole.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    if (name.Length < 6)
                    {
                        int len = 6 - name.Length;
                        for (int j = 0; j < len; j++)
                        {
                            name = UtilTools.StringBuilder(name, "  ");
                        }
                    }
                    content = UtilTools.StringBuilder(content, TextManager.GetString("UI200012", selfRank, name, selfHurt));
                }
            }
            return content;
        }
    }
    protected UILabel mlblKiller;
    private UILabel mRankLabel;
    private GameObject mIconObj;
    private GameObject mNormalAward;
    private GameObject mRankAward;
    protected GameObject rankPrompt;

    /// <summary>
    /// Gate for OnClick; set false in OnShow and true when the timer fires.
    /// </summary>
    private bool bClick;

    /// <summary>
    /// Horizontal centre used when laying out the award icons.
    /// </summary>
    private int m_iStartX = 200;

    public WorldBossAccountPanel()
        : base("WorldBossAccountPanel")
    {
        isBgReceiveEvent = false;
        isDefault = true;
    }

    public override void OnStart()
    {
        mlblKiller = GetChild<UILabel>("Killer");
        mRankLabel = GetChild<UILabel>("RankList/RankObj");
        mIconObj = GetChild("ItemIcon/Icon");
        mNormalAward = GetChild("NormalAward");
        mRankAward = GetChild("RankAward");
        rankPrompt = GetChild("RankAward/prompt");
    }

    /// <summary>
    /// Any click closes the panel, but only once bClick has been set.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (!bClick)
        {
            return;
        }

        Hiding();
    }

    /// <summary>
    /// Timer callback registered in OnShow under the name "WorldBossAccountPanel".
    /// </summary>
    private void OnWorldBossAccountPanel()
    {
        bClick = true;
    }

    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG(false);
    }

    /// <summary>
    /// ShowSceneCG(true) runs before the argument checks, so the CG is on even when no data is
    /// passed; OnHide turns it off again.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        GUIManager.ShowSceneCG(true);
        if (arge == null)
        {
            return;
        }

        WorldBossAccountPanel.BossAccounData data = arge as WorldBossAccountPanel.BossAccounData;
        if (data == null)
        {
            return;
        }
        // Reset before the timer starts, so a panel shown again blocks clicks for another 5
        // seconds.
        bClick = false;
        TimerManager.AddTimer("WorldBossAccountPanel", 5.0f, OnWorldBossAccountPanel);
        SetKillerInfo(data);
        if (!string.IsNullOrEmpty(data.normalAward))
        {
            // Each entry returned by GetAttachmentsInfo is cast to PackItemInfo further down.
            List<object> args = MailPanel.GetAttachmentsInfo(string.Empty, data.normalAward);
            for (int i = 0; i < args.Count; i++)
            {
                GameObject iconObj = Object.Instantiate(mIconObj) as GameObject;
                if (iconObj == null)
                {
                    continue;
                }

                iconObj.transform.parent = mNormalAward.transform;
                iconObj.transform.localScale = Vector3.one;

                // Even counts use x = -0.5 * (n/2 - 2i) * 100 + 200 with integer n/2: for n = 2
                // the icons land at 150 and 250, for n = 4 at 100, 200, 300 and 400.
                if (args.Count % 2 == 0)
                {
                    Vector3 position = Vector3.zero;
                    position.x = -0.5f * ((args.Count / 2) - 2 * i) * 100.0f + m_iStartX;
                    position.y = -30.0f;
                    position.z = 0.0f;
                    iconObj.transform.localPosition = position;
                }
                else
                {
                    Vector3 position = Vector3.zero;
                    // Odd counts use x = -(n/2 - i) * 100 + 200: n = 3 gives 100, 200, 300 and n =
                    // 1 gives 200.
                    position.x = -(args.Count / 2 - i) * 100 + m_iStartX;
                    position.y = -30;
                    position.z = 0;
                    iconObj.transform.localPosition = position;
                }
                ItemObjectShow.SingleItemShow((PackItemInfo)args[i], iconObj.transform, 0, null, false);
                iconObj.SetActive(true);
            }
        }

        // Rank awards use the same layout under mRankAward, 170 units lower (y -200 instead of
        // -30).
        if (!string.IsNullOrEmpty(data.rankAward))
        {
            List<object> args = MailPanel.GetAttachmentsInfo(string.Empty, data.rankAward);
            for (int i = 0; i < args.Count; i++)
            {
                GameObject iconObj = Object.Instantiate(mIconObj) as GameObject;
                if (iconObj == null)
                {
                    continue;
                }

                iconObj.transform.parent = mRankAward.transform;
                iconObj.transform.localScale = Vector3.one;

                if (args.Count % 2 == 0)
                {
                    Vector3 position = Vector3.zero;
                    position.x = -0.5f * ((args.Count / 2) - 2 * i) * 100.0f + m_iStartX;
                    position.y = -200.0f;
                    position.z = 0.0f;
                    iconObj.transform.localPosition = position;
                }
                else
                {
                    Vector3 position = Vector3.zero;
                    position.x = -(args.Count / 2 - i) * 100 + m_iStartX;
                    position.y = -200;
                    position.z = 0;
                    iconObj.transform.localPosition = position;
                }
                ItemObjectShow.SingleItemShow((PackItemInfo)args[i], iconObj.transform, 0, null, false);
                iconObj.SetActive(true);
            }
        }

        if (mRankLabel != null)
        {
            mRankLabel.text = UILabel.ForceBR(data.OutPutRankData());
        }
    }

    /// <summary>
    /// Virtual so a derived panel can replace the killer line. A killer of "sys" clears the label
    /// and shows rankPrompt. Any other name fills "UI200005" and hides rankPrompt. An empty killer
    /// changes neither.
    /// </summary>
    protected virtual void SetKillerInfo(WorldBossAccountPanel.BossAccounData data)
    {
        if (!string.IsNullOrEmpty(data.killer))
        {
            if (data.killer != "sys")
            {                
                mlblKiller.text = TextManager.GetString("UI200005", data.killer);
                rankPrompt.SetActive(false);
            }
            else
            {
                mlblKiller.text = string.Empty;
                rankPrompt.SetActive(true);
            }
        }
    }
    	

    /// <summary>
    /// Drops the cached widget references before the base teardown runs.
    /// </summary>
    public override void OnDestroy()
    {
        mlblKiller = null;
        mRankLabel = null;
        mIconObj = null;
        mNormalAward = null;
        mRankAward = null;
        rankPrompt = null;
        base.OnDestroy();
    }
}
