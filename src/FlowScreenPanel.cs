/*
 * Shows queued strings as scrolling lines. Add appends to a queue, and a repeating 0.5 s timer
 * started in OnStart runs PrintScreen. Each tick, PrintScreen takes at most one string, pops a
 * FlowItem from pool 2027 and starts it on a random row. RandomIndex picks rows and uses IsLast to
 * avoid the two most recent ones. The Open flag hides or shows the items already under the prefab
 * and is copied onto each new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlowScreenPanel : IView
{
    #region 界面公用定义

    public const string NAME = "FlowScreenPanel";
    private const string UPDATESCREEN = "UpDateScreen";

    public FlowScreenPanel()
        : base("FlowScreenPanel")
    {
        this.bFullScreenView = true;
        this.isPop = true;
        this.uiFlag = 6;
    }
    #endregion

    #region 界面所调用函数
    //初始化数据
    private int MaxLine = 5;
    private int StarPosition;
    private int Spacing = 70;
    [SerializeField]
    public bool _open = true;
    public bool Open
    {
        get { return _open; }
        set
        {
            if (_open != value)
            {
                _open = value;
                OpenOrCloseFlowItem();
            }
        }
    }

    //保存到将要播放的字符串信息
    private List<string> mScrollDataList = new List<string>();

    //记录索引值
    private List<int> mRecordlist = new List<int>(2);

    //本系统为只读，不存在消息回应所以无需重写OnMessage

    public override void OnStart()
    {
        // The "FlowScreen" config must have exactly three fields (row count, start y, row
        // spacing); any other field count keeps 5, 0 and 70.
        string[] cdata = GameConfigManager.GetConfigDataById("FlowScreen").Split(',');
        if (cdata.Length == 3)
        {
            MaxLine = int.Parse(cdata[0]);
            StarPosition = int.Parse(cdata[1]);
            Spacing = int.Parse(cdata[2]);
        }

        //首先实例化，存入对象池
        GameObject itemObj = GetChild("FlowItem");
        itemObj.AddComponent<FlowItem>();
        PoolManager.CreatePrefabPools(2027, itemObj, true);


        //一个质询的定时器
        if (TimerManager.IsHaveTimer(UPDATESCREEN))
        {
            TimerManager.DestroyTimer(UPDATESCREEN);
        }
        TimerManager.AddTimerRepeat(UPDATESCREEN, 0.5f, PrintScreen);
        OpenOrCloseFlowItem();
    }
    private void OpenOrCloseFlowItem()
    {
        // Items popped later get the state in PrintScreen instead.
        FlowItem[] items = m_UIPrefab.GetComponentsInChildren<FlowItem>();
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].SetState(_open);
        }
    }
    /*--下面的是包装函数--*/
    //出现函数
    public void PrintScreen()
    {
        if (mScrollDataList == null)
        {
            return;
        }
        if (mScrollDataList.Count > 0)
        {
            string data = mScrollDataList[0];
            GameObject item = PoolManager.PopPrefab(2027);
            item.transform.parent = this.UIprefab.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            FlowItem flow = item.GetComponent<FlowItem>();
            flow.SetState(this.Open);
            flow.SetCustomPosX(mCustomPosX);
            flow.SetCustomTime(mCustomTime,mDurTime);
            // Converts a row to y; for example, row 3 with spacing 70 and start 0 gives y 210.
            int posy = RandomIndex() * Spacing + StarPosition;

            //内置事件，必定选择阴影效果
            flow.SetData(data, posy, UILabel.Effect.Shadow);
            mScrollDataList.RemoveAt(0);
        }
    }
    private int RandomIndex()
    {
        
        // Random.Range with int bounds excludes MaxLine, so rows run from 0 to MaxLine-1.
        int vauel = UnityEngine.Random.Range(0, MaxLine);

        while (IsLast(vauel))//如果时最近刚刚出现的那么继续找知道找到最共不重复的。
        {
            vauel = UnityEngine.Random.Range(0, MaxLine);
        }
        return vauel;
    }
    /// <summary>
    /// Keeps the two most recent rows. A row not held is recorded and false is returned, and the
    /// oldest is dropped once two are held; for example, [1,4] with 2 becomes [4,2]. A row already
    /// held returns true and changes nothing.
    /// </summary>
    private bool IsLast(int pos)
    {
        if (mRecordlist.Count < 2 && !mRecordlist.Contains(pos))
        {
            mRecordlist.Add(pos);
            return false;
        }
        else if (!mRecordlist.Contains(pos))
        {
            mRecordlist.Add(pos);
            mRecordlist.RemoveAt(0);
            return false;
        }
        else
        {
            return true;
        }
    }
    //添加出现信息
    public void Add(string connet)
    {
        if(string.IsNullOrEmpty(connet))
        {
            return;
        }
        mScrollDataList.Add(connet);
    }
    //销毁
    public override void OnDestroy()
    {
        mScrollDataList.Clear();
        TimerManager.DestroyTimer(UPDATESCREEN);
    }

    #region 自定义设置飘屏参数
    private bool mCustomPosX;
    private bool mCustomTime;
    private float mDurTime;
    #endregion
    /// <summary>
    /// The stored settings apply to every item PrintScreen pops from then on.
    /// </summary>
    public void SetCustomInfo(bool fPosx=false,bool fblTime=false,float ftimeVal =0.0f)
    {
        mCustomPosX = fPosx;
        mCustomTime = fblTime;
        mDurTime = ftimeVal;
    }
    #endregion
}
