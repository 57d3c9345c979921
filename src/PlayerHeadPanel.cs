/*
 * Holds hidden template widgets for overhead name labels, floating hurt text, health bars, a guide
 * arrow and level-up icons, and hands out clones of them, reusing objects that callers return.
 * OnStart looks up the templates, hides them and registers the panel with PlayerHeadControl. After
 * that, each Get method pops the last returned object from its list or clones the template, and
 * the matching Destroy or Delect method resets and hides the object and pushes it back.
 * QualityChange reads a cap on outstanding hurt text from config for the current image quality.
 * Clear destroys only pooled objects, never those still handed out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerHeadPanel : IView
{
    //箭头
    private const string mstrUIArrow = "jiantouyindao00001";
    private const string mstrSmallArrow = "jiantou";
    private const string mstrNationWarArrow = "xinshouguozhanyindaojiantou";
    //Label的箱子
    public Transform mTextContainer;
    //文本
    private UILabel mTextLabel;
    //飘字  
    private TextHurtLabel mTextHurtContent;
    //提升label
    private UISprite mLevelUp;
    //红血
    private UISlider mRedBar;
    //蓝
    private UISlider mBlueBar;
    //绿
    private UISlider mGreenBar;
    //黄
    private GameObject mGuardBar;

    //炼体
    public GameObject mSignEffect;
    //buffer状态
    private GameObject mBufferNameLabel;
    /// 跳转地址
    private UISprite mUIArrow;
    /// 飘字的数量
    private int miCurHurtTxtNum = 0;

    //文本数组   所有的label
    private List<UILabel> mTextContainerList = new List<UILabel>();
    //飘字数组
    private List<TextHurtLabel> mTextHurtList = new List<TextHurtLabel>();
    //限制
    private int miHurtTxtTotalNum = 50;
    //血条数组
    private List<UISlider> mRedBarPoolList = new List<UISlider>();
    //蓝色
    private List<UISlider> mBlueBarPoolList = new List<UISlider>();
    //绿色
    private List<UISlider> mGreenBarPoolList = new List<UISlider>();
    /// <summary>
    /// Yellow guard bars are pooled as GameObjects, not UISlider, so they come back through
    /// DelectGuardSliders rather than DelectSlider.
    /// </summary>
    private List<GameObject> mGuardBarPoolList = new List<GameObject>();


    /// <summary>
    /// The base name is the same one HeadPanelClear passes to GUIManager.GetViewRuning.
    /// </summary>
    public PlayerHeadPanel() :
        base("PlayerHeadPanel")
    {
        isDefault = true;
        isSound = false;
        isMainView = true;
    }

    //清除
    public static void HeadPanelClear()
    {
        // When no running panel is found, nothing is cleared.
        PlayerHeadPanel headPanel = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
        if (null != headPanel)
        {
            headPanel.Clear();
        }
    }

    /// <summary>
    /// Each template is hidden right after lookup, so only the clones handed out are shown.
    /// Registering with PlayerHeadControl gives it this panel, and the BufferName child becomes the
    /// source of a PoolManager prefab pool.
    /// </summary>
    public override void OnStart()
    {
        isGuideDefault = true;
        uiFlag = 0;
        //获取节点
        mTextContainer = this.GetChild("TextContent").transform;
        mTextLabel = this.GetChild<UILabel>("TextContent/TextLabel");

        GameObject hurtPrefab = this.GetChild("TextContent/TextHurtContent");
        // The TextHurtLabel component is added at run time, so the hurt template and every clone
        // of it carry the component.
        mTextHurtContent = hurtPrefab.AddComponent<TextHurtLabel>();
        mLevelUp = this.GetChild<UISprite>("TextContent/LevelUp");
        mUIArrow = this.GetChild<UISprite>("dirArrow");
        mRedBar = this.GetChild<UISlider>("TextContent/RedBar");
        mGuardBar = this.GetChild("TextContent/GuardBar");
        mBlueBar = this.GetChild<UISlider>("TextContent/BlueBar");
        mGreenBar = this.GetChild<UISlider>("TextContent/GreenBar");
        mTextLabel.gameObject.SetActive(false);
        mTextHurtContent.gameObject.SetActive(false);
        mLevelUp.gameObject.SetActive(false);
        mUIArrow.gameObject.SetActive(false);
        mRedBar.gameObject.SetActive(false);
        mGuardBar.gameObject.SetActive(false);
        mBlueBar.gameObject.SetActive(false);
        mGreenBar.gameObject.SetActive(false);
        Instance.Get<PlayerHeadControl>().mPlayerHead = this;
        mBufferNameLabel = this.GetChild("TextContent/BufferName");
        PoolManager.CreatePrefabPools(SpawnPoolAssets.PlayerHeadPanel_BufferName_prefab, mBufferNameLabel, true);
    }

    //画质修改时调用
    void QualityChange(params object[] args)
    {
        // Reads a comma list holding one hurt-text cap per image quality level, indexed by level:
        // with "20,35,50" and quality 1 the cap becomes 35. An empty config or a level outside the
        // list keeps the current cap, which starts at 50.
        string valStr = GameConfigManager.GetConfigDataById("Quality_HurtTextNum");
        if (!string.IsNullOrEmpty(valStr))
        {
            string[] valArr = valStr.Split(',');
            if ((int)SystemSetting.ImageQuality >= 0 && (int)SystemSetting.ImageQuality < valArr.Length)
            {
                miHurtTxtTotalNum = int.Parse(valArr[(int)SystemSetting.ImageQuality]);
            }
        }
    }

    public override void OnShow()
    {
        // Calling QualityChange once right away makes the cap match the current quality before any
        // change callback fires.
        SystemSetting.imageQualityCallback.AppendCalls(QualityChange);
        QualityChange(null);

        base.OnShow();
    }

    /// <summary>
    /// 最快速度删除炼体特效
    /// </summary>
    public void deleteSignEffect()
    {
        if (mSignEffect != null)
        {
            DestroyUtils.GameDestory(mSignEffect);
            mSignEffect = null;
        }
    }

    /// <summary>
    /// 保存特效
    /// </summary>
    /// <param name="obj"></param>
    public void saveSignEffect(GameObject obj)
    {
        // The object is stored even when it has no parent. Only when it has a parent is an older
        // child named signEffect destroyed and the new object renamed, so that parent keeps a
        // single effect with that name.
        mSignEffect = obj;
        if (obj.transform.parent == null)
        {
            return;
        }
        //解决代码重复添加的问题
        Transform effect = obj.transform.parent.FindChild("signEffect");
        if (effect != null)
        {
            DestroyUtils.GameDestory(effect.gameObject);
        }
        mSignEffect.name = "signEffect";
    }

    public void Clear()
    {
        // Destroys the objects waiting in the pools; objects still held by callers are untouched.
        // The hurt-text count is still zeroed, so GetHurtText can again hand out a full cap.
        if (null != mTextContainerList)
        {
            for (int i = 0; i < mTextContainerList.Count; i++)
            {
                UILabel element = mTextContainerList[i];
                if (null != element && null != element.gameObject)
                {
                    GameObject.Destroy(element.gameObject);
                }
            }
            mTextContainerList.Clear();
        }

        miCurHurtTxtNum = 0;

        if (null != mTextHurtList)
        {
            for (int i = 0; i < mTextHurtList.Count; i++)
            {
                TextHurtLabel element = mTextHurtList[i];
                if (null != element && null != element.gameObject)
                {
                    GameObject.Destroy(element.gameObject);
                }
            }
            mTextHurtList.Clear();
        }

        if (null != mRedBarPoolList)
        {
            for (int i = 0; i < mRedBarPoolList.Count; i++)
            {
                UISlider element = mRedBarPoolList[i];
                if (null != element && null != element.gameObject)
                {
                    GameObject.Destroy(element.gameObject);
                }
            }

            mRedBarPoolList.Clear();
        }

        if (null != mBlueBarPoolList)
        {
            for (int i = 0; i < mBlueBarPoolList.Count; i++)
            {
                UISlider element = mBlueBarPoolList[i];
                if (null != element && null != element.gameObject)
                {
                    GameObject.Destroy(element.gameObject);
                }
            }

            mBlueBarPoolList.Clear();
        }

        if (null != mGreenBarPoolList)
        {
            for (int i = 0; i < mGreenBarPoolList.Count; i++)
            {
                UISlider element = mGreenBarPoolList[i];
                if (null != element && null != element.gameObject)
                {
                    GameObject.Destroy(element.gameObject);
                }
            }

            mGreenBarPoolList.Clear();
        }

        if (null != mGuardBarPoolList)
        {
            for (int i = 0; i < mGuardBarPoolList.Count; i++)
            {
                GameObject element = mGuardBarPoolList[i];
                if (null != element && null != element.gameObject)
                {
                    GameObject.Destroy(element.gameObject);
                }
            }

            mGuardBarPoolList.Clear();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        // Unhooking the quality callback first stops a later quality change from calling into this
        // destroyed panel.
        SystemSetting.imageQualityCallback.RemoveCalls(QualityChange);
        Clear();
        // With the templates nulled, GetText (which tests mTextLabel) returns null, and so do
        // GetHurtText and the bar getters (which test mTextHurtContent).
        mTextContainer = null;
        mTextLabel = null;
        mTextHurtContent = null;
        mLevelUp = null;
        mRedBar = null;
        mBlueBar = null;
        mGreenBar = null;
        mUIArrow = null;
        mGuardBar = null;
        deleteSignEffect();
    }
    // 得到箭头
    public UISprite GetArrow(int type = 3)
    {
        // Type 1, 2 or 3 picks one of the three arrow sprites, with 3 as the default; any other
        // type leaves the sprite name empty. MakePixelPerfect runs only when the sprite changes.
        // Every caller receives the same single arrow, reset to unit scale and shown.
        string arrStr = string.Empty;

        switch (type)
        {
            case 1:
                arrStr = mstrUIArrow;
                break;
            case 2:
                arrStr = mstrSmallArrow;
                break;
            case 3:
                arrStr = mstrNationWarArrow;
                break;
            default:
                break;
        }
        if (mUIArrow.spriteName != arrStr)
        {
            mUIArrow.spriteName = arrStr;
            mUIArrow.MakePixelPerfect();
        }
        mUIArrow.transform.localScale = Vector3.one;
        mUIArrow.gameObject.SetActive(true);
        return mUIArrow;
    }

    public void HideArrow()
    {
        if (mUIArrow != null)
        {
            mUIArrow.gameObject.SetActive(false);
        }
    }
    //提升label
    public UISprite GetLevelUp()
    {
        // Level-up icons are not pooled: each call makes a new clone under the text container, and
        // the caller owns it.
        UISprite spt = GameObject.Instantiate(mLevelUp, Vector3.zero, Quaternion.identity) as UISprite;
        spt.transform.parent = mTextContainer;
        spt.transform.localScale = Vector3.one;
        spt.gameObject.SetActive(true);
        return spt;
    }

    //文本

    public UILabel GetText()
    {
        if (mTextLabel == null)
        {
            return null;
        }

        UILabel lab;
        // Takes the most recently returned label first, so the list works as a stack; a clone is
        // made only when the list is empty.
        if (mTextContainerList.Count > 0)
        {
            lab = mTextContainerList[mTextContainerList.Count - 1];
            mTextContainerList.RemoveAt(mTextContainerList.Count - 1);
        }
        else
        {
            lab = GameObject.Instantiate(mTextLabel, Vector3.zero, Quaternion.identity) as UILabel;
        }
        lab.transform.parent = mTextContainer;
        lab.transform.localScale = Vector3.one;
        // 使坐标从y偏移1280的位置开始 用于解决setActive(false)时 有可能会阅读影响届面终坐标;
        lab.transform.localPosition = Vector3.up * 1280f;
        lab.gameObject.SetActive(true);
        // 以下使文本回到初始状态
        lab.gameObject.SetActive(false);
        lab.gameObject.SetActive(true);
        // Font size and enabled state are reset because a pooled label may come back changed by
        // its previous user.
        lab.fontSize = 22;
        lab.enabled = true;

        return lab;
    }
    //删除文本
    public bool DestroyText(UILabel labTxt)
    {
        // A null label is not pooled and returns false.
        if (labTxt == null)
        {
            return false;
        }

        labTxt.text = string.Empty;

        // Decoration children a previous owner may have shown are hidden by name, so the next
        // GetText caller starts from a bare label; children with other names keep their state.
        Transform headFrameTrans = labTxt.transform.FindChild("RankIcon");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }

        headFrameTrans = labTxt.transform.FindChild("Designation");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }
        headFrameTrans = labTxt.transform.FindChild("GuildLab");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }

        headFrameTrans = labTxt.transform.FindChild("NationPostIcon");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }

        //如果人物的隐藏vip
        headFrameTrans = labTxt.transform.FindChild("Vip");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }
        headFrameTrans = labTxt.transform.FindChild("Kill");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }
        headFrameTrans = labTxt.transform.FindChild("Qinglv");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }
        headFrameTrans = labTxt.transform.FindChild("Sex");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }
        headFrameTrans = labTxt.transform.FindChild("Flag");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }

        headFrameTrans = labTxt.transform.FindChild("signEffect");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }

        headFrameTrans = labTxt.transform.FindChild("KillerEffect");
        if (headFrameTrans != null)
        {
            headFrameTrans.gameObject.SetActive(false);
        }

        labTxt.gameObject.SetActive(false);
        // The label is kept, not destroyed, and is the next one GetText hands out.
        mTextContainerList.Add(labTxt);
        return true;
    }

    //飘字
    public TextHurtLabel GetHurtText()
    {
        // miCurHurtTxtNum counts hurt text handed out and not yet returned. At the cap (for
        // example 50 out with the default cap), callers get null until DestoryHurtLabel returns
        // one.
        if (miCurHurtTxtNum >= miHurtTxtTotalNum)
        {
            return null;
        }

        if (mTextHurtContent == null)
        {
            return null;
        }

        TextHurtLabel txtLab;
        if (mTextHurtList.Count > 0)
        {
            txtLab = mTextHurtList[mTextHurtList.Count - 1];
            mTextHurtList.RemoveAt(mTextHurtList.Count - 1);
        }
        else
        {
            txtLab = GameObject.Instantiate(mTextHurtContent, Vector3.zero, Quaternion.identity) as TextHurtLabel;
        }
        txtLab.transform.parent = mTextContainer;
        Vector3 NewPos = Vector3.zero;
        // New hurt text is parked at local x 1000 until the caller places it.
        NewPos.x = 1000;
        NewPos.y = 0;
        NewPos.z = 0;
        txtLab.transform.localPosition = NewPos;
        txtLab.transform.localScale = Vector3.one;
        txtLab.gameObject.SetActive(true);
        miCurHurtTxtNum++;
        return txtLab;
    }
    //突出飘字
    public bool DestoryHurtLabel(TextHurtLabel labTxt)
    {
        if (labTxt == null)
        {
            return false;
        }

        // InitText resets the label before it waits in the pool, and the count drops so one more
        // can be handed out.
        labTxt.InitText();

        labTxt.gameObject.SetActive(false);
        mTextHurtList.Add(labTxt);
        miCurHurtTxtNum--;
        return true;
    }

    // 得到血条块
    public UISlider GetSlider(int state = 1)
    {
        // State 1 gives red, 2 blue and 3 green; any other state returns null.
        UISlider slider = null;
        if (state == 1)
        {
            slider = GetRedSlider();
        }
        else if (state == 2)
        {
            slider = GetBlueSlider();
        }
        else if (state == 3)
        {
            slider = GetGreenSlider();
        }
        return slider;
    }
    //血条
    public UISlider GetRedSlider()
    {
        // Every bar getter tests mTextHurtContent, which OnDestroy nulls, so after destruction
        // they all return null.
        if (mTextHurtContent == null)
        {
            return null;
        }

        // The bar is placed at the red template's local position after parenting; the blue and
        // green getters use the same red position.
        Vector3 NewPos = mRedBar.transform.localPosition;
        UISlider slider;
        if (mRedBarPoolList.Count > 0)
        {
            slider = mRedBarPoolList[mRedBarPoolList.Count - 1];
            mRedBarPoolList.RemoveAt(mRedBarPoolList.Count - 1);
        }
        else
        {
            slider = GameObject.Instantiate(mRedBar, NewPos, Quaternion.identity) as UISlider;
        }

        slider.transform.parent = mTextContainer;
        slider.transform.localPosition = NewPos;
        slider.transform.localScale = Vector3.one;
        slider.gameObject.SetActive(true);
        return slider;
    }

    //黄色血条
    public GameObject GetGuardSlider()
    {
        if (mTextHurtContent == null)
        {
            return null;
        }
        // Returns null when the guard template is missing. A clone that fails the GameObject cast
        // is returned as null without setup.
        if (this.mGuardBar != null)
        {


            Vector3 NewPos = mGuardBar.transform.localPosition;
            GameObject slider;
            if (mGuardBarPoolList.Count > 0)
            {
                slider = mGuardBarPoolList[mGuardBarPoolList.Count - 1];
                mGuardBarPoolList.RemoveAt(mGuardBarPoolList.Count - 1);
            }
            else
            {
                slider = GameObject.Instantiate(mGuardBar, NewPos, Quaternion.identity) as GameObject;
            }

            if (slider != null)
            {
                slider.transform.parent = mTextContainer;
                slider.transform.localPosition = NewPos;
                slider.transform.localScale = Vector3.one;
                slider.gameObject.SetActive(true);
            }
            return slider;
        }
        else
        {
            return null;
        }
    }

    public UISlider GetBlueSlider()
    {
        if (mTextHurtContent == null)
        {
            return null;
        }

        Vector3 NewPos = mRedBar.transform.localPosition;
        UISlider slider;
        if (mBlueBarPoolList.Count > 0)
        {
            slider = mBlueBarPoolList[mBlueBarPoolList.Count - 1];
            mBlueBarPoolList.RemoveAt(mBlueBarPoolList.Count - 1);

        }
        else
        {
            slider = GameObject.Instantiate(mBlueBar, NewPos, Quaternion.identity) as UISlider;
        }

        slider.transform.parent = mTextContainer;
        slider.transform.localPosition = NewPos;
        slider.transform.localScale = Vector3.one;
        slider.gameObject.SetActive(true);
        return slider;
    }

    public UISlider GetGreenSlider()
    {
        if (mTextHurtContent == null)
        {
            return null;
        }

        Vector3 NewPos = mRedBar.transform.localPosition;
        UISlider slider;
        if (mGreenBarPoolList.Count > 0)
        {
            slider = mGreenBarPoolList[mGreenBarPoolList.Count - 1];
            mGreenBarPoolList.RemoveAt(mGreenBarPoolList.Count - 1);

        }
        else
        {
            slider = GameObject.Instantiate(mGreenBar, NewPos, Quaternion.identity) as UISlider;
        }

        slider.transform.parent = mTextContainer;
        slider.transform.localPosition = NewPos;
        slider.transform.localScale = Vector3.one;
        slider.gameObject.SetActive(true);
        return slider;
    }

    public bool DelectSlider(UISlider slider, int state)
    {
        // A null slider or a missing container returns false, and nothing is pooled.
        if (slider == null || slider.gameObject == null)
        {
            return false;
        }

        if (mTextContainer == null)
        {
            return false;
        }

        // State 1 goes to the red pool, 2 to blue and any other value to green, whereas GetSlider
        // returns green only for 3.
        if (state == 1)
        {
            mRedBarPoolList.Add(slider);
        }
        else if (state == 2)
        {
            mBlueBarPoolList.Add(slider);
        }
        else
        {
            mGreenBarPoolList.Add(slider);
        }
        // Reparenting pulls the bar back under the container from wherever the caller attached it
        // before it is hidden.
        slider.transform.parent = mTextContainer;
        slider.gameObject.SetActive(false);
        return true;
    }

    public bool DelectGuardSliders(GameObject slider)
    {
        // Returns false only when the container is gone; a null slider still returns true but
        // nothing is pooled.
        if (mTextContainer == null)
        {
            return false;
        }

        if (slider != null && slider.gameObject != null)
        {
            mGuardBarPoolList.Add(slider);
            slider.transform.parent = mTextContainer;
            slider.gameObject.SetActive(false);
        }
        return true;
    }
}
