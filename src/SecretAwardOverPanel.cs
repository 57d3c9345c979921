/*
 * End-of-run result screen for bounty instances. OnShow reads a result kind at index 3 of the
 * VarList and picks a layout: WIN fills CangBin, REACH_SCORE fills NaJin, FAILED fills NiBao. Each
 * layout fills its labels, collects award items where the payload has them, and calls SetGameWin
 * with the star score. SetGameWin plays a sound for the score and starts a star chain, where each
 * star effect's animation callback reveals its star and starts the next. When the stars run out, a
 * 0.5 second timer starts the award chain, which adds items to the grid one by one. SetGameFail
 * loads a texture instead and starts the award chain after 1.5 seconds.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using UnityEngine;

/// <summary>
/// 悬赏副本结束的界面
/// </summary>
public class SecretAwardOverPanel : IView
{
    private UIButton mclose;
    private UIButton mrongBtn;
    private UIButton mskillBtn;
    private UIButton mqiangBtn;
    private UIGrid mgrid;

    /// <summary>
    /// Flash effect replayed over each of the first six award cells in turn.
    /// </summary>
    private UISpriteAnimation equipEffect;
    /// <summary>
    /// 星星板赋值
    /// </summary>
    private GameObject[] mstars = new GameObject[3];
    /// <summary>
    /// 星星动画特效
    /// </summary>
    private GameObject[] stareffects = new GameObject[3];

    private GameObject mCangBinWin;
    private GameObject mNiBaoWin;
    private GameObject mNaJinWin;
    private GameObject mFail;
    private GameObject mEquip;

    private UITexture mFailTexture;

    /// <summary>
    /// Filled by the CangBin and NiBao readers and consumed by the award chain. Cleared on hide and
    /// on destroy.
    /// </summary>
    private List<Item> awardItems = new List<Item>();
    
    /// <summary>
    /// One award entry. value is the grade that both the grid drawing and the equipment tip colour
    /// use.
    /// </summary>
    class Item
    {
        public string itemId;
        public int value;
    }

    public SecretAwardOverPanel()
        : base("SecretAwardOverPanel")
    {
        uiFlag = UIFlag.ExcludeBackGround;
        isDefault = true;
        isHideMainView = true;
    }

    /// <summary>
    /// All stars, star effects and the fail texture start inactive. The grid is bound to
    /// UpdateChangeItem so each Item added later is drawn through it.
    /// </summary>
    public override void OnStart()
    {
        equipEffect = GetChild<UISpriteAnimation>("box/EquipPanel/grid/effect");
        mstars[0] = GetChild("starts/star0");
        mstars[0].SetActive(false);
        mstars[1] = GetChild("starts/star1");
        mstars[1].SetActive(false);
        mstars[2] = GetChild("starts/star2");
        mstars[2].SetActive(false);
        mclose = GetChild<UIButton>("close");
        mFailTexture = GetChild<UITexture>("fail/Texture");
        mFailTexture.gameObject.SetActive(false);
        mrongBtn = GetChild<UIButton>("fail/skillb/rongBtn");
        mskillBtn = GetChild<UIButton>("fail/skillb/skillBtn");
        mqiangBtn = GetChild<UIButton>("fail/skillb/qiangBtn");
        mgrid = GetChild<UIGrid>("box/EquipPanel/grid");
        mgrid.BindCustomCallBack(UpdateChangeItem);
        mgrid.StartCustom();
        stareffects[0] = GetChild("starts/stareffect0");
        stareffects[0].SetActive(false);
        stareffects[1] = GetChild("starts/stareffect1");
        stareffects[1].SetActive(false);
        stareffects[2] = GetChild("starts/stareffect2");
        stareffects[2].SetActive(false);

        mCangBinWin = GetChild("CangBinWin");
        mNiBaoWin = GetChild("NiBaoWin");
        mNaJinWin = GetChild("NaJinWin");
        mFail = GetChild("fail");
        mEquip = GetChild("box");
    }

    /// <summary>
    /// Scores 1, 2 and 3 each play their own sound; any other score plays none. The fail block is
    /// hidden and the award box is moved to y = -114.7 below the stars.
    /// </summary>
    void SetGameWin(int score)
    {
        if (score == 1)
        {
            SoundControl.PlayUIAudio(46);
        }
        else if (score == 2)
        {
            SoundControl.PlayUIAudio(47);
        }
        else if (score == 3)
        {
            SoundControl.PlayUIAudio(48);
        }

        SetStarOverAni(0, score);
        mFail.SetActive(false);
        Vector3 v3 = Vector3.zero;
        v3.x = 0;
        v3.y =  -114.7f;
        v3.z = 0;
        mEquip.transform.localPosition = v3;
    }


    /// <summary>
    /// Loads the fail texture asynchronously. On success it is shown with the loaded material; on a
    /// null asset the material is cleared. The store is unloaded in the callback either way. The
    /// three win layouts are hidden, the award box moves up to y = 123, and the award chain starts
    /// after 1.5 seconds under the same timer key SetStarOverAni uses.
    /// </summary>
    void SetGameFail()
    {
        SoundControl.PlayUIAudio(51);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.SecretTextures,"shibai"), delegate(VarStore store) {
            if (store[0] != null)
			{
                mFailTexture.gameObject.SetActive(true);
                mFailTexture.material = store[0] as Material;
            }
            else
            {
                mFailTexture.material = null;
            }
            ResourceManager.UnloadAsset(store);}, null);
        mCangBinWin.SetActive(false);
        mNiBaoWin.SetActive(false);
        mNaJinWin.SetActive(false);
        mFail.SetActive(true);
        Vector3 v3 = Vector3.zero;
        v3.x = 0;
        v3.y = 123;
        v3.z = 0;
        mEquip.transform.localPosition = v3;
        
        TimerManager.AddTimer("SecretOver_EquipSound", 1.5f, OnSecretOverEquipSound);
    }

    /// <summary>
    /// Shared by both timers. It always starts the award chain from the first item of awardItems.
    /// </summary>
    void OnSecretOverEquipSound()
    {
        SetEquipOverAni(0, awardItems);
    }


    /// <summary>
    /// Each reader continues from index 4, right after the result kind.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow();
        int n = 3;
        VarList list = arge as VarList;
        int win = list.GetInt(n++);
        if ((int)TypeValue.WIN == win)
        {
            OnShowSecretCangBin(list, n);
        }
        else if ((int)TypeValue.REACH_SCORE == win)
        {
            OnShowSecretNaJin(list, n);
        }
        else if ((int)TypeValue.FAILED == win)
        {
            OnShowSecretNiBao(list, n);
        }
    }

    /// <summary>
    /// Reads six ints and no award items. The exp label is fixed at "0" and money is formatted with
    /// ConvertNumber.
    /// </summary>
    private void OnShowSecretNaJin(VarList args, int index)
    {
        int score = args.GetInt(index++);
        int killMonsterNum = args.GetInt(index++);
        int sWaveMonsterNum = args.GetInt(index++);
        int totalWaveMonsterNum = args.GetInt(index++);
        int totalTimeNum = args.GetInt(index++);
        long money = args.GetInt(index++);

        UILabel labTime = GetChild<UILabel>("general/Sprite0/value", mNaJinWin);
        UILabel labWave_num = GetChild<UILabel>("general/Sprite1/value", mNaJinWin);
        UILabel labKill_num = GetChild<UILabel>("general/Sprite2/value", mNaJinWin);
        UILabel labGift = GetChild<UILabel>("general/Sprite3/value", mNaJinWin);
        UILabel labExp = GetChild<UILabel>("value/labExp", mNaJinWin);
        UILabel labMoney = GetChild<UILabel>("value/labMoney", mNaJinWin);
        labTime.text = UtilTools.TimeFormat(totalTimeNum);
        labKill_num.text = killMonsterNum.ToString();
        labWave_num.text = sWaveMonsterNum.ToString();
        labGift.text = totalWaveMonsterNum.ToString();
        labExp.text = "0";
        labMoney.text = UtilTools.ConvertNumber(money);
        mNaJinWin.SetActive(true);
        SetGameWin(score);
    }

    /// <summary>
    /// The count field holds the number of values, two per item, so a count of 4 gives 2 items.
    /// Each item is an id string followed by a grade int.
    /// </summary>
    private void OnShowSecretNiBao(VarList args, int index)
    {
        int score = args.GetInt(index++);
        int surviveNumTime = args.GetInt(index++);
        int reachScoreNum = args.GetInt(index++);
        long killBossNum = args.GetInt(index++);
        int totalTimeNum = args.GetInt(index++);
        int n = args.GetInt(index++) / 2;

        awardItems.Clear();
        for (int i = 0; i < n ; i++)
        {
            Item item = new Item();
            item.itemId = args.GetString(index++);//物品
            item.value = args.GetInt(index++);//品阶
            awardItems.Add(item);
        }

        UILabel labTime = GetChild<UILabel>("general/Sprite0/value", mNiBaoWin);
        UILabel labKill_num = GetChild<UILabel>("general/Sprite1/value", mNiBaoWin);
        UILabel labWave_num = GetChild<UILabel>("general/Sprite2/value", mNiBaoWin);
        UILabel labGift = GetChild<UILabel>("general/Sprite3/value", mNiBaoWin);
        UILabel labExp = GetChild<UILabel>("value/labExp", mNiBaoWin);
        UILabel labMoney = GetChild<UILabel>("value/labMoney", mNiBaoWin);
        labTime.text = UtilTools.TimeFormat(totalTimeNum);
        labWave_num.text = surviveNumTime.ToString();
        labKill_num.text = reachScoreNum.ToString();
        labGift.text = killBossNum.ToString();
        labExp.text = "0";
        labMoney.text = "0";
        mNiBaoWin.SetActive(true);
        SetGameWin(score);
    }

    /// <summary>
    /// Reads seven ints before the item pairs. The labels show fractions: reachScore 3 with
    /// reachScore_Max 5 shows "3/5". The time label shows totalTime before passTime.
    /// </summary>
    private void OnShowSecretCangBin(VarList args, int index)
    {
        int score = args.GetInt(index++);
        int totalTime = args.GetInt(index++);
        int passTime = args.GetInt(index++);
        int reachScore = args.GetInt(index++);
        int reachScore_Max = args.GetInt(index++);
        int bossCount = args.GetInt(index++);
        int bossCount_Max = args.GetInt(index++);
        int n = args.GetInt(index++) / 2;

        awardItems.Clear();
        for (int i = 0; i < n; i++)
        {
            Item item = new Item();
            item.itemId = args.GetString(index++);//物品
            item.value = args.GetInt(index++);//品阶
            awardItems.Add(item);
        }


        UILabel labKill_num = GetChild<UILabel>("general/Sprite2/labNum", mCangBinWin);
        UILabel labWave_num = GetChild<UILabel>("general/Sprite0/labTime", mCangBinWin);
        UILabel labGift = GetChild<UILabel>("general/Sprite3/labBoss", mCangBinWin);
        UILabel labExp = GetChild<UILabel>("value/labExp", mCangBinWin);
        UILabel labMoney = GetChild<UILabel>("value/labMoney", mCangBinWin);
        labExp.text = "0";
        labMoney.text = "0";
        labKill_num.text = UtilTools.StringBuilder(reachScore.ToString(), "/", reachScore_Max);
        labGift.text = UtilTools.StringBuilder(bossCount.ToString(), "/", bossCount_Max);
        labWave_num.text = UtilTools.StringBuilder(totalTime.ToString(), "/", passTime);
        mCangBinWin.SetActive(true);
        SetGameWin(score);
    }


    /// <summary>
    /// Recursive chain driven by animation callbacks. With score 2, effect 0 plays; its callback
    /// shows star 0 and recurses with index 1. Effect 1 does the same and recurses with index 2,
    /// which fails index &lt; score and starts the 0.5 second award timer. A score of 0 starts the
    /// timer at once. Scores above 3 stop at the three effects.
    /// </summary>
    void SetStarOverAni(int index, int score)
    {
        if (index < score && index < stareffects.Length)
        {
            UISpriteAnimation uiS = stareffects[index].GetComponent<UISpriteAnimation>();
            stareffects[index].SetActive(true);
            uiS.m_callBack = delegate
            {
                stareffects[index].SetActive(false);
                mstars[index].SetActive(true);
                SetStarOverAni(++index, score);
            };
        }
        else
        {
            TimerManager.AddTimer("SecretOver_EquipSound", 0.5f, OnSecretOverEquipSound);
        }
    }

    /// <summary>
    /// Grid callback for each added Item. It resolves display info from the id and grade through
    /// ShowTip and draws it into the cell; a null cell is skipped.
    /// </summary>
    void UpdateChangeItem(UIGridItem griditem)
    {
        if (griditem == null)
        {
            return;
        }
        
        Item itemet = griditem.oData as Item;
        PackItemInfo data = Instance.Get<ShowTip>().GetItemInfo(itemet.itemId, itemet.value);

        ItemObjectShow.SingleItemShow(data, griditem.transform);
    }

    /// <summary>
    /// Equipment uses the item's stored grade as the tip colour; other items use the colour level
    /// from their item info. An id with no item info shows no tip.
    /// </summary>
    void OnShowTip(GameObject go)
    {
        UIGridItem item = go.GetComponent<UIGridItem>();
        Item itemet = item.oData as Item;
        ItemInfo info = UtilsProp.GetItemInfo(itemet.itemId, 0);
        if (info == null)
        {
            return;
        }
        int color = 0;
        if (info.type == ItemInfo.Type.Equip)
        {
            color = itemet.value;
        }
        else
        {
            color = info.iColorLevel;
        }
        Instance.Get<ShowTip>().ShowItemTip(itemet.itemId, color);
    }

    /// <summary>
    /// Items 0 to 5 each play a sound and a flash at x = index × cellWidth, so index 2 with 80-wide
    /// cells gives x = 160. The next item waits for that flash's callback. From index 6 on, the
    /// remaining items are added at once by direct recursion. An empty list adds nothing.
    /// </summary>
    void SetEquipOverAni(int index, List<Item> list)
    {
        if (index < list.Count)
        {
            if (index < 6)
            {
                SoundControl.PlayUIAudio(49);
                equipEffect.gameObject.SetActive(true);
                Vector3 v3 = Vector3.zero;
                v3.x = index * mgrid.cellWidth;
                v3.y = 0;
                v3.z = 0;
                equipEffect.transform.localPosition = v3;
                Item itemet = list[index];
                mgrid.AddCustomData(itemet);
                mgrid.UpdateCustomView();
                equipEffect.Replay();
                equipEffect.m_callBack = delegate
                {
                    equipEffect.gameObject.SetActive(false);
                    SetEquipOverAni(++index, list);
                };
            }
            else
            {
                Item itemet = list[index];
                mgrid.AddCustomData(itemet);
                mgrid.UpdateCustomView();
                SetEquipOverAni(++index, list);
            }
        }
    }

    /// <summary>
    /// Tints the sprite white when change is true and black otherwise.
    /// </summary>
    void SetGreyColor(UISprite sprite, bool change)
    {
        if (change)
        {
            sprite.color = Color.white;
        }
        else
        {
            sprite.color = Color.black;
        }
    }

    /// <summary>
    /// Clears both the award list and the grid so the next showing starts empty.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        awardItems.Clear();
        mgrid.ClearCustomGrid();
    }

    /// <summary>
    /// Close sends QUERY_SCENE sub-command 4 and does not hide the panel here. The three fail-block
    /// buttons open the equipment, skill and strengthen views unless already open, with strengthen
    /// on its STRENGTHEN tab.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 4);
        }
        else if (sender == mrongBtn.gameObject)
        {
            if (!GUIManager.HasView<EquipmenetMain>())
            {
                GUIManager.ShowView<EquipmenetMain>();
            }
        }
        else if (sender == mskillBtn.gameObject)
        {
            if (!GUIManager.HasView<SkillPanel>())
            {
                GUIManager.ShowView<SkillPanel>();
            }
        }
        else if (sender == mqiangBtn.gameObject)
        {
            if (!GUIManager.HasView<StrengthenPanel>())
            {
                StrengthenPanel.PanelOpenParam openParam = new StrengthenPanel.PanelOpenParam();
                openParam.tab = StrengthenPanel.TABNAME.STRENGTHEN;
                GUIManager.ShowView<StrengthenPanel>(openParam);
            }
        }
    }

    public override void OnDestroy()
    {
        for (int i = 0; i < mstars.Length; i++)
        {
            mstars[i] = null;
        }
        mclose = null;
        mrongBtn = null;
        mskillBtn = null;
        mqiangBtn = null;
        mgrid = null;

        mCangBinWin = null;
        mNiBaoWin = null;
        mNaJinWin = null;
        mFail = null;
        mEquip = null;

        for (int i = 0; i < stareffects.Length; i++)
        {
            stareffects[i] = null;
        }

        if (awardItems != null)
        {
            awardItems.Clear();
        }
        mFailTexture = null;
        equipEffect = null;
        base.OnDestroy();
    }
}
