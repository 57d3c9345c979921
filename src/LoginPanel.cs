using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using com.dorlemex.chosen.sdk;

public class LoginPanel : IView
{
    // COOKIE
    public const string KeyLastServer = "LastServer";
    public const string KeyLastServerID = "LastServerID";
    public const string KeyUserName = "UserName";
    public const string KeyPassword = "Password";
    public const string KeyServerIP = "ServerIP";
    public const string KeyServerID = "ServerID";
    public const string KeyServerPort = "ServerPort";
    public const string KeyPlatFormType = "PlatFomType";
    private const string REGISTER_URL = "http://www.register-portal.example/account/register/index.html";
    private const int WIDTH = 256;
    private const int HEIGHT = 256;
    public const string NAME = "LoginPanel";

    // 场景上三维对象
    public GameObject mModelParent;
    // 场景上三维对象
    public GameObject mModelUI;
    public UILabel mlblVersionLabel1;
    public UILabel mlblVersionLabel2;
    public UILabel mlblVersionLabel3;
    public UILabel mlblVersionLabel4;
    // 三维对象
    private GameObject m_Role;
    // 三维对象
    private ModelUIManager.UIModelInfo mUModelInfo;
    // 三维对象
    private Transform topLeft;
    // 三维对象
    private Transform bottomRight;
    public UIButton mbtnCloseNotic2;
    public GameObject mgoBackWnd;
    // 震动LOGO
    private int miShakeCount;
    private float miShakeAmount = 2f;

    //windows
    public GameObject mChildLoginPanel;
    public UIButton mbtnEnterGame;
    public UIButton mbtnGgao;
    public UIButton mbtnZhao;
    public UIButton mbtnSnailAccount;
    public UIButton mbtnSwitchServer;
    public UILabel mlblServerInfo;
    public UILabel mlblAccountInfo;
    public UISprite mspAccountSprite;

    public UISprite mspAccountNumber;
    public UISprite mspQRcode;
    public UISprite mspSnailAccount;
    public UISprite mspSelectServer;
    public UISprite mspServerSprite;
    public UISprite mspAccountSprite1;
    public UITexture mteErweimaIcon;
    public UISprite mspUpdi;
    public UISprite mspBottomDi;
    public UISprite mspClose;
    public UILabel mlblQrIgnore1;
    public UILabel mlblQrIgnore2;
    public UILabel mlblQrIgnore3;

    private UILabel mlabVersion;

    private UIButton mRegisterBtn1;
    private UIButton mRegisterBtn2;
    public GameObject mChildRegPanel;
    public UIInput minputRegUser;
    public UIInput minputRegPassword;
    public UIInput minputRegPasswordAgain;
    public UIInput minputRegMobile;
    public UIButton mbtnSureRegisterReturn;
    public UIButton mbtnAutoRegister;
    public UIButton mbtnNewRegister;

    public GameObject mChildAccountPanel;
    public UIInput minputPassword;
    public UIInput minputAccount;
    public UIButton mbtnSureAccount;


    public GameObject mChildServerPanel;
    public GameObject mLastServer;
    public UISprite mspLastServer;
    public UILabel mlblLastServerName;
    public UILabel mlblLastNetStatus;
    public UISprite mspNewServer;
    public UISprite mspServerState;
    public UIGrid mServerGrid;
    public ServerInfo mSelectServer;
    public NoticInfo mSelectNotic;
    public UIGrid mNoticBtnGrid;
    public UIGrid mServerBtnGrid;


    public NoticePanel mUINoticePanel;
    public class NoticInfo : IConfigCompare
    {
        public int Index;
        public string Name;
        public string Text;
        public bool ConfigCompare(object obj)
        {
            NoticInfo cf = obj as NoticInfo;
            if (cf != null)
            {
                if (cf.Index == Index)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// 分区数据
    /// </summary>
    public class RegionInfo
    {
        public int Index;
        public string RegionName;
        public string Text;
        public List<object> RegionServers = new List<object>();
    };

    private string mstrLastServer = string.Empty;
    private string mstrServerIP = string.Empty;
    private string mstrServerID = string.Empty;
    private string lastServerID = string.Empty;
    private string mstrUserName = string.Empty;
    private string mstrPassword = string.Empty;
    private int miServerPort;
    List<object> mServerDatas = new List<object>();
    // All Region Servers
    Dictionary<int, RegionInfo> mRegionServersDic = new Dictionary<int, RegionInfo>();
    public int miPlatformType;

    public LoginPanel()
        : base(NAME)
    {
        isDefault = true;
        isSound = false;
        miPlatformType = 0;
    }

    public static string FBX = "FBX";

    private void GetCookieInfo()
    {
        if (Config.GetQRCodeLogin())
        {
            mstrUserName = LoginPanel.KeyUserName;
            mstrPassword = LoginPanel.KeyPassword;
        }
        else
        {
            mstrUserName = PlayerPrefs.GetString(LoginPanel.KeyUserName, TextManager.GetString("pleaseinputname"));
            mstrPassword = PlayerPrefs.GetString(LoginPanel.KeyPassword, TextManager.GetString("pleaseinputpsw"));
        }
        miPlatformType = PlayerPrefs.GetInt(KeyPlatFormType);
        lastServerID = PlayerPrefs.GetString(LoginPanel.KeyLastServerID, string.Empty);
        if (string.IsNullOrEmpty(lastServerID))
        {
            string tempLastServer = PlayerPrefs.GetString(LoginPanel.KeyLastServer, string.Empty);

            if (string.IsNullOrEmpty(tempLastServer) == false)
            {
                mLastServer.SetActive(true);
                mstrLastServer = WWW.UnEscapeURL(tempLastServer);
                mstrServerIP = PlayerPrefs.GetString(LoginPanel.KeyServerIP, string.Empty);
                mstrServerID = PlayerPrefs.GetString(LoginPanel.KeyServerID, string.Empty);
                miServerPort = PlayerPrefs.GetInt(LoginPanel.KeyServerPort);
                // 确认 server地址有没正常响应服务
                bool bStillFind = false;
                if (ServerStateManager.GetInstance().serverList.Count > 0)
                {
                    foreach (KeyValuePair<string, ServerInfo> pair in ServerStateManager.GetInstance().serverList)
                    {
                        ServerInfo si = pair.Value;
                        if (mstrLastServer.Equals(si.Name))
                        {
                            bStillFind = true;
                            mstrServerIP = si.IP;
                            miServerPort = si.Port;
                            mstrServerID = si.ID;
                            lastServerID = si.ID;
                            PlayerPrefs.SetString(LoginPanel.KeyLastServerID, lastServerID);
                            break;
                        }
                    }
                }

                // 确认 server地址有没正常响应服务
                if (bStillFind == false)
                {
                    mstrLastServer = string.Empty;
                    mstrServerIP = string.Empty;
                    mstrServerID = string.Empty;
                    miServerPort = 0;
                    mLastServer.SetActive(false);
                }
            }
            else
            {
                mLastServer.SetActive(false);
                if (ServerStateManager.GetInstance().serverList.Count < 1)
                {
                    return;
                }
                int eachnum = 0;
                foreach (KeyValuePair<string, ServerInfo> pair in ServerStateManager.GetInstance().serverList)
                {
                    ServerInfo si = pair.Value;
                    if (eachnum == 0)
                    {
                        mstrLastServer = si.Name;
                        mstrServerIP = si.IP;
                        mstrServerID = si.ID;
                        lastServerID = si.ID;
                        miServerPort = si.Port;
                    }
                    //推荐服
                    if (si.Recommend == 1)
                    {
                        mstrLastServer = si.Name;
                        mstrServerIP = si.IP;
                        mstrServerID = si.ID;
                        lastServerID = si.ID;
                        miServerPort = si.Port;
                        break;
                    }

                    if (si.NewService == 1)
                    {
                        mstrLastServer = si.Name;
                        mstrServerIP = si.IP;
                        mstrServerID = si.ID;
                        lastServerID = si.ID;
                        miServerPort = si.Port;
                        break;
                    }
                    eachnum++;
                }
            }
        }
        else
        {
            //server有记录则优先取LastServerID
            mLastServer.SetActive(true);
            mstrServerIP = PlayerPrefs.GetString(LoginPanel.KeyServerIP, string.Empty);
            mstrServerID = PlayerPrefs.GetString(LoginPanel.KeyServerID, string.Empty);
            miServerPort = PlayerPrefs.GetInt(LoginPanel.KeyServerPort);
            bool bStillFind = false;
            if (ServerStateManager.GetInstance().serverList.Count > 0)
            {
                foreach (KeyValuePair<string, ServerInfo> pair in ServerStateManager.GetInstance().serverList)
                {
                    ServerInfo si = pair.Value;
                    if (lastServerID.Equals(si.ID))
                    {
                        bStillFind = true;
                        mstrServerIP = si.IP;
                        miServerPort = si.Port;
                        mstrServerID = si.ID;
                        mstrLastServer = si.Name;
                        lastServerID = si.ID;
                        break;
                    }
                }
            }

            // 确认 server地址有没正常响应服务
            if (bStillFind == false)
            {
                mstrLastServer = string.Empty;
                mstrServerIP = string.Empty;
                mstrServerID = string.Empty;
                lastServerID = string.Empty;
                miServerPort = 0;
                mLastServer.SetActive(false);
            }
        }
    }

    private void ShowNotic()
    {
        string strConfig = Config.strTwNotionConfig;
        string[] strConfigInfo = strConfig.Split('|');
        // 1300 * 754 0.1 0.15
        if (strConfigInfo.Length == 4)
        {
            int iWidth = UtilTools.IntParse(strConfigInfo[0], 0);
            int iHeight = UtilTools.IntParse(strConfigInfo[1], 0);
            float fxPercent = UtilTools.FloatParse(strConfigInfo[2], 0);
            float fyPercent = UtilTools.FloatParse(strConfigInfo[3], 0);
            SnailPluginsUtils.getInstance.ShowNotice(Config.strTwNotionUrl, iWidth, iHeight, fxPercent, fyPercent);
        }
    }

    private void SetCookieInfo()
    {
        string temp = WWW.EscapeURL(mstrLastServer);
        PlayerPrefs.SetString(LoginPanel.KeyLastServer, temp);
        PlayerPrefs.SetString(LoginPanel.KeyUserName, mstrUserName);
        PlayerPrefs.SetString(LoginPanel.KeyPassword, string.Empty);
        PlayerPrefs.SetString(LoginPanel.KeyServerIP, mstrServerIP);
        PlayerPrefs.SetString(LoginPanel.KeyServerID, mstrServerID);
        PlayerPrefs.SetInt(LoginPanel.KeyServerPort, miServerPort);
        PlayerPrefs.SetInt(KeyPlatFormType, miPlatformType);
        //保存lastserverid
        PlayerPrefs.SetString(LoginPanel.KeyLastServerID, lastServerID);
    }

    //=====================================data refresh==================================
    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        if (item.mScripts == null || item.oData == null)
        {
            return;
        }

        ServerInfo pData = item.oData as ServerInfo;
        UILabel nameLbl = item.mScripts[0] as UILabel;
        nameLbl.text = pData.Name;

        UISprite NewLbl = item.mScripts[1] as UISprite;
        UISprite StateLbl = item.mScripts[2] as UISprite;
        if (pData.NewService == 1)
        {
            NewLbl.spriteName = "xin";
        }
        else
        {
            NewLbl.spriteName = "re";
        }

        if (pData.State == -1)
        {
            StateLbl.spriteName = "weihu";
        }
        else if (pData.State == 0)
        {
            StateLbl.spriteName = "liuchang";
        }
        else
        {
            StateLbl.spriteName = "fanmang";
        }
    }

    public void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        if (active && select)
        {
            mSelectServer = mServerGrid.GetCustomDataItem(iSelectIndex) as ServerInfo;

            FreshSelectServerInfo();
            ShowServerList(false);
        }
    }

    public void OnUpdateNoticBtn(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        if (item.mScripts == null || item.oData == null)
        {
            return;
        }

        NoticInfo pData = item.oData as NoticInfo;
        UILabel lblLevel = item.mScripts[0] as UILabel;
        lblLevel.text = pData.Name;
    }
    /// <summary>
    /// 刷新服务器信息的btngrid
    /// </summary>
    /// <param name="item"></param>
    public void OnUpdateServerNoticBtn(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        if (item.mScripts == null || item.oData == null)
        {
            return;
        }

        NoticInfo pData = item.oData as NoticInfo;
        UILabel lblLevel = item.mScripts[0] as UILabel;
        lblLevel.text = pData.Text;
    }
    /// <summary>
    /// 刷新区的NoticBtn
    /// </summary>
    /// <param name="item"></param>
    public void OnUpdateRegionServerNoticBtn(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        if (item.mScripts == null || item.oData == null)
        {
            return;
        }

        NoticInfo pData = item.oData as NoticInfo;
        UILabel lblLevel = item.mScripts[0] as UILabel;
        lblLevel.text = pData.Text;
    }
    /// <summary>
    /// 刷新服务器选项
    /// </summary>
    /// <param name="index">index: 页码 零起始</param>
    /// <param name="isregion">是否显示分区数据 1是，0否</param>
    private void RefServerChoose(int index, bool isregion = false)
    {
        if (index < 0)
        {
            index = 0;
        }

        mServerGrid.ClearCustomGrid();
        List<object> colData = new List<object>();
        colData.Clear();
        if (isregion)
        {
            if (mRegionServersDic.ContainsKey(index))
            {
                for (int i = 0; i < mRegionServersDic[index].RegionServers.Count; i++)
                {
                    ServerInfo tempData = mRegionServersDic[index].RegionServers[i] as ServerInfo;
                    colData.Add(tempData);
                }
            }
            else
            {
                LogSystem.LogError(new object[] { "mRegionServersDic Can't Find the key " + index });
            }
        }
        else
        {
            string tmpServerstr = TextManager.GetUIString("UI340012");
            int minVal = index * 10; // 至少
            int maxVal = minVal + 10; // 至多
            for (int i = 0; i < mServerDatas.Count; i++)
            {
                ServerInfo tempData = mServerDatas[i] as ServerInfo;
                if (tempData != null)
                {
                    if (tempData.No >= minVal && tempData.No < maxVal)
                    {
                        colData.Add(tempData);
                    }
                }
            }
        }

        mServerGrid.ClearCustomGrid();
        mServerGrid.AddCustomDataList(colData);
        mServerGrid.UpdateCustomView();
    }

    public void OnSelectoticServerBtnGridItem(int iSelectIndex, bool active, bool select)
    {
        for (int i = 0; i < mServerBtnGrid.mDataSource.Count; i++)
        {
            object oData = mServerBtnGrid.GetCustomDataItem(i);
            Transform trans = mServerBtnGrid.GetCustomTransItem(i);

            if (trans != null)
            {
                if (i == iSelectIndex)
                {
                    trans.transform.Find("TimeCards").GetComponent<UISprite>().spriteName = "zuobianyeqian-down";
                    NoticInfo noticeData = oData as NoticInfo;
                    if (noticeData != null)
                    {
                        RefServerChoose(noticeData.Index, IsRegionServer());
                    }
                }
                else
                {
                    trans.transform.Find("TimeCards").GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
                }
            }
        }
    }

    public void OnSelectoticRegionServerBtnGridItem(int iSelectIndex, bool active, bool select)
    {
        for (int i = 0; i < mServerBtnGrid.mDataSource.Count; i++)
        {
            object oData = mServerBtnGrid.GetCustomDataItem(i);
            Transform trans = mServerBtnGrid.GetCustomTransItem(i);

            if (trans != null)
            {
                if (i == iSelectIndex)
                {
                    trans.transform.Find("TimeCards").GetComponent<UISprite>().spriteName = "zuobianyeqian-down";
                    NoticInfo noticeData = oData as NoticInfo;
                    if (noticeData != null)
                    {
                        RefServerChoose(noticeData.Index, true);
                    }
                }
                else
                {
                    trans.transform.Find("TimeCards").GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
                }
            }
        }
    }

    public void FreshSelectServerInfo()
    {
        if (mSelectServer != null)
        {
            mlblLastServerName.text = mSelectServer.Name;
        }
    }

    /// <summary>
    /// QrCodeTimeOut 震动
    /// </summary>
    private void OnShakeWnd()
    {
        miShakeCount = 20;
        miShakeAmount = 8f;
        TimerManager.AddTimerRepeat("ShakeBackWnd", 0.02f, OnShakeBackWnd);
    }

    /// <summary>
    /// 透明背景震动
    /// </summary>
    /// 
    Vector3 mVCenterPos1 = Vector3.zero;
    Vector3 mVCenterPos2 = Vector3.zero;
    Vector3 mVCenterPos3 = Vector3.zero;
    private void OnShakeBackWnd()
    {
        if (miShakeCount > 0)
        {
            // 初始化位置
            if (mVCenterPos1.Equals(Vector3.zero))
            {
                mVCenterPos1 = mgoBackWnd.transform.localPosition;
                mVCenterPos2 = mModelUI.transform.localPosition;
                mVCenterPos3 = mModelParent.transform.localPosition;
            }

            float x = UnityEngine.Random.Range(-1 * miShakeAmount, 1 * miShakeAmount);
            float y = UnityEngine.Random.Range(-1 * miShakeAmount, 1 * miShakeAmount);
            float z = UnityEngine.Random.Range(-1 * miShakeAmount, 1 * miShakeAmount);
            miShakeAmount -= 0.1f;
            if (mgoBackWnd == null || mModelUI == null || mModelParent == null)
            {
                return;
            }
            Vector3 pos = Vector3.zero;
            pos.x = x;
            pos.y = y;
            pos.z = z;
            mgoBackWnd.transform.localPosition = mVCenterPos1 + pos;
            pos.x = x;
            pos.y = y;
            pos.z = z;
            mModelUI.transform.localPosition = mVCenterPos2 + pos;
            pos.x = x;
            pos.y = y;
            pos.z = z;
            mModelParent.transform.localPosition = mVCenterPos3 + pos;

            miShakeCount--;
            if (miShakeCount == 0)
            {
                TimerManager.ClearTimerWithPrefix("ShakeBackWnd");
                mgoBackWnd.transform.localPosition = mVCenterPos1;
                mModelUI.transform.localPosition = mVCenterPos2;
                mModelParent.transform.localPosition = mVCenterPos3;
            }
        }
    }

    public override void OnStart()
    {
        Instance.Get<ButtonCoolTimerManager>().Init();
        InitRegionServer();
        mgoBackWnd = GetChild("backWnd");

        mChildLoginPanel = GetChild("UI/ChildLoginPanel");
        mbtnEnterGame = GetChild<UIButton>("UI/ChildLoginPanel/EnterGame");
        mbtnGgao = GetChild<UIButton>("UI/Btn/BtnGgao");
        mbtnGgao.gameObject.SetActive(true);
        mbtnZhao = GetChild<UIButton>("UI/Btn/BtnZhao");
        mbtnSnailAccount = GetChild<UIButton>("UI/ChildLoginPanel/SnailAccount");
        mbtnSwitchServer = GetChild<UIButton>("UI/ChildLoginPanel/SelectServer");
        mlblServerInfo = GetChild<UILabel>("UI/ChildLoginPanel/SelectServer/ServerInfo");
        mlblAccountInfo = GetChild<UILabel>("UI/ChildLoginPanel/SnailAccount/AccountInfo");

        mspAccountNumber = GetChild<UISprite>("UI/ChildAccountPanel/AccountNumber");
        mspQRcode = GetChild<UISprite>("UI/ChildAccountPanel/QRcode");
        mspSnailAccount = GetChild<UISprite>("UI/ChildAccountPanel/SnailAccount");

        mspSelectServer = GetChild<UISprite>("UI/ChildAccountPanel/SelectServer");
        mspServerSprite = GetChild<UISprite>("UI/ChildAccountPanel/ServerSprite");
        mspAccountSprite1 = GetChild<UISprite>("UI/ChildAccountPanel/AccountSprite");
        mteErweimaIcon = GetChild<UITexture>("UI/ChildAccountPanel/erweimaIcon");

        mspBottomDi = GetChild<UISprite>("UI/ChildAccountPanel/di1");
        mspUpdi = GetChild<UISprite>("UI/ChildAccountPanel/di2");
        mspClose = GetChild<UISprite>("UI/ChildAccountPanel/close");
        mlblQrIgnore1 = GetChild<UILabel>("UI/ChildAccountPanel/QrIgnore1");
        mlblQrIgnore2 = GetChild<UILabel>("UI/ChildAccountPanel/QrIgnore2");
        mlblQrIgnore3 = GetChild<UILabel>("UI/ChildAccountPanel/QrIgnore3");

        mspAccountSprite = GetChild<UISprite>("UI/ChildLoginPanel/AccountSprite");

        mRegisterBtn1 = GetChild<UIButton>("UI/ChildLoginPanel/RegisterBtn");
        mRegisterBtn1.gameObject.SetActive(false);
        mRegisterBtn2 = GetChild<UIButton>("UI/ChildAccountPanel/RegisterBtn");
        mRegisterBtn2.gameObject.SetActive(false);

        mChildAccountPanel = GetChild("UI/ChildAccountPanel");
        minputAccount = GetChild<UIInput>("UI/ChildAccountPanel/AccountInput");
        minputPassword = GetChild<UIInput>("UI/ChildAccountPanel/PasswordInput");
        mbtnSureAccount = GetChild<UIButton>("UI/ChildAccountPanel/SureAccount");

        mChildRegPanel = GetChild("UI/ChildRegisterPanel");
        minputRegUser = GetChild<UIInput>("UI/ChildRegisterPanel/UseName");
        minputRegPassword = GetChild<UIInput>("UI/ChildRegisterPanel/PassWord");
        minputRegPasswordAgain = GetChild<UIInput>("UI/ChildRegisterPanel/PassWordAgain");
        minputRegMobile = GetChild<UIInput>("UI/ChildRegisterPanel/MobilePhone");
        mbtnSureRegisterReturn = GetChild<UIButton>("UI/ChildRegisterPanel/BtnRegisterReturn");

        mlabVersion = GetChild<UILabel>("version/Label");

        // 初始化NoticePanel
        GameObject childNoticPanel = GetChild("UI/ChildNoticPanel");
        if (mUINoticePanel == null)
        {
            mUINoticePanel = new NoticePanel(this, childNoticPanel);
        }
        ShowNoticePanel(false);
        mbtnCloseNotic2 = GetChild<UIButton>("UI/ChildNoticPanel/CloseNotic2");


        mlblVersionLabel1 = GetChild<UILabel>("UI/ChildLoginPanel/Notice/Label1");
        mlblVersionLabel2 = GetChild<UILabel>("UI/ChildLoginPanel/Notice/Label2");
        mlblVersionLabel3 = GetChild<UILabel>("UI/ChildLoginPanel/Notice/Label3");
        mlblVersionLabel4 = GetChild<UILabel>("UI/ChildLoginPanel/Notice/Label4");

        mModelUI = GetChild("UI");
        mModelParent = GetChild("Model3d");

        // 人物特效处理
        topLeft = GetChild("Model3d/Top").transform;
        bottomRight = GetChild("Model3d/Bottom").transform;

        mChildServerPanel = GetChild("UI/ChildServerPanel");
        mLastServer = GetChild("UI/ChildServerPanel/LastServer");
        mspLastServer = GetChild<UISprite>("UI/ChildServerPanel/LastServer/ServerBack");
        mlblLastServerName = GetChild<UILabel>("UI/ChildServerPanel/LastServer/ServerName");

        GetCookieInfo();
        ReadServerList();

        // 这一行顺序不可变会影响gridlanel被禁用
        mServerGrid = GetChild<UIGrid>("UI/ChildServerPanel/ServerScrollView/Grid");
        mServerGrid.enabled = true;
        mServerGrid.BindCustomCallBack(OnUpdateDataRow);

        mServerGrid.SelectItem = OnSelectGridItem;
        mServerGrid.StartCustom();

        mServerBtnGrid = GetChild<UIGrid>("UI/ChildServerPanel/VIPView/Grid");
        mServerBtnGrid.enabled = true;
        if (IsRegionServer())
        {
            mServerBtnGrid.BindCustomCallBack(OnUpdateRegionServerNoticBtn);
            mServerBtnGrid.SelectItem = OnSelectoticRegionServerBtnGridItem;
            mServerBtnGrid.StartCustom();
        }
        else
        {
            mServerBtnGrid.BindCustomCallBack(OnUpdateServerNoticBtn);
            mServerBtnGrid.SelectItem = OnSelectoticServerBtnGridItem;
            mServerBtnGrid.StartCustom();
        }

        GetCookieInfo();
        ShowSwitchAccount(false);

        mlblAccountInfo.text = mstrUserName;

        if (!string.IsNullOrEmpty(mstrLastServer))
            mlblServerInfo.text = mstrLastServer;
        //如果是anySDK的版本，隐藏账户入口
        if (Config.bANYSDK)
        {
            mspAccountSprite.gameObject.SetActive(false);
            mbtnSnailAccount.gameObject.SetActive(false);
        }
    }

    public override void OnShow()
    {
        Vector3 temp = Vector3.zero;
        temp.x = 391f;
        temp.y = 200f;
        //租啊时光写死特效
        Config.GameAddress updater = Config.GetUpdaterAddress();
        if (updater.strID == "InAddr_OSQD" || updater.strID == "QaAddr_OSQD" || updater.strID == "OutAddr_OSQD")
        {
            mlblVersionLabel1.text = TextManager.GetUIString("UI340021");
            mlblVersionLabel2.text = TextManager.GetUIString("UI340022");
            mlblVersionLabel3.text = TextManager.GetUIString("UI340023");
            mlblVersionLabel4.text = TextManager.GetUIString("UI340024");

            UtilTools.InstantiateUIEffect(mModelUI.transform, "UI_zhanlongfengshen", Vector3.one * 135f, temp, 1);
        }
        else
        {
            UtilTools.InstantiateUIEffect(mModelUI.transform, "UI_tianzi", Vector3.one * 135f, temp, 1);
        }

        ConnectStage.mbLoginSuccess = false;
        ConnectStage.mbEnterGame = false;

        // 二维码登陆
        if (Config.GetQRCodeLogin())
        {
            mlblQrIgnore1.gameObject.SetActive(true);
            mlblQrIgnore2.gameObject.SetActive(true);
            mlblQrIgnore3.gameObject.SetActive(true);
            mspAccountSprite.gameObject.SetActive(false);
            mbtnSnailAccount.gameObject.SetActive(false);
            mspAccountSprite1.gameObject.SetActive(false);
            mspSnailAccount.gameObject.SetActive(false);
            mspSelectServer.gameObject.SetActive(false);
            mspServerSprite.gameObject.SetActive(false);
            minputAccount.gameObject.SetActive(false);
            minputPassword.gameObject.SetActive(false);
            mbtnSureAccount.gameObject.SetActive(false);
            mspAccountNumber.gameObject.SetActive(false);
            mspQRcode.gameObject.SetActive(true);

            mspClose.transform.localPosition = new Vector3(-270, 140, 0);
            mspUpdi.transform.localPosition = new Vector3(-450, 140, 0);
            mspBottomDi.transform.localPosition = new Vector3(-450, -105, 0);
        }
        else
        {
            mlblQrIgnore1.gameObject.SetActive(false);
            mlblQrIgnore2.gameObject.SetActive(false);
            mlblQrIgnore3.gameObject.SetActive(false);
            mspAccountSprite1.gameObject.SetActive(true);
            mspSnailAccount.gameObject.SetActive(true);
            mspSelectServer.gameObject.SetActive(true);
            mspServerSprite.gameObject.SetActive(true);
            minputAccount.gameObject.SetActive(true);
            minputPassword.gameObject.SetActive(true);
            mbtnSureAccount.gameObject.SetActive(true);
            mspAccountNumber.gameObject.SetActive(true);
            mspQRcode.gameObject.SetActive(false);

            mspUpdi.transform.localPosition = new Vector3(-100, 0, 0);
            mspBottomDi.transform.localPosition = new Vector3(-100, -95, 0);
        }

        try
        {
            if (Camera.main != null)
                Instance.Get<SoundControl>().PlayObjectAudio(
                    Camera.main.gameObject, "denglu");
        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }

        try
        {
            GameObject entergame = GameObject.Find("EntryGuide");
            if (entergame != null)
            {
                DelegateProxy.GameDestory(entergame);
            }
            else
            {
                LogSystem.LogWarning(new object[]{"LoginPanel::Onshow not find EntryGuide"});
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }

        try
        {
            // 这个函数可能会异步下载模型资源，如果这时界面关了，可能引起异常 所以
            AssembleFBX(mModelParent);
        }
        catch (Exception ex)
        {
            LogSystem.Log(ex.ToString());
        }

        try
        {
            if (Language.IS_Voerseas)
            {
                if (Language.LanguageVersion == Language.LanguageType.Taiwan)
                { /* SHOW NOTIC*/
                }
                else if (Language.LanguageVersion == Language.LanguageType.Korea)
                {

                }
                else
                {
                    ShowChildLoginPanel(true);
                }
                ShowNotic();
            }
            else
            {
                // 显示公告 > 0 
                if (NoticeDataManager.NoticeInfos.Count > 0)
                {
                    ShowNoticePanel(true);
                }
                else
                {
                    ShowNoticePanel(false);
                }
                SnailPluginsUtils.getInstance.ShowADFromURL();
            }
        }
        catch (Exception ex)
        {
            LogSystem.Log(ex.ToString());
        }

    }

    public override void OnHide()
    {
        mUINoticePanel.Hide();
        //释放三维对象
        if (mUModelInfo != null)
        {
            if (m_Role != null)
            {
                DestroyUtils.GameDestory(m_Role);
                m_Role = null;
            }

            ModelUIManager.DestroryUIModel(mUModelInfo);
        }

        TimerManager.DestroyTimer("LoginServerStateData");
        SystemWaitPanel.End();
    }

    public void ShowQrCode(string value)
    {
    }

    /// <summary>
    /// 展示二维码过期时间
    /// </summary>
    /// <param name="count"></param>
    /// <param name="args"></param>
    public void QRExistTime(int count, params object[] args)
    {
        if (count == 0)
        {
            TimerManager.DestroyTimer("QRExistTime");
            //进入帐号登陆模式
            ShowSwitchAccount(false);
            mChildLoginPanel.SetActive(true);
        }
        else
        {
            mlblQrIgnore3.gameObject.SetActive(true);
            mlblQrIgnore3.text = TextManager.GetString("UI340029", count);
        }
    }

    //registerhandler

    private void OnekeyRegisterHandler(RegisterResult result)
    {
        GetCookieInfo();

        minputAccount.value = result.passport;
        minputPassword.value = result.passwd;
        PlayerPrefs.SetString(LoginPanel.KeyUserName, result.passport);
        PlayerPrefs.SetString(LoginPanel.KeyPassword, string.Empty);
    }

    private void GetAccAndPassword(string result, string uin, string sessionid, string loginString)
    {
        //登陆成功 还要解析字符串 调用相应接口登陆；

        if (string.IsNullOrEmpty(result) || String.IsNullOrEmpty(uin))
        {
            LogSystem.LogWarning(new object[] { "GetAccAndPassword: Error" });
            return;
        }

        if (mbtnEnterGame == null)
        {
            LogSystem.LogWarning(new object[] { "GetAccAndPassword: mbtnEnterGame is null" });
            return;
        }

        if ("2".Equals(result))
        {
            //防止验证期间重复点击进入游戏
            if (mbtnEnterGame != null)
            {
                Instance.Get<ButtonCoolTimerManager>().Click(mbtnEnterGame.gameObject, 5);
            }
            LoginStage.loginStatus = true;

            if (Config.bAppStore && string.IsNullOrEmpty(loginString))
            {
                mstrUserName = uin;
                mstrPassword = sessionid;
                LoginGame();
            }
            else
            {
                OnResolveAndroidStr(uin, sessionid, loginString);
            }
        }
        else if ("1".Equals(result))
        {
            LoginStage.loginStatus = false;
            PromptType promptData1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            promptData1.layer = 3;
            promptData1.title = TextManager.GetUIString("UI10085");
            promptData1.content = TextManager.GetString("ErrorCode21122");
            promptData1.style = PromptType.Style.OK;
            promptData1.callback_ok = OnPromptTypeOk;
            GUIManager.ShowView<SystemPrompt>(promptData1);
        }
        else
        {
            //error
            LogSystem.LogWarning(new object[] { "GetAccAndPassword: unknow ", result });
        }
    }

    private void OnResolveAndroidStr(String uin, string sessionid, string loginString)
    {
        if (loginString.Contains("_gmid"))
        {
            if (!string.IsNullOrEmpty(loginString) && loginString.Contains("\\"))
            {
                loginString = loginString.Replace("\\", string.Empty);
            }
            if (!string.IsNullOrEmpty(loginString) && loginString.Contains("$$$"))
            {
                loginString = loginString.Replace("$$$", ",");
            }
            // 处理一下uin
            if (loginString.Contains(Config.strGoogleAccount))
            {
                Config.bGoogleAccount = true;
            }
            else
            {
                Config.bGoogleAccount = false;
            }
            mstrUserName = uin;
            OnSendValidateLogin(loginString);
        }
        else
        {
            mstrUserName = uin;
            mstrPassword = sessionid;
            LoginGame();
        }
    }
    /// for ANYSDK Begin
    /// <summary>
    /// 发送验证请求
    /// </summary>
    /// <param name="validateString">验证字符串</param>
    /// <returns>true连接成功，false失败</returns>
    private bool OnSendValidateLogin(string validateString)
    {
        if (mstrUserName == string.Empty || string.IsNullOrEmpty(validateString))
        {
            PromptType promptData1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            promptData1.layer = 3;
            promptData1.title = TextManager.GetUIString("UI10085");
            promptData1.content = TextManager.GetString("ErrorCode51002");
            promptData1.style = PromptType.Style.OK;
            promptData1.callback_ok = OnPromptTypeOk;
            GUIManager.ShowView<SystemPrompt>(promptData1); 
            return false;
        }

        Instance.Get<Game>().mbNetInit = false;
        Instance.Get<Game>().InitNetWork();
        Instance.Get<Game>().InitGameWord();


        if (ConnectStage.ConnectTo(mstrServerIP, miServerPort, mstrUserName, string.Empty, 0))
        {
            ConnectStage.validateString = validateString;
            SetCookieInfo();
            SystemWaitPanel.Start(15, SystemWaitPanel.PANEL_TYPE.TYPE_TIPS_CONNECT);
            return true;
        }
        else
        {
            PromptType promptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            promptData.layer = 3;
            promptData.title = TextManager.GetUIString("UI10085");
            promptData.content = TextManager.GetString("systemerrorconnectfail");
            promptData.style = PromptType.Style.OK;
            promptData.callback_ok = OnPromptTypeOk;
            GUIManager.ShowView<SystemPrompt>(promptData);
            return false;
        }
    }
    /// for ANYSDK  End


    /// <summary>
    /// OnClick
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="param"></param>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnEnterGame.gameObject)
        {
            //防止多次点击更新  bug id  0054872: 冷却CD
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mbtnEnterGame.gameObject, 5))
            {
                //提示冷却中~
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI340028"));
                return;
            }
            Config.serverId = mstrServerID;
            Config.serverName = mstrLastServer;
            LogSystem.Log(new object[] { "---------Config.serverId=" + Config.serverId });
            string strUserName = string.Empty;
            strUserName = PlayerPrefs.GetString(LoginPanel.KeyUserName, string.Empty);
            // 渠道ID, 用户ID, 游戏ID, 屏幕分辨率
            SnailPluginsUtils.getInstance.U3DCustomEvent(DataCollectType.REGISTER,
                Config.channelId,
                strUserName,
                Config.gameId,
                Config.ScreenResolution);

            //pc平台
            SnailPluginsUtils.pcPlugins.U3D_Event(DataCollectType.REGISTER, Config.channelId, strUserName, UtilTools.IntParse(Config.gameId, 0));

            if (Config.bANYSDK)
            {
                SnailPluginsUtils.getInstance.AnySdkLogin(GetAccAndPassword);
            }
            else
            {
                //pc平台
                SnailPluginsUtils.pcPlugins.SaveLoginTime();
                LoginGame();
            }
        }
        else if (sender == mbtnCloseNotic2.gameObject)
        {
            ShowChildLoginPanel(true);
        }
        else if (sender == mbtnSureRegisterReturn.gameObject)
        {
            mChildRegPanel.SetActive(false);
            mChildAccountPanel.SetActive(true);
        }
        else if (sender == mspClose.gameObject)
        {
            ShowSwitchAccount(false);
            mChildLoginPanel.SetActive(true);
        }
        else if (sender == mbtnSureAccount.gameObject)
        {
            string name = minputAccount.value;
            string pwd = minputPassword.value;

            if (name != string.Empty && pwd != string.Empty)
            {
                mstrUserName = name;
                mstrPassword = pwd;
                ShowSwitchAccount(false);
                mChildLoginPanel.SetActive(true);
            }
        }
        else if (sender == mbtnSwitchServer.gameObject)
        {
            ShowServerList(true);
        }
        else if (sender == mbtnSnailAccount.gameObject)
        {
            mChildLoginPanel.SetActive(false);
            ShowSwitchAccount(!mChildAccountPanel.activeSelf);
        }
        else if (sender == mspLastServer.gameObject)
        {
            mChildServerPanel.SetActive(false);
        }
        else if (sender == mbtnGgao.gameObject)
        {
            if (Language.IS_Voerseas)
            {
                ShowNotic();
            }
            else
            {
                ShowNoticePanel(true);
            }
        }
        else if (sender == mbtnZhao.gameObject)
        {
            if (Config.bANYSDK)
            {
            }
            else
            {
                SnailPluginsUtils.getInstance.AnySdkLogin(GetAccAndPassword);
            }
        }
    }


    private void ShowProtocolPanel(bool bShow)
    {
        if (bShow)
        {
            ShowChildLoginPanel(false);
            mUINoticePanel.Hide();
        }
    }

    public void ShowChildLoginPanel(bool bShow)
    {
        if (mChildLoginPanel.gameObject.activeInHierarchy != bShow)
        {
            mChildLoginPanel.gameObject.SetActive(bShow);
        }

        if (bShow)
        {
            ShowProtocolPanel(false);
            ShowNoticePanel(false);
        }
    }

    public void ShowNoticePanel(bool bShow)
    {
        if (bShow)
        {
            mUINoticePanel.Show();
            ShowChildLoginPanel(false);
            ShowChildLoginPanel(false);
        }
        else
        {
            mUINoticePanel.Hide();
        }
    }

    public void ShowChildAccountPanel(bool bShow)
    {
        if (mChildAccountPanel.gameObject.activeInHierarchy != bShow)
        {
            mChildAccountPanel.gameObject.SetActive(bShow);
        }
    }

    //========================game==============================
    private void LoginGame()
    {
        LoginStage.ResetLoginCollect();
        SystemWaitPanel.Start(10, SystemWaitPanel.PANEL_TYPE.TYPE_TIPS_CONNECT);
        if (Config.GetQRCodeLogin() == false)
        {
            if (mstrUserName == string.Empty || mstrPassword == string.Empty)
            {
                PromptType promptData1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptData1.layer = 3;
                promptData1.title = TextManager.GetUIString("UI10085");
                promptData1.content = TextManager.GetString("ErrorCode51002");
                promptData1.style = PromptType.Style.OK;
                promptData1.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptData1);
                return;
            }
        }

        try
        {
            Instance.Get<Game>().mbNetInit = false;
            Instance.Get<Game>().InitNetWork();
            Instance.Get<Game>().InitGameWord();
        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }

        try
        {
            if (ConnectStage.ConnectTo(mstrServerIP, miServerPort, mstrUserName, mstrPassword, 0))
            {
                SetCookieInfo();
                SystemWaitPanel.Start(15, SystemWaitPanel.PANEL_TYPE.TYPE_TIPS_CONNECT);
            }
            else
            {
                PromptType promptData1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptData1.layer = 3;
                promptData1.title = TextManager.GetUIString("UI10085");
                promptData1.content = TextManager.GetString("systemerrorconnectfail");
                promptData1.style = PromptType.Style.OK;
                promptData1.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(promptData1);

            }
        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        } 
    }

    private void OnPromptTypeOk(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }

    //加载模型组装
    public void AssembleFBX(GameObject root)
    {
        string strAssetPath = string.Empty;
#if UNITY_IOS || UNITY_IPHONE || UNITY_ANDROID
	    strAssetPath = ResourceDefine.LoginModelPath_Mobile + "Login";
#else
        strAssetPath = ResourceDefine.LoginModelPath + "Login";
#endif
        ResourceManager.LoadAsset(strAssetPath, delegate(VarStore args)
        {
            GameObject go = args[0] as GameObject;
            if (go != null)
            {
                m_Role = UnityEngine.Object.Instantiate(go) as GameObject;
                m_Role.name = FBX;
                GameObjectUtils.SetActive(m_Role, true);

                AssembleElements(root, "Login");
            }
        });
    }

    private void AssembleElements(GameObject root, string strEquipID)
    {
        m_Role.transform.parent = root.transform;
        m_Role.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        m_Role.transform.localPosition = Vector3.zero;
        m_Role.transform.localScale = 20f * Vector3.one;

        if (mUModelInfo != null)
        {
            ModelUIManager.DestroryUIModel(mUModelInfo);
        }

        mUModelInfo = ModelUIManager.CreateUIModel3(1, m_Role, 0f, 0f, 0f, 80f);
        mUModelInfo.vp.topLeft = topLeft;
        mUModelInfo.vp.bottomRight = bottomRight;
        mUModelInfo.vp.sourceCamera = GUIManager.GetCurrentCamera();

        Transform layer = mUModelInfo.oModel.transform.FindChild("LoginScene");

        if (layer != null)
        {
            Vector3 euler = Vector3.zero;
            euler.y = 7;
            CTweenRotation comp = TweenerManager.Instance.BeginRotation(layer.gameObject, 10f, Quaternion.Euler(euler), string.Empty, 0f);
            comp.style = CTweener.Style.PingPong;
            comp.PlayForward();
        }
    }
    private void ShowSwitchAccount(bool bShow)
    {
        if (bShow)
        {
            if (mstrUserName != TextManager.GetString("pleaseinputname"))
            {
                minputAccount.value = mstrUserName;
            }
            else
            {
                minputAccount.value = string.Empty;
            }

            if (mstrPassword != TextManager.GetString("pleaseinputpsw"))
            {
                minputPassword.value = mstrPassword;
            }
            else
            {
                minputPassword.value = string.Empty;
            }

            mChildAccountPanel.SetActive(true);
        }
        else
        {
            if (mstrUserName.Length > 0)
            {
                mlblAccountInfo.text = mstrUserName;
            }
            else
            {
                mlblAccountInfo.text = string.Empty;
            }
            mChildAccountPanel.SetActive(false);
        }
    }

    private void ShowServerList(bool bShow)
    {
        if (bShow)
        {
            if (IsRegionServer())
            {
                int index = 0;
                if (mSelectServer != null)
                {

                    Config.InRegionServer(mSelectServer.ID, ref mSelectServer.RegionName, ref mSelectServer.RegionId);
                    index = mSelectServer.RegionId;
                }

                int count = 0;
                if (mRegionServersDic.Count > 0 && mRegionServersDic.ContainsKey(index))
                {
                    count = mRegionServersDic[index].RegionServers.Count;
                }
                else
                {
                    LogSystem.LogError(new object[] { "mRegionServersDic.Count<0 || mRegionServersDic Not Find Key " + index });
                }

                RefServerBtnInfo(count, true);
            }
            else
            {
                int count = mServerDatas.Count;
                RefServerBtnInfo(count);
            }

            if (mSelectServer != null && mlblLastServerName != null)
            {
                mlblLastServerName.text = mSelectServer.Name;
            }
            SoundControl.PlayUIAudio(9);
        }
        else
        {
            if (mSelectServer != null)
            {
                mstrLastServer = mSelectServer.Name;
                mstrServerIP = mSelectServer.IP;
                mstrServerID = mSelectServer.ID;
                lastServerID = mSelectServer.ID;
                miServerPort = mSelectServer.Port;
                mlblServerInfo.text = mstrLastServer;
            }
            mServerGrid.ClearCustomGrid();
        }
        mChildServerPanel.SetActive(bShow);
    }


    private bool IsRegionServer()
    {
        if (mRegionServersDic.Count > 0)
        {
            foreach (KeyValuePair<int, RegionInfo> pair in mRegionServersDic)
            {
                return pair.Value.RegionServers.Count > 0;
            }
        }
        return false;
    }
    private void InitRegionServer()
    {
        mRegionServersDic.Clear();
        if (Config.mRegionServersDic.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, Config.RegionServerInfo> pair in Config.mRegionServersDic)
        {
            int regionId = -1;
            if (!string.IsNullOrEmpty(pair.Value.RegionName) && int.TryParse(pair.Value.RegionId, out regionId) && regionId > 0)
            {

                regionId--;
                if (!mRegionServersDic.ContainsKey(regionId))
                {
                    RegionInfo ri = new RegionInfo();
                    ri.Index = regionId;
                    ri.RegionName = pair.Value.RegionName;
                    ri.Text = pair.Value.RegionName;
                    mRegionServersDic.Add(regionId, ri);
                }
            }
        }

    }

    private void ReadServerList()
    {
        mServerDatas.Clear();
        foreach (KeyValuePair<string, ServerInfo> pair in ServerStateManager.GetInstance().serverList)
        {
            ServerInfo si = pair.Value;
            if (si.IP == mstrServerIP)
            {
                mlblLastServerName.text = mstrLastServer;
            }

            // region servers
            if (mRegionServersDic.ContainsKey(si.RegionId))
            {
                RegionInfo ri = mRegionServersDic[si.RegionId];
                if (ri.RegionName == si.RegionName)
                {
                    ri.RegionServers.Add(si);
                }
                else
                {
                    LogSystem.Log(new object[] { "The RegionServerName not match" });
                }
            }


            mServerDatas.Add(si);
        }
    }

    private void RefServerBtnInfo(int count, bool isregion = false)
    {
        List<object> colData = new List<object>();
        colData.Clear();
        if (count > 0)
        {
            int iBtnNums = 0;
            if (count % 10 == 0)
            {
                iBtnNums = count / 10;
            }
            else
            {
                iBtnNums = count / 10 + 1;
            }

            if (isregion)
            {
                int index = 0;
                // 区服务器 
                foreach (KeyValuePair<int, RegionInfo> pair in mRegionServersDic)
                {
                    NoticInfo regionButton = new NoticInfo();
                    regionButton.Index = index;
                    regionButton.Text = pair.Value.RegionName;
                    regionButton.Name = pair.Value.RegionName;
                    bool NotCreate = false;
                    index++;
                    List<object> objs = pair.Value.RegionServers;
                    for (int i = 0; i < objs.Count; i++)
                    {
                        ServerInfo tempData = objs[i] as ServerInfo;
                        if (tempData != null)
                        {
                            NotCreate = true;
                            break;
                        }
                    }

                    if (NotCreate)
                    {
                        colData.Add(regionButton);
                    }
                }
            }
            else
            {
                // 编号服
                string tmpServerstr = TextManager.GetUIString("UI340012");
                for (int i = 0; i < iBtnNums; i++)
                {
                    NoticInfo pageButton = new NoticInfo();
                    int firstServer = i * 10 + 1;
                    int lastServer = firstServer + 9;
                    pageButton.Index = i;
                    pageButton.Text = TextManager.GetString("UI340003", firstServer.ToString(), lastServer.ToString());
                    string strName = UtilTools.StringBuilder(firstServer, tmpServerstr);
                    bool NotCreate = false;
                    List<object> objs = mServerDatas;
                    for (int l = 0; l < objs.Count; l++)
                    {
                        ServerInfo tempData = objs[l] as ServerInfo;
                        if (tempData != null)
                        {
                            NotCreate = true;
                            break;
                        }
                    }
                    if (NotCreate)
                    {
                        colData.Insert(0, pageButton);
                    }
                }

            }            
            mServerBtnGrid.ClearCustomGrid();
            mServerBtnGrid.AddCustomDataList(colData);
            int sIndex = 0;
            // 根据选择的服务器 确定哪一页
            if (isregion && mSelectServer != null)
            {
                Config.InRegionServer(mSelectServer.ID, ref mSelectServer.RegionName, ref sIndex);
                sIndex = mSelectServer.RegionId;
            }

            OnSelectoticServerBtnGridItem(sIndex, true, true);
        }
    }

    public override void OnDestroy()
    {
        TimerManager.DestroyTimer("QRExistTime");
        mlblQrIgnore1 = null;
        mlblQrIgnore2 = null;
        mlblQrIgnore3 = null;
        mspUpdi = null;
        mspBottomDi = null;
        mspClose = null;
        mlblVersionLabel1 = null;
        mlblVersionLabel2 = null;
        mlblVersionLabel3 = null;
        mlblVersionLabel4 = null;
        mspAccountNumber = null;
        mspQRcode = null;
        mspSnailAccount = null;
        mspSelectServer = null;
        mspServerSprite = null;
        mspAccountSprite1 = null;
        mteErweimaIcon = null;
        mModelParent = null;
        mModelUI = null;
        if (mUINoticePanel != null)
        {
            mUINoticePanel.Destroy();
        }
        mUINoticePanel = null;
        m_Role = null;
        mUModelInfo = null;
        topLeft = null;
        bottomRight = null;
        mbtnCloseNotic2 = null;

        mgoBackWnd = null;

        // windows
        mChildLoginPanel = null;
        mbtnEnterGame = null;
        mbtnGgao = null;
        mbtnZhao = null;
        mbtnSnailAccount = null;
        mbtnSwitchServer = null;
        mlblServerInfo = null;
        mlblAccountInfo = null;
        mspAccountSprite = null;

        mChildRegPanel = null;
        minputRegUser = null;
        minputRegPassword = null;
        minputRegPasswordAgain = null;
        minputRegMobile = null;
        mbtnSureRegisterReturn = null;
        mbtnAutoRegister = null;
        mbtnNewRegister = null;

        mChildAccountPanel = null;
        minputPassword = null;
        minputAccount = null;
        mbtnSureAccount = null;

        mChildServerPanel = null;
        mLastServer = null;
        mspLastServer = null;
        mlblLastServerName = null;
        mlblLastNetStatus = null;
        mspNewServer = null;
        mspServerState = null;
        mServerGrid = null;
        mSelectServer = null;
        mSelectNotic = null;
        mServerBtnGrid = null;

        mUINoticePanel = null;
        mNoticBtnGrid = null;

        mRegisterBtn1 = null;
        mRegisterBtn2 = null;

        mRegionServersDic.Clear();
        mServerDatas.Clear();

        base.OnDestroy();
    }

}
