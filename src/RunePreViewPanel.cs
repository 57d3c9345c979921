/*
 * Shows a popup that previews the rune rewards for the current role's job, with one framed block
 * per reward ID. OnShow asks RunePreViewCfg to load, and its callback loadXmlCmp turns each row's
 * reward string into RuneRewardInfo lists keyed by ID. showPanel then builds and stacks a frame
 * per ID. It fills the frames with icons one at a time through a repeating timer named
 * initEachBtn, moving to the next ID in IDlist once a frame is full. Each icon is registered in
 * mButtonEvent, so clicking it opens RuneTipsPanel for that rune.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RunePreViewPanel : IView
{
    /// <summary>
    /// Hidden template frame. Every reward block is an activated clone of it, placed under the same
    /// parent.
    /// </summary>
    private GameObject mRewardObj;
    private GameObject mClose;

    /// <summary>
    /// Index of the next icon to create in the frame being filled. setRewardBox resets it to zero
    /// for each frame.
    /// </summary>
    private int mIndexBtn;
    /// <summary>
    /// Position in IDlist of the frame the timer chain is currently filling.
    /// </summary>
    private int mIndexItem;

    private Dictionary<string, List<RuneRewardInfo>> mRuneRewardDic = new Dictionary<string, List<RuneRewardInfo>>();
    /// <summary>
    /// Frames in creation order with their reward counts. setFramePos stacks them in this order.
    /// </summary>
    private List<GameObjectInfo> objList = new List<GameObjectInfo>();
    /// <summary>
    /// Maps each created icon object to its reward so OnClick can find what was pressed.
    /// </summary>
    private Dictionary<GameObject, RuneRewardInfo> mButtonEvent = new Dictionary<GameObject, RuneRewardInfo>();
    private Dictionary<string, GameObject> itemObjDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// IDs in the order frames are built and then filled. showPanel rebuilds it from the dictionary
    /// keys.
    /// </summary>
    List<string> IDlist = new List<string>();
    public RunePreViewPanel() : 
            base("RunePreViewPanel")
    {
        isPop = true;
        isDefault = true;
        isBgReceiveEvent = true;
        isShowBlackBg = true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        mRewardObj = null;
        mClose = null;
        if (objList != null)
        {
            objList.Clear();
            objList = null;
        }
        if (mButtonEvent != null)
        {
            mButtonEvent.Clear();
            mButtonEvent = null;
        }
        if (mRuneRewardDic != null)
        {
            mRuneRewardDic.Clear();
            mRuneRewardDic = null;
        }
        if (IDlist != null)
        {
            IDlist.Clear();
            IDlist = null;
        }
        if (itemObjDic != null)
        {
            itemObjDic.Clear();
            itemObjDic = null;
        }
        // Stops any pending icon creation so no timer tick runs against the cleared collections.
        TimerManager.DestroyTimer("initEachBtn");
    }

    public class GameObjectInfo
    {
        public GameObject obj;
        public int num;
    }

    public class RuneRewardInfo
    {
        public string configID;
        public string color;
    }

    public override void OnStart()
    {
        mRewardObj = this.GetChild("back1/ScrollView/Item");
        mRewardObj.SetActive(false);

        mClose = this.GetChild("close");
    }

    public override void OnShow()
    {
        base.OnShow();
        RunePreViewCfg.Init(loadXmlCmp);
    }

    private void showPanel()
    {
        // With no reward data nothing is shown. This check also guarantees IDlist has at least one
        // entry before IDlist[0] is read below.
        if(mRuneRewardDic == null || mRuneRewardDic.Count <1)
        {
            return;
        }
        for (int i = 0; i < objList.Count; i++)
        {
            // Removes the frames, icon mappings and click entries left by an earlier show before
            // rebuilding.
            UnityEngine.Object.Destroy(objList[i].obj);
        }
        objList.Clear();
        itemObjDic.Clear();
        mButtonEvent.Clear();
        IDlist = new List<string>(mRuneRewardDic.Keys);
        //create frame
        for(int i = 0;i<IDlist.Count;i++)
        {
            initNewItemFrame(IDlist[i]);
        }
        //set each pos
        setFramePos();
        //init Btn
        mIndexItem = 0;
        // Only the first frame is started here. initEachBtn starts each following frame when the
        // previous one is complete.
        initNewItemBtn(IDlist[mIndexItem]);
    }

    private void initNewItemFrame(string id)
    {
        List<RuneRewardInfo> list = new List<RuneRewardInfo>();
        if (mRuneRewardDic == null)
        {
            return;
        }
        mRuneRewardDic.TryGetValue(id, out list);
        if (list == null)
        {
            return;
        }
        int rewardCount = list.Count;
        GameObject frameObj = UnityEngine.Object.Instantiate(mRewardObj) as GameObject;
        if (frameObj == null)
        {
            return;
        }
        frameObj.SetActive(true);
        // Reparents the clone beside the template and resets its scale to one after the move.
        frameObj.transform.parent = mRewardObj.transform.parent;
        frameObj.transform.localScale = Vector3.one;
        GameObjectInfo info = new GameObjectInfo();
        info.obj = frameObj;
        info.num = rewardCount;
        if (!objList.Contains(info))
        {
            objList.Add(info);
        }
        //init bg size
        Transform bgtrans = frameObj.transform.FindChild("bg");
        setBgRect(rewardCount,bgtrans);
        //init title
        Transform titletrans = frameObj.transform.FindChild("title");
        setTitle(rewardCount, id, titletrans);

        if (!itemObjDic.ContainsKey(id))
        {
            itemObjDic.Add(id, frameObj);
        }
    }

    private void loadXmlCmp()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        int job = ObjectManager.mRole.job;
        List<RunePreViewCfg.RuneRewardXmlInfo> xmlList = RunePreViewCfg.GetAllRewardDataByJob(job);
        if (xmlList==null)
        {
            return;
        }
        if (mRuneRewardDic == null)
        {
            mRuneRewardDic = new Dictionary<string, List<RuneRewardInfo>>();
        }
        mRuneRewardDic.Clear();
        for (int i = 0;i<xmlList.Count;i++ )
        {
            List<RuneRewardInfo> list = new List<RuneRewardInfo>();
            list.Clear();
            // Reward strings are comma-separated configID:color pairs. For example,
            // "1001:2,1002:3" gives two entries.
            string[] rewardarr = xmlList[i].reward.Split(',');
            if(rewardarr==null)
            {
                return;
            }
            for(int index = 0;index<rewardarr.Length;index++)
            {
                string[] info = rewardarr[index].Split(':');
                // A pair without exactly one colon ends the whole load here. Rows already added
                // stay in the dictionary, but showPanel is not called, so nothing is drawn.
                if (info == null || info.Length != 2)
                {
                    return;
                }
                RuneRewardInfo rinfo = new RuneRewardInfo();
                rinfo.configID = info[0];
                rinfo.color = info[1];
                list.Add(rinfo);
            }
            // When two rows share an ID, only the first row's rewards are kept.
            if (!mRuneRewardDic.ContainsKey(xmlList[i].id))
            {
                mRuneRewardDic.Add(xmlList[i].id, list);
            }
        }
        showPanel();
    }

    private void setFramePos()
    {
        int pos = 144;
        int lastsize = 0;
        for(int i = 0;i<objList.Count;i++)
        {
            // Frame height grows by 85 for each extra row of six rewards: 6 rewards give 132 and 7
            // give 217.
            int height = 132 + (objList[i].num - 1) / 6 * 85;
            // Each center sits below the previous one by half the previous height, half its own
            // height and a 6-unit gap. Starting at 144, a 132-high frame lands at 144-0-66-6 = 72,
            // and a following 217-high frame lands at 72-66-108-6 = -108.
            pos = pos - lastsize - height / 2 - 6;
            objList[i].obj.transform.localPosition = new Vector3(0, pos, 0);
            lastsize = height / 2;
        }
    }

    private void initNewItemBtn(string id)
    {
        List<RuneRewardInfo> list = new List<RuneRewardInfo>();
        if (mRuneRewardDic == null)
        {
            return;
        }
        mRuneRewardDic.TryGetValue(id, out list);
        if (list == null)
        {
            return;
        }
        int rewardCount = list.Count;
        GameObject frameObj = new GameObject();
        // frameObj becomes null when the id has no frame, which ends the chain of frames at this point.
        itemObjDic.TryGetValue(id,out frameObj);
        if(frameObj==null)
        {
            return;
        }
        // This reward child of the frame is the object cloned for each icon in the frame.
        Transform boxtrans = frameObj.transform.FindChild("reward");
        setRewardBox(rewardCount, id,boxtrans.gameObject,frameObj);
    }

    private void setBgRect(int rewardCount,Transform bgtrans)
    {
        if (bgtrans == null)
        {
            return;
        }
        UISprite bgSprite = bgtrans.GetComponent<UISprite>();
        if(bgSprite==null)
        {
            return;
        }
        // Uses the same height formula as setFramePos, setTitle and setBoxInfo, so the background,
        // collider, title and icon rows agree. The width is fixed at 548.
        int height = 132 + (rewardCount - 1) / 6 * 85;
        bgSprite.SetRect(0, 0, 548, height);
        BoxCollider bg = bgSprite.GetComponent<BoxCollider>();
        if(bg==null)
        {
            return;
        }
        bg.size = new Vector3(548, height, 1);
        bg.center = Vector3.zero;
        bgSprite.transform.localPosition = Vector3.zero;
    }

    private void setTitle(int rewardCount,string id,Transform titletrans)
    {
        if(titletrans==null)
        {
            return;
        }
        Transform label = titletrans.FindChild("Label");
        if(label==null)
        {
            return;
        }
        UILabel titleLab = label.GetComponent<UILabel>();
        if(titleLab==null)
        {
            return;
        }
        Transform sprit = titletrans.FindChild("Sprite");
        if(sprit==null)
        {
            return;
        }
        UISprite titleSp = sprit.GetComponent<UISprite>();
        if(titleSp==null)
        {
            return;
        }
        // The ID needs at least two characters: the first picks the title text and the second
        // picks the title sprite. A first character other than 0, 2 or 3 leaves the label text
        // unchanged. A second character outside 0 to 3 leaves the sprite with the name it was
        // cloned with.
        string jobstr = id.Substring(0, 1);
        string colorstr = id.Substring(1, 1);
        //Set Label
        if(jobstr.Equals("0"))
        {
            titleLab.text = TextManager.GetString("UIRune011");
        }
        else if(jobstr.Equals("2"))
        {
            titleLab.text = TextManager.GetString("UIRune010");
        }
        else if(jobstr.Equals("3"))
        {
            titleLab.text = TextManager.GetString("UIRune009");
        }
        
        //Set Sprite
        sprit.gameObject.SetActive(true);
        if (colorstr.Equals("0"))
        {
            sprit.gameObject.SetActive(false);
        }
        else if(colorstr.Equals("1"))
        {
            titleSp.spriteName = "pingguo";
        }
        else if(colorstr.Equals("2"))
        {
            titleSp.spriteName = "li";
        }
        else if(colorstr.Equals("3"))
        {
            titleSp.spriteName = "chengzi";
        }

        int height = 132 + (rewardCount - 1) / 6 * 85;
        // Pins the title near the top of the frame. For a 132-high frame it sits at y = 66 - 20 =
        // 46.
        titletrans.localPosition = new Vector3(-178,height/2-20,0);
    }

    private void setRewardBox(int rewardCount,string id,GameObject boxObj,GameObject parent)
    {
        if(boxObj==null)
        {
            return;
        }
        mIndexBtn = 0;
        // Only one initEachBtn timer exists at a time, because any chain already running is
        // stopped first. initEachBtn reads rewardCount, id, boxObj and parent from its args in
        // this same order.
        TimerManager.DestroyTimer("initEachBtn");
        TimerManager.AddTimerRepeat("initEachBtn",0,initEachBtn,rewardCount,id,boxObj,parent);
    }

    private void initEachBtn(params object[] args)
    {
        int rewardCount = (int)args[0];
        string id = args[1] as string;
        if (id==null)
        {
            return;
        }
        GameObject boxObj = args[2] as GameObject;
        if(boxObj==null)
        {
            return;
        }
        GameObject parent = args[3] as GameObject;
        if(parent==null)
        {
            return;
        }
        // Each tick creates one icon. Once rewardCount icons exist, the timer is stopped and the
        // next ID's frame is started. The chain ends after the last ID in IDlist.
        if (mIndexBtn >= rewardCount)
        {
            TimerManager.DestroyTimer("initEachBtn");
            mIndexItem++;
            if(mIndexItem>=IDlist.Count)
            {
                return;
            }
            initNewItemBtn(IDlist[mIndexItem]);
        }
        else
        {
            GameObject box = UnityEngine.Object.Instantiate(boxObj) as GameObject;
            if(box==null)
            {
                return;
            }
            box.transform.parent = parent.transform;
            box.transform.localScale = Vector3.one;
            box.SetActive(true);
            setBoxInfo(box, mIndexBtn, id);
            mIndexBtn++;
        }
    }

    private void setBoxInfo(GameObject box,int index,string id)
    {
        if (box == null)
        {
            return;
        }
        List<RuneRewardInfo> list = new List<RuneRewardInfo>();
        if (mRuneRewardDic == null)
        {
            return;
        }
        mRuneRewardDic.TryGetValue(id, out list);
        if (list == null)
        {
            return;
        }
        int rewardCount = list.Count;
        int height = 132 + (rewardCount - 1) / 6 * 85;
        // Icons sit in rows of six, spaced 90 apart horizontally and 85 vertically, measured down
        // from the frame top. With 8 rewards (height 217), index 7 goes to column 1, row 1: x =
        // -225 + 90 = -135 and y = 108 - 85 - 85 = -62.
        box.transform.localPosition = new Vector3(-225 + (index % 6) * 90, height / 2 - 85 - (index / 6) * 85, 0);
        RuneObjInfo runeobjinfo = new RuneObjInfo(list[index].configID, UtilTools.IntParse(list[index].color, 0));
        ItemObjectShow.SingleItemShow(runeobjinfo, box.transform, 0, null, false, 0,0);
        // The keys are the icon objects themselves, so OnClick finds a reward only when the sender
        // is one of these boxes.
        if(!mButtonEvent.ContainsKey(box))
        {
            mButtonEvent.Add(box, list[index]);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        
        // Stops icon creation while hidden; the next show builds the frames again.
        TimerManager.DestroyTimer("initEachBtn");
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mClose)
        {
            GUIManager.DestroyView<RunePreViewPanel>();
        }
        else
        {
            RuneRewardInfo info = new RuneRewardInfo();
            // A sender missing from mButtonEvent leaves info null, and the click is ignored.
            mButtonEvent.TryGetValue(sender,out info);
            if(info==null)
            {
                return;
            }
            RuneObjInfo runeinfo = new RuneObjInfo(info.configID, UtilTools.IntParse(info.color,0));
            if(runeinfo==null)
            {
                return;
            }
            // The tips view is shown first. OnCallRuneTipsPanel then receives that view along with
            // the rune to display.
            GUIManager.ShowView<RuneTipsPanel>();
            GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, runeinfo);
        }
    }

    public void OnCallRuneTipsPanel(IView view, params object[] args)
    {
        // Expects exactly one argument: the RuneObjInfo passed in OnClick.
        if (args == null || args.Length != 1)
        {
            return;
        }
        RuneObjInfo runeInfo = (RuneObjInfo)args[0];
        RuneTipsPanel tipsPanel = view as RuneTipsPanel;
        if (tipsPanel != null)
        {
            tipsPanel.InitTipsPanel(runeInfo, 6);
        }
    }
}
