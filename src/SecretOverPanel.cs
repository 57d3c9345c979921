/*
 * Shows the end-of-run result screen for a secret stage, with either a win layout (stars,
 * statistics, rewards) or a fail layout (shortcut buttons, rewards). OnShow reads the results from
 * a VarList, fills the labels and rebuilds the reward list, then branches to SetGameWin or
 * SetGameFail. A win plays an effect, and a one-second timer then chains the star animations one
 * by one through sprite-animation callbacks; after the last star, a 0.5-second timer starts the
 * reward reveal. A fail starts the reward reveal at once. OnHide resets the stars, the grid and
 * both named timers so the panel can be shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretOverPanel : IView
{
    UILabel mlabNum;
    UILabel mlabTime;
    UILabel mlabBoss;
    UILabel mlabGNum;
    /// <summary>
    /// Star icons for scores 1 to 3, hidden in OnStart and OnHide and shown one at a time as each
    /// matching star effect finishes.
    /// </summary>
    GameObject[] mstars = new GameObject[3];
    UILabel mlabExp;
    UILabel mlabMoney;
    UIButton mclose;
    UIButton mrongBtn;
    UIButton mskillBtn;
    UIButton mqiangBtn;

    UIGrid mgrid;
    GameObject mWin;
    GameObject mFail;
    GameObject mEquip;
    /// <summary>
    /// Parallel to mstars: SetStarOverAni uses the same index to play the effect and then reveal
    /// the star.
    /// </summary>
    GameObject[] stareffects = new GameObject[3];
    UITexture mFailTexture;
    UISpriteAnimation equipEffect;
    /// <summary>
    /// Filled by OnShow and consumed by SetEquipOverAni; cleared on every show and hide so rewards
    /// never pile up across runs.
    /// </summary>
    List<Item> awardItems = new List<Item>();
    public SecretOverPanel() : base("SecretOverPanel") 
	{ 
		uiFlag = 1;
		isDefault = true;
		isHideMainView = true; 
	}    
    
    public override void OnStart()
    {
        equipEffect = this.GetChild<UISpriteAnimation>("box/EquipPanel/grid/effect");
        mlabNum = this.GetChild<UILabel>("win/general/Sprite2/labNum");
        mlabTime = this.GetChild<UILabel>("win/general/Sprite0/labTime");
        mlabBoss = this.GetChild<UILabel>("win/general/Sprite3/labBoss");
        mlabGNum = this.GetChild<UILabel>("win/general/Sprite1/labGNum");
        mstars[0] = this.GetChild("win/general/star0");
        mstars[0].SetActive(false);
        mstars[1] = this.GetChild("win/general/star1");
        mstars[1].SetActive(false);
        mstars[2] = this.GetChild("win/general/star2");
        mstars[2].SetActive(false);
        mlabExp = this.GetChild<UILabel>("win/value/labExp");
        mlabMoney = this.GetChild<UILabel>("win/value/labMoney");
        mclose = this.GetChild<UIButton>("close");
        mFailTexture = this.GetChild<UITexture>("fail/Texture");
        mrongBtn = this.GetChild<UIButton>("fail/skillb/rongBtn");
        mskillBtn = this.GetChild<UIButton>("fail/skillb/skillBtn");
        mqiangBtn = this.GetChild<UIButton>("fail/skillb/qiangBtn");

        mgrid = this.GetChild<UIGrid>("box/EquipPanel/grid");
        // Each data item added with AddCustomData is drawn through UpdateChangeItem.
        mgrid.BindCustomCallBack(UpdateChangeItem);
        mgrid.StartCustom();
        stareffects[0] = this.GetChild("win/general/stareffect0");
        stareffects[0].SetActive(false);
        stareffects[1] = this.GetChild("win/general/stareffect1");
        stareffects[1].SetActive(false);
        stareffects[2] = this.GetChild("win/general/stareffect2");
        stareffects[2].SetActive(false);

        mWin = this.GetChild("win");
        mFail = this.GetChild("fail");
        mEquip = this.GetChild("box");
    }

    private void SetGameWin(int score)
    {
        Vector3 star = Vector3.zero;
        star.y += 70;
        // The win effect sits 70 units above the panel origin, scaled to 390, on the Dialogue
        // layer.
        UtilTools.InstantiateUIEffectLayer(mWin.transform, "UI_shengli_whx", Vector3.one * 390, star, null, LayerMask.NameToLayer("Dialogue"));
        // The timer is named so OnHide can cancel it; if the panel hides within the second, the
        // stars and rewards never start.
        TimerManager.AddTimer("SecretOver_WinStarClip", 1, () =>
        {
            // Only scores 1 to 3 play a sound; with score 0, SetStarOverAni(0, 0) goes straight to
            // the reward timer.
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
        });
        mWin.SetActive(true);
        mFail.SetActive(false);
        Vector3 pos = Vector3.zero;
        pos.x = 0;
        pos.y = -190;
        pos.z = 0;
        // The reward box sits below the win statistics, while the fail layout puts it higher, at y
        // 38.
        mEquip.transform.localPosition = pos;
    }
    private void SetGameFail()
    {
        SoundControl.PlayUIAudio(51);
        UtilTools.SetMainTexture(mFailTexture, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "shibai"));
        mWin.SetActive(false);
        mFail.SetActive(true);
        Vector3 pos = Vector3.zero;
        pos.x = 0;
        pos.y = 38;
        pos.z = 0;
        mEquip.transform.localPosition = pos;
        // Without stars to wait for, the reward reveal starts immediately.
        OnSecretOverEquipSound();
    }
    public override void OnShow(object arge)
    {
        base.OnShow();
        // Result fields start at index 3 and are read in a fixed order, each read advancing index;
        // one value is skipped after killNum.
        int index = 3;
        SysUtils.VarList args = arge as SysUtils.VarList;
        int result = args.GetInt(index++);
        int star = args.GetInt(index++);
        int killNum = args.GetInt(index++);
        index++;
        int image = args.GetInt(index++);
        int maxDamage = args.GetInt(index++);
        int useTime = args.GetInt(index++);
        int killBossTime = args.GetInt(index++);
        long money = args.GetInt64(index++);
        long exp = args.GetInt64(index++);

        // extSize counts single entries, and each reward takes two (id, then value), so extSize 6
        // gives 3 items; an odd count leaves its last entry unread.
        int extSize = args.GetInt(index++);
        awardItems.Clear();

        for (int i = 0; i < extSize / 2; ++i)
        {
            Item item = new Item();
            item.itemId = args.GetString(index++);
            item.value = args.GetInt(index++);
            awardItems.Add(item);
        }

        // Shown as "image/maxDamage", for example "5/12".
        mlabGNum.text = UtilTools.StringBuilder(image.ToString(), "/",maxDamage );
        mlabNum.text = killNum.ToString();
        mlabBoss.text = UtilTools.TimeFormat(killBossTime);
        mlabTime.text = UtilTools.TimeFormat(useTime);
        mlabMoney.text = money.ToString();
        mlabExp.text = exp.ToString();
        // Only result 0 counts as a fail; any other value shows the win layout.
        if (result == 0)
        {
            SetGameFail();
        }
        else
        {
            SetGameWin(star);
        }
        GUIManager.ShowSceneCG(true);
    }
    private void SetStarOverAni(int index, int score)
    {
        if (this == null)
        {
            return;
        }
        // The method recurses through animation callbacks. With score 2: effect 0 finishes and
        // shows star 0, effect 1 finishes and shows star 1, then index 2 fails the test and the
        // reward timer starts.
        if (index < score && index < stareffects.Length)
        {
            UISpriteAnimation uiSprite = stareffects[index].GetComponent<UISpriteAnimation>();
            stareffects[index].SetActive(true);
            uiSprite.m_callBack = () =>
            {
                stareffects[index].SetActive(false);
                mstars[index].SetActive(true);
                SetStarOverAni(++index, score);
            };

        }
        else
        {
            // Named so OnHide can cancel a reveal that is still waiting.
            TimerManager.AddTimer("SecretOver_EquipSound", 0.5f,OnSecretOverEquipSound);
        }
    }

    private void OnSecretOverEquipSound()
    {
        SetEquipOverAni(0, awardItems);
    }

    private void UpdateChangeItem(UIGridItem griditem)
    {
        if(griditem == null)
        {
            return;
        }
        Item info = griditem.oData as Item;
        // Display data comes from the item id and its value through ShowTip, then is drawn into
        // the grid cell.
        var iteminfo = Instance.Get<ShowTip>().GetItemInfo(info.itemId, info.value);
        ItemObjectShow.SingleItemShow(iteminfo, griditem.transform);
    }
    private void OnShowTip(GameObject go)
    {
        UIGridItem item = go.GetComponent<UIGridItem>();
        Item info = item.oData as Item;
        var tmplInfo = UtilsProp.GetItemInfo(info.itemId,0);
        if (tmplInfo == null)
        {
            return;
        }
        int colorLevel = 0;
        // For equipment the reward value is the color level; other items use their template's
        // color level.
        if (tmplInfo.type == ItemInfo.Type.Equip)
        {
            colorLevel = info.value;
        }
        else
        {
            colorLevel = tmplInfo.iColorLevel;
        }
        Instance.Get<ShowTip>().ShowItemTip(info.itemId, colorLevel);
    }

    class Item
    {
        public string itemId;
        public int value;
    }

    void SetEquipOverAni(int index, List<Item> list)
    {
        // Stops once every reward is in the grid; an empty list adds nothing.
        if (index < list.Count)
        {
            // Each of the first eight rewards plays a sound and the effect, and the next one waits
            // for the effect callback. The effect moves to index * cellWidth, so index 3 with
            // cellWidth 100 sits at x 300.
            if (index < 8)
            {
                SoundControl.PlayUIAudio(49);
                equipEffect.gameObject.SetActive(true);
                Vector3 pos = Vector3.zero;
                pos.x = index * mgrid.cellWidth;
                equipEffect.transform.localPosition = pos;
                Item item = list[index];
                mgrid.AddCustomData(item);
                mgrid.UpdateCustomView();
                equipEffect.Replay();
                // The callback is replaced at each step, so only the latest reward continues the
                // chain.
                equipEffect.m_callBack = () =>
                {
                    equipEffect.gameObject.SetActive(false);
                    SetEquipOverAni(++index, list);
                };
            }
            else
            {
                // From the ninth reward on, items are added at once, with no effect or sound.
                Item item = list[index];
                mgrid.AddCustomData(item);
                mgrid.UpdateCustomView();
                SetEquipOverAni(++index, list);
            }
        }
    }

    private void SetGreyColor(UISprite sprite, bool change)
    {
        // A true change gives white, otherwise black.
        if (change)
        {
            sprite.color = Color.white;
        }
        else
        {
            sprite.color = Color.black;
        }
    }
    public override void OnHide()
    {
        base.OnHide();

        // Clearing the list and grid here means the next OnShow starts from an empty reward view.
        awardItems.Clear();
        mgrid.ClearCustomGrid();
        for (int i = 0; i < mstars.Length; i++)
        {
            mstars[i].SetActive(false);
            stareffects[i].SetActive(false);
        }
        // Cancels pending timers so no star or reward sequence starts after the panel is hidden.
        TimerManager.DestroyTimer("SecretOver_WinStarClip");
        TimerManager.DestroyTimer("SecretOver_EquipSound");
        if (GUIManager.mbShowCG)
        {
            GUIManager.ShowSceneCG(false);
        }
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            // Close sends the scene query message with argument 4 and does not hide the panel
            // itself.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 4);
        }
        else if (sender == mrongBtn.gameObject)
        {
            // Each fail shortcut opens its view only if it is not already open.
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

                GUIManager.ShowView<StrengthenPanel>();
            }
        }
    }
    public override void OnDestroy()
    {
        // Drops the references to UI objects before the base cleanup.
        mlabNum = null;
        mlabTime = null;
        mlabBoss = null;
        mlabGNum = null;
        for(int i = 0;i < mstars.Length;i++)
        {
            mstars[i] = null;
        }
        mstars = null;
        mlabExp = null;
        mlabMoney = null;
        mclose = null;
        mrongBtn = null;
        mskillBtn = null;
        mqiangBtn = null;

        mgrid = null;
        mWin = null;
        mFail = null;
        mEquip = null;
        for(int i = 0;i < stareffects.Length;i++)
        {
            stareffects[i] = null;
        }

        if(awardItems != null)
        {
            awardItems.Clear();
        }
        mFailTexture = null;
        equipEffect = null;
        stareffects = null;
        base.OnDestroy();
    }
}
