/*
 * Drives the team section of a quick panel. The constructor records whether a root exists, and
 * most entry points return early without one. OnStart caches the list container, the row template,
 * the create button and the full HP-bar width, so it must run before OnShow. OnShow activates the
 * root and creates a TeamMember listener that rebuilds rows through UpdateTeamView. OnHide
 * destroys that listener and clears the leader callbacks. UpdateTeamView takes the local player
 * out of the member list, updates the leader flag and lays out one row per remaining member.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 快速面板，组队部分
/// </summary>
public class FastTeamManager
{
    public GameObject root;

    GameObject teamView;
    UIGridItem mTeamItem;
    UIButton mbtnCreate;
    TeamMember mTeamMember;
    bool bLeader=false;
    bool isInit;

    UserDelegate leaderCallBack = new UserDelegate();
    /// <summary>
    /// The setter fires the callbacks only when the value changes, passing the new value before it
    /// is stored.
    /// </summary>
    private bool Leader
    {
        set
        {
            if (value != bLeader)
            {
                if (leaderCallBack != null)
                {
                    leaderCallBack.ExecuteCalls(value);
                }
                bLeader = value;
            }
        }
    }

    public FastTeamManager(GameObject go)
    {
        this.root = go;
        // Without a root, isInit stays false, and OnStart, OnShow and OnClick do nothing.
        isInit = root == null ? false : true;
    }

    /// <summary>
    /// 界面激活控制
    /// </summary>
    public bool Active
    {
        get
        {
            if (root == null)
                return false;
            return root.activeSelf;
        }
        set
        {
            if (root == null) return;
            root.SetActive(value);
        }
    }

    public void OnStart()
    {
        if (!isInit) return;
        teamView = IView.GetChild("List", root);
        mTeamItem = IView.GetChild<UIGridItem>("Item", root);
        // Slot 3 of mScripts is the HP bar, the same slot ShowGridItem uses. The template's width
        // is taken as the full-HP width.
        UISprite hpBar = mTeamItem.mScripts[3] as UISprite;
        oriHpBarLength = hpBar.width;
        mbtnCreate = IView.GetChild<UIButton>("btnCreateControl", root);
    }

    public void OnShow()
    {
        if (!isInit) return;
        Active = true;
        RegistTeamRecordListen();
    }
    /// <summary>
    /// OnHide has no isInit check. Active ignores a null root, and unregistering skips a missing
    /// listener.
    /// </summary>
    public void OnHide()
    {
        Active = false;
        UnRegistTeamRecordListen();
    }

    /// <summary>
    /// 用于更新是否显示队长相关按钮
    /// </summary>
    /// <param name="callback"></param>
    public void AddLeaderPush(UserDelegate.OnCallBack callback) 
    {
        if(callback != null)
        {
            // A new callback receives the current leader flag at once and then every later change,
            // until OnHide clears the list.
            callback(bLeader);
            if (leaderCallBack != null)
            {
                leaderCallBack.AppendCalls(callback);
            }
        }
    }

    void RegistTeamRecordListen()
    {
        if (mTeamMember != null)
        {
            // Any earlier listener is destroyed first, so showing the panel repeatedly keeps only
            // one listener alive.
            mTeamMember.Destroy();
            mTeamMember = null;
        }
        mTeamMember = new TeamMember(UpdateTeamView, (int)eRecordType.TeamBegin);
        // The view is filled right away from the new listener instead of waiting for its first
        // callback.
        UpdateTeamView(mTeamMember);
    }

    void UnRegistTeamRecordListen()
    {
        if (mTeamMember != null)
        {
            mTeamMember.Destroy();
            mTeamMember = null;
        }
        if (leaderCallBack != null)
        {
            leaderCallBack.ClearCalls();
        }
    }

    #region 点击响应
    public bool OnClick(GameObject go)
    {
        if (!isInit) return false;
        // The method returns true when the click was consumed, which here means only the create
        // button. That button opens TeamPanel unless it is already shown.
        if (go == mbtnCreate.gameObject)
        {
            if (!GUIManager.HasView<TeamPanel>())
            {
                GUIManager.ShowView<TeamPanel>();
            }
            return true;
        }
        return false;
    }
    #endregion

    #region 显示更新
    /// <summary>
    /// 更新点击打开组队面板
    /// </summary>
    /// <param name="record"></param>
    void UpdateTeamView(BasicRec record)
    {
        if (record.type == (int)eRecordType.TeamBegin)
        {
            List<object> iTDatas = new List<object>();
            iTDatas.Clear();
            // The rows are built from a copy, so removing the local player below leaves
            // record.List unchanged.
            iTDatas.AddRange(record.List);
            if (iTDatas.Count > 0)
            {
                string sName = string.Empty;
                CGameObject mainRole = ObjectManager.mRole;
                if (mainRole != null)
                {
                    mainRole.mDataObject.QueryPropStringW("Name", ref sName);
                }
                for (int i = 0; i < iTDatas.Count; i++)
                {
                    // The local player is matched by the role's Name, and duty 1 marks the leader.
                    // If no row matches, Leader is left unchanged. An empty list sets it to false.
                    if ((iTDatas[i] as TeamItemData).name == sName)
                    {
                        Leader = (((TeamItemData)iTDatas[i]).duty == 1);
                        iTDatas.RemoveAt(i);
                        break;
                    }
                }
            }
            else
            {
                Leader = false;
            }
            // The create button shows only when no other members remain.
            mbtnCreate.gameObject.SetActive(iTDatas.Count == 0 ? true : false);
            int ItemLength = teamView.transform.childCount;
            int pos = 0;
            // Existing children are reused by index and extra rows are cloned from the template.
            // Rows stack 80 units downward, at y = 0, -80, -160 and so on.
            for (int i = 0; i < iTDatas.Count; ++i)
            {
                GameObject goItem = null;
                if (i < ItemLength)
                {
                    goItem = teamView.transform.GetChild(i).gameObject;
                }
                else
                {
                    goItem = UnityEngine.Object.Instantiate(mTeamItem.gameObject) as GameObject;
                    goItem.transform.parent = teamView.gameObject.transform;
                    goItem.SetActive(true);
                    goItem.transform.localScale = Vector3.one;
                }
                if (goItem != null)
                {
                    Vector3 newPos = Vector3.zero;
                    newPos.x = 0;
                    newPos.y = pos;
                    newPos.z = 0;
                    goItem.transform.localPosition = newPos;
                    pos -= 80;
                    UIGridItem uiItem = goItem.GetComponent<UIGridItem>();
                    if (uiItem != null)
                    {
                        uiItem.onClick = ClickItem;
                        uiItem.oData = iTDatas[i];
                        ShowGridItem(uiItem);
                    }
                }
            }
            // Surplus rows are destroyed from the last one down. DestroyImmediate drops them at
            // once, so the remaining child indices stay valid.
            for (int j = ItemLength - 1; j >= iTDatas.Count; --j)
            {
                GameObject goItem = teamView.transform.GetChild(j).gameObject;
                if (goItem != null)
                {
                    UnityEngine.Object.DestroyImmediate(goItem);
                }
            }
        }
    }

    void ClickItem(UIGridItem item)
    {
        if (!GUIManager.HasView<TeamPanel>())
        {
            GUIManager.ShowView<TeamPanel>();
        }
    }

    int oriHpBarLength;
    void ShowGridItem(UIGridItem item)
    {
        TeamItemData iTData = item.oData as TeamItemData;
        if (iTData == null) return;
        UILabel name = item.mScripts[0] as UILabel;
        if (name != null)
        {
            name.text = iTData.name;
        }
        UILabel level = item.mScripts[1] as UILabel;
        if (level != null)
        {
            level.text = iTData.level.ToString();
        }
        // Negative HP values are clamped to 0 on the shared data object itself.
        if (iTData.hp <= 0)
        {
            iTData.hp = 0;
        }
        if (iTData.maxHp <= 0)
        {
            iTData.maxHp = 0;
        }
        UILabel hpLabel = item.mScripts[2] as UILabel;
        if (hpLabel != null)
        {
            hpLabel.text = UtilTools.StringBuilder(iTData.hp, @"/", iTData.maxHp);
        }
        UISprite hpBar = item.mScripts[3] as UISprite;
        // The bar is hidden at zero HP or when the member is offline. Example: HP 300 of 1200 with
        // a 200-wide template gives a width of 0.25 × 200 = 50.
        hpBar.gameObject.SetActive(iTData.hp != 0 && iTData.online == 1);
        if (hpBar.gameObject.activeSelf)
        {
            float fAmount = Mathf.Clamp01(iTData.hp / (float)iTData.maxHp);
            hpBar.width = (int)(fAmount * oriHpBarLength);
        }
        UISprite captain = item.mScripts[4] as UISprite;
        if (captain != null)
        {
            captain.gameObject.SetActive(iTData.duty == 1);
        }
        //职业icon展示
        UISprite career = item.mScripts[5] as UISprite;
        career.color = iTData.online == 1 ? Color.white : Color.gray;
        // Example: job 3 gives "pic_5" when sex is 1 and "pic_6" otherwise.
        career.spriteName = "pic_" + (iTData.job * 2 + (iTData.sex == 1 ? -1 : 0)).ToString();
    }
    #endregion
}
