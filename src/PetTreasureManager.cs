/*
 * Holds the client-side data and server-message handling for pet treasure hunting. Init loads dock
 * positions and hunt constants from two XML assets into static fields, which the price, limit and
 * dock lookups read later. OnProcessServerMsg reads a sub-message id from a VarList and sends the
 * rest to one handler, which reads fields in a fixed order and passes them to running views or to
 * PetExploreOnDock. Handlers that open a view first copy the message with the read position and
 * unpack it in a callback, then release the copy with Collect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;
using SysUtils;

/// <summary>
/// One exploring pet as shown by PetExploreMain; OnShowAllExplorePet builds these, with landID
/// taken from the treasure config's location.
/// </summary>
public class PetExploreInfo
{
    public int treasureID;
    public int landID;
    public string petID;
    public long createTime;
    public PetFightState petState;
    public Int64 cdRemainSeconds;
    public UILabel petStateLabel;
    public int queueNo;  //searching diamond queue No.

    /// <summary>
    /// nState is cast straight to PetFightState without a range check; cdRemainSeconds and
    /// petStateLabel are not set here and keep their defaults until a caller fills them.
    /// </summary>
    public PetExploreInfo(int nTreasureID, int nLandId, string strPetCfg, int nState, long lCreateTime = 0, int nQueueNo = 0)
    {
        treasureID = nTreasureID;
        landID = nLandId;
        petID = strPetCfg;
        petState = (PetFightState)nState;
        createTime = lCreateTime;
        queueNo = nQueueNo;
    }
}

/// <summary>
/// A fixed dock point from PetTreasureHuntWharfPoint.xml, plus the pet currently placed there, if
/// any.
/// </summary>
public class DockPos
{
    public float posX;
    public float posY;
    public float posZ;
    public float rotate;
    public GameObject objPet;
    /// <summary>
    /// Default display scale for the pet model placed on this dock.
    /// </summary>
    public float scale = 1.6f;
    public string strPetUID = string.Empty;    // pet ID when someone clicked 'Go'.
    public string strModelName = string.Empty;  // pet model . a pet could only be displayed 
    public string strMasterName = string.Empty;


    /// <summary>
    /// Coordinates arrive as XML strings and go through UtilTools.FloatParse with 0 as the
    /// fallback, so a missing attribute leaves that axis at 0.
    /// </summary>
    public DockPos(string strX = "", string strY = "", string strZ = "", float fRotate = 0)
    {
        posX = UtilTools.FloatParse(strX, 0);
        posY = UtilTools.FloatParse(strY, 0);
        posZ = UtilTools.FloatParse(strZ, 0);
        rotate = fRotate;
    }
}


public class PetTreasureManager
{
    /// <summary>
    /// Filled by Init in file order; a dock's index in this list is the index the server sends to
    /// GetDockPosByIndex.
    /// </summary>
    private static List<DockPos> mListDockPos = new List<DockPos>();
    /// <summary>
    /// Raw price strings, one per hunt count; GetHuntPrice parses an entry only when asked.
    /// </summary>
    private static string[] mArryPrice = null;
    /// <summary>
    /// Pet-number limit per guild level, indexed by level.
    /// </summary>
    private static List<int> mListPetNumberLimist = new List<int>();
    private static int mHelpClaimLimit = 0;

    public static void Init(System.Action completeCallback)
    {
        // One flag per XML file: slot 1 for the wharf points, slot 0 for the constants. Each
        // callback sets its own flag even on failure and reports both flags, so completion does
        // not depend on which file arrives first.
        bool[] loadStatus = new bool[2];
        int nloadFileCount = loadStatus.Length;

        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "PetTreasureHuntWharfPoint"), false, (args) =>
        {
            TextAsset xmlTextAsset = args[0] as TextAsset;
            if (xmlTextAsset == null)
            {
                LogSystem.LogWarning("Load PetTreasureHuntWharfPoint.xml data Error1!!");
                loadStatus[1] = true;
                UtilTools.OnStringFileLoaded(completeCallback, nloadFileCount, loadStatus);
                return;
            }

            TbXmlNode docNode = TbXml.Load(xmlTextAsset.bytes).docNode;
            List<TbXmlNode> nodeList;
            nodeList = docNode.GetNodes("Object/Property");
            if (nodeList != null)
            {
                // Cleared before refilling so a second Init does not duplicate dock points.
                mListDockPos.Clear();
                for (int i = 0, iMax = nodeList.Count; i < iMax; ++i)
                {
                    TbXmlNode node = nodeList[i];
                    if (node == null)
                    {
                        continue;
                    }
                    // Null nodes are skipped without adding an entry, which would shift the
                    // indices of all later docks.
                    mListDockPos.Add(new DockPos(node.GetStringValue("x"),
                                                    node.GetStringValue("y"),
                                                    node.GetStringValue("z"),
                                                    node.GetFloatValue("rotate", 0)));
                }
            }
            loadStatus[1] = true;
            // The asset is unloaded only after parsing, since the node tree is read from its
            // bytes.
            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, nloadFileCount, loadStatus);
        }, null);

        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "PetTreasureHuntConst"), false, (args) =>
        {
            TextAsset xmlTextAsset = args[0] as TextAsset;
            if (xmlTextAsset == null)
            {
                LogSystem.LogWarning("Load PetTreasureHuntConst.xml data Error1!!");
                loadStatus[0] = true;
                UtilTools.OnStringFileLoaded(completeCallback, nloadFileCount, loadStatus);
                return;
            }

            TbXmlNode docNode = TbXml.Load(xmlTextAsset.bytes).docNode;
            List<TbXmlNode> nodeList;
            nodeList = docNode.GetNodes("Object/Property");
            if (nodeList != null)
            {
                // If several Property nodes exist, limits from every node are appended to the
                // list, while the price array and help limit keep the values from the last node.
                for (int i = 0; i < nodeList.Count; ++i)
                {
                    TbXmlNode node = nodeList[i];
                    if (node == null)
                    {
                        continue;
                    }
                    String strLimit = node.GetStringValue("UnearthLimit");
                    if (!String.IsNullOrEmpty(strLimit))
                    {
                        String[] arryLimit = UtilTools.Split(strLimit, ',');
                        if (arryLimit != null)
                        {
                            for (int j = 0; j < arryLimit.Length; j++)
                            {
                                mListPetNumberLimist.Add(UtilTools.IntParse(arryLimit[j]));
                            }
                        }
                    }

                    String strSzorcePrice = node.GetStringValue("HuntTreasurePrice");
                    mArryPrice = UtilTools.Split(strSzorcePrice, ',');

                    // Stored as-is and returned by GetHelpLimit.
                    mHelpClaimLimit = node.GetIntValue("TodayDeputyPetClaimMax");
                }
            }

            loadStatus[0] = true;
            ResourceManager.UnloadAsset(args);
            UtilTools.OnStringFileLoaded(completeCallback, nloadFileCount, loadStatus);
        }, null);

        // Called as soon as both loads are requested, without waiting for their callbacks.
        PetExploreOnDock.Init();
    }


    /// <summary>
    /// Index nTimes into the price list, clamped to the last entry. Example: prices "10,20,50" give
    /// 20 for nTimes 1 and 50 for nTimes 5. It returns 0 before the constants load or for a
    /// negative count.
    /// </summary>
    public static int GetHuntPrice(int nTimes)
    {
        if (mArryPrice == null || nTimes < 0)
        {
            return 0;
        }
        int nLength = mArryPrice.Length;
        if (nTimes < nLength)
        {
            return UtilTools.IntParse(mArryPrice[nTimes]);
        }

        return UtilTools.IntParse(mArryPrice[nLength - 1]);
    }

    /// <summary>
    /// Level 0 and any level at or past the list length give 0, so the first entry is never
    /// returned. Example: limits "0,3,5" give 5 for level 2 and 0 for level 3.
    /// </summary>
    public static int GetPetHuntNumberLimitByGuildLevel(int nLvl)
    {
        if (nLvl > 0 && nLvl < mListPetNumberLimist.Count)
        {
            return mListPetNumberLimist[nLvl];
        }
        return 0;
    }

    public static int GetHelpLimit()
    {
        return mHelpClaimLimit;
    }


    /*************************************************************************
    // Function:    GetTreasureConfigByID function 
    // Description: get the PetTreasureConfig by id
    // Input:       treasureID         
    // Return:      treasureConfig 
    // Others:      
    //*************************************************************************/
    public static PetTreasureConfig GetTreasureConfigByID(int treasureID)
    {
        // Linear scan of the hunt config list each call; the first entry with a matching id wins.
        // A missing list or id logs a warning and returns null, which callers such as
        // OnShowAllExplorePet and CalculateTreasureLeftTime check.
        PetTreasureConfigList treasureXmlData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PETTREASUREHUNT) as PetTreasureConfigList;
        if (treasureXmlData != null)
        {
            PetTreasureConfig[] list = treasureXmlData.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].treasureID == treasureID)
                    {
                        return list[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("PetTreasureManager::GetTreasureConfigByID Error : treasureID = ", treasureID);
        return null;
    }

    /*************************************************************************
    // Function:    GetTreasureSpriteName function 
    // Description: this function return the sprite name base on the treasure location
    // Input:       treasureConfig         
    // Return:      treasureSpriteName 
    // Others:      
    //*************************************************************************/
    public static string GetTreasureSpriteName(PetTreasureConfig treasureConfig)
    {
        // Only locations 0 to 3 map to a sprite; any other location gives an empty name.
        switch (treasureConfig.location)
        {
            case 0:					// LOC_XIAN_LING
                {
                    return "xianlingzhiyuan";
                }
            case 1:				// LOC_XIAN_SHOU
                {
                    return "xianshouzhiyuan";
                }
            case 2:					// LOC_FUN_DUN
                {
                    return "hundunzhiyuan";
                }
            case 3:					// LOC_FUN_CAI_FU
                {
                    return "caifuzhiyuan";
                }
            default:
                return String.Empty;
        }
    }

    /*************************************************************************
    // Function:    GetLimitStr function 
    // Description: get limit str depend the level limit and quality limit
    // Input:       treasureConfig         
    // Return:      limit str
    // Others:      
    //*************************************************************************/
    public static string GetLimitStr(PetTreasureConfig treasureConfig)
    {
        String conditionStr = String.Empty;
        int levelLimit = treasureConfig.starLevelLimit;
        int qualityLimit = treasureConfig.qualityLimit;

        // A star-level limit takes precedence over quality; quality produces text only for values
        // 2 and 3.
        if (levelLimit > 0)
        {
            conditionStr = TextManager.GetString("UIPExplore024", levelLimit);
        }
        else if (qualityLimit > 0)
        {
            if (qualityLimit == 2)
            {
                conditionStr = TextManager.GetString("UIPExplore025");
            }
            else if (qualityLimit == 3)
            {
                conditionStr = TextManager.GetString("UIPExplore026");
            }
        }
        // Only non-empty text is colored, so an unconstrained treasure yields an empty string.
        if(!String.IsNullOrEmpty(conditionStr))
        {
            conditionStr = LabelTool.GreenString(conditionStr);
        }

        return conditionStr;
    }

    public static string GetConditionStr(PetTreasureConfig treasureConfig)
    {
        String conditionStr = GetLimitStr(treasureConfig);
        String friendlyStr = String.Empty;
        if (!String.IsNullOrEmpty(treasureConfig.friendlyPetID))
        {
            PetBaseInfo petInfo = PetConfigManager.GetPetBaseInfoById(treasureConfig.friendlyPetID);
            friendlyStr = TextManager.GetString("UIPExplore027", TextManager.GetNameString(petInfo.petName), treasureConfig.frienglyRate);
        }
        // The limit text comes first and the friendly-pet bonus second; either part may be empty.
        return UtilTools.StringBuilder(conditionStr,friendlyStr);
    }


    /*************************************************************************
    // Function:    GetBaseOutputStr function 
    // Description: Get output str depend the treasure config
    // Input:       treasureConfig         
    // Return:      basic output str
    // Others:      
    //*************************************************************************/
    public static string GetBaseOutputStr(PetTreasureConfig treasureConfig)
    {
        return string.Empty;
    }

    /*************************************************************************
    // Function:    GetTreasureName function 
    // Description: this function return the ImmortalSpiritualName name base on land id
    // Input:       locationValue    
    // Return:      ImmortalSpiritualName name  
    // Others:      
    //*************************************************************************/
    public static string GetTreasureName(int nLandId)
    {
        String tmpStr = String.Empty;
        // The text key ends with the land id, e.g. land 2 reads "ui_PetTreasureHunt_4_2".
        tmpStr = TextManager.GetString(UtilTools.StringBuilder("ui_PetTreasureHunt_4_", nLandId));
        return tmpStr;
    }

    /*************************************************************************
    // Function:    GetTreasureQualitiyStr function 
    // Description: this function return the treasure quality name base on quality
    // Input:       nQuality    
    // Return:      treasure quality name  
    // Others:      
    //*************************************************************************/
    public static string GetTreasureQualityStr(int nQuality)
    {
        String tmpStr = String.Empty;
        // Same key scheme as GetTreasureName, with the quality appended to the "_5_" prefix.
        tmpStr = TextManager.GetString(UtilTools.StringBuilder("ui_PetTreasureHunt_5_", nQuality));
        return tmpStr;
    }


    /*************************************************************************
    // Function:    GetDockPosByIndex function 
    // Description: this function get the dock object position
    // Input:       index  
    // Return:      dock position  
    // Others:      
    //*************************************************************************/
    public static DockPos GetDockPosByIndex(int nIndex)
    {
        // An out-of-range index from the server is logged and replaced by 0, so the first dock is
        // returned instead.
        if (nIndex >= mListDockPos.Count || nIndex < 0)
        {
            String strTmp = UtilTools.StringBuilder("Error: Dock index  sended by server is invalid , value=" , nIndex);
            LogSystem.LogWarning(strTmp);
            nIndex = 0;
        }
        return mListDockPos[nIndex];
    }


    /// <summary>
    /// Returns the first dock whose placed pet uid equals strUid, or null when no dock holds it.
    /// </summary>
    public static DockPos GetDockPosByPetUid(string strUid)
    {
        for (int i = 0, iMax = mListDockPos.Count; i < iMax; ++i)
        {
            if (mListDockPos[i].strPetUID.Equals(strUid))
            {                
                return mListDockPos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True as soon as any dock holds a pet uid.
    /// </summary>
    public static bool IsPetWaitOnDock()
    {
        for (int i = 0, iMax = mListDockPos.Count; i < iMax; ++i)
        {
            if (! string.IsNullOrEmpty(mListDockPos[i].strPetUID))
            {
                return  true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks a placed pet for the player's role: a pet whose master name equals the role's name is
    /// returned at once. Otherwise the nearest occupied dock by 2D distance wins, and only if it is
    /// closer than 100 units. Example: occupied docks at 30 and 12 give the uid at 12; if all are
    /// 100 or more away, the result is empty.
    /// </summary>
    public static string SelectNearestPet()
    {
        int nCount = mListDockPos.Count;
        String strPetUID = string.Empty;
        Vector3 rolePos = ObjectManager.mRole.Position;
        float shorestDis = 0.0f;
        float findedDis = 100.0f;
        Vector3 tmpPos = Vector3.zero;
        for (int i = 0; i < nCount; ++i)
        {
            // Empty docks are skipped before the master check, so only placed pets are considered.
            if(string.IsNullOrEmpty(mListDockPos[i].strPetUID))
            {
                continue;
            }

            tmpPos.x = mListDockPos[i].posX;
            tmpPos.y = mListDockPos[i].posY;
            tmpPos.z = mListDockPos[i].posZ;

            if(ObjectManager.mRole.Name.Equals(mListDockPos[i].strMasterName))
            {
                strPetUID = mListDockPos[i].strPetUID;
                return strPetUID;
            }

            shorestDis = MathUtils.Distance2D(rolePos, tmpPos);
            if (shorestDis < findedDis)
            {
                findedDis = shorestDis;
                strPetUID = mListDockPos[i].strPetUID;
            }          
        }

        return strPetUID;
    }
    /************************************ process server  msg***********************************/
    public static void OnProcessServerMsg(VarList args)
    {
        // The sub-message id is read at index 2, so every handler starts reading at index 3; ids
        // with no case are ignored.
        int p = 2;
        PetTreasureHuntToClientSubMsg subMsg = (PetTreasureHuntToClientSubMsg)args.GetInt(p++);
        switch (subMsg)
        {
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_HUNT:
                {
                    OnPetExploreResult(ref args, p); 
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_SHOW_DETAILS:
                {
                    OnPetExploreDetail(ref args, p);
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_SHOW_GAIN:
                {
                    OnMasterGainReward(ref args, p);
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_DEPUTY_SHOW_GAIN:
                {
                    OnHelpGainReward(ref args, p);
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_NEW_UNEARTH:
                {
                    OnDigTreasureResult(ref args, p);
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_LANDING:
                {
                    OnPlacePetOnDock(ref args, p); ;
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_LANDING_REMOVE:
                {
                    OnDisplacePetFromDock(ref args, p);
                    break;
                }
            case PetTreasureHuntToClientSubMsg.PET_TREASURE_SC_SHOW_WORK_PET:
                {
                    OnShowAllExplorePet(ref args, p);
                    break;
                }
        }
    }

    /*************************************************************************
    // Function:    OnPetExploreResult function 
    // Description: process pet explore result msg
    // Input:       VarList of the server msg         
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnPetExploreResult(ref VarList args, int p)
    {
        // The result is dropped when PetExploreMain is not running.
        IView iView = GUIManager.GetViewRuning("PetExploreMain");
        if (null == iView)
        {
            return;
        }
        PetExploreMain view = iView as PetExploreMain;
        if (view == null)
        {
            return;
        }

        int nRoleNumber = args.GetInt(p++);

        view.PlayItemFlyEffect(nRoleNumber);
    }

    /*************************************************************************
    // Function:    OnShowAllExplorePet function 
    // Description: call back function for show all explore pet message
    // Input:       VarList sever message              
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnShowAllExplorePet(ref VarList args, int p)
    {
        if (!GUIManager.HasView<PetExploreMain>())
        {
            return;
        }
        IView iView = GUIManager.GetViewRuning("PetExploreMain");
        if (null == iView)
        {
            return;
        }
        PetExploreMain view = iView as PetExploreMain;
        if (view == null)
        {
            return;
        }

        // The view's own list is cleared and rebuilt in place, so the view sees the new data when
        // ShowExploreDetails runs.
        List<PetExploreInfo> listPetExploreInfo = view.GetExploreList();
        if (null == listPetExploreInfo)
        {
            return;
        }
        listPetExploreInfo.Clear();

        int availableCount = args.GetInt(p++);
        String petID = String.Empty;
        int treasureID = 0;
        int state = 0;
        long createTime = 0;
        int queueNo = 0;
        PetTreasureConfig treasureConfig = null;
        // Each record takes six slots: one skipped value, pet id, treasure id, state, create time
        // and queue number. Example: a count of 2 reads 1 + 12 slots.
        for (int i = 0; i < availableCount; i++)
        {
            p++;
            petID = args.GetString(p++);
            treasureID = args.GetInt(p++);
            state = args.GetInt(p++);
            createTime = args.GetInt64(p++);
            queueNo = args.GetInt(p++);
            treasureConfig = GetTreasureConfigByID(treasureID);
            // Records whose treasure id has no config are dropped, since the land id comes from
            // that config.
            if (treasureConfig != null)
            {
                listPetExploreInfo.Add(new PetExploreInfo(treasureID, treasureConfig.location, petID, state, createTime, queueNo));
            }
        }
        view.ShowExploreDetails();
    }

    /*************************************************************************
    // Function:    OnPetExploreDetail function 
    // Description: this function is the callback function for explore detail server msg
    // Input:       VarList of server msg         
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnPetExploreDetail(ref VarList args, int p)
    {
        if (!GUIManager.HasView<PetExploreDetail>())
        {
            GUIManager.ShowView<PetExploreDetail>();
        }
        // The read position and a cloned VarList are boxed together so CreatePetExploreDetail can
        // read the message when the view function runs.
        object[] list = new object[2];
        list[0] = p;
        list[1] = args.Clone();
        GUIManager.CallViewFunc<PetExploreDetail>(CreatePetExploreDetail, list);
    }

    /*************************************************************************
    // Function:    CreatePetExploreDetail function 
    // Description: this function do the process in UI level
    // Input:       VarList of server msg       
    // Return:      void
    // Others:      
    //*************************************************************************/
    private static void CreatePetExploreDetail(IView view, params System.Object[] objArgs)
    {
        if (null == view)
        {
            return;
        }
        if (null != objArgs)
        {
            PetExploreDetail PetExploreDetailWindow = null;
            PetExploreDetailWindow = view as PetExploreDetail;
            if (null != PetExploreDetailWindow)
            {
                // The index and list types must match the order packed in OnPetExploreDetail.
                int p = (int)objArgs[0];
                VarList args = (VarList)objArgs[1];
                if (null == args)
                {
                    return;
                }

                List<RoleExploreStruct> pListRoleExplore = PetExploreDetailWindow.GetRoleExploreList();

                if (null == pListRoleExplore)
                {
                    // The clone is released on this early exit as well as after a full read.
                    args.Collect();
                    return;
                }

                // Header: treasure id, three 64-bit values and a role count, read in this exact
                // order before the role records.
                int nTreasureID = args.GetInt(p++);
                Int64 nCreateTime = args.GetInt64(p++);
                Int64 nFoundTimes = args.GetInt64(p++);
                Int64 nBeSnatchedTimes = args.GetInt64(p++);
                int nRoleCount = args.GetInt(p++);
                String strRoleName = String.Empty;
                String strTreasure = String.Empty;
                String strTime = String.Empty;

                pListRoleExplore.Clear();

                // Each role record takes five slots; the last two are skipped to keep p aligned
                // with the next record.
                for (int i = 0; i < nRoleCount; i++)
                {
                    strRoleName = args.GetString(p++);
                    strTreasure = args.GetString(p++);
                    strTime = args.GetString(p++);
                    p++;//ignore pet Id
                    p++;// ignore pet template ID
                    pListRoleExplore.Add(new RoleExploreStruct(strTime, strTreasure, strRoleName));
                }
                PetExploreDetailWindow.SetTreasureInfo(nTreasureID, nCreateTime, nFoundTimes, nBeSnatchedTimes);
                PetExploreDetailWindow.ShowExploreInfo();
                args.Collect();
            }
        }
    }

    /*************************************************************************
    // Function:    OnPlacePetOnDock function 
    // Description: process server msg : pet explore place pet on dock
    // Input:       VarList of server msg         
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnPlacePetOnDock(ref VarList args, int p)
    {
        int nRoleCount = args.GetInt(p++);
        String roleName = String.Empty;
        String petUID = String.Empty;
        int treasureID = 0;
        String petModuleName = String.Empty;
        int nTreasureTempID = 0;
        // Each record takes five slots in this order; a mismatch would misread every later record.
        for (int i = 0; i < nRoleCount; i++)
        {
            roleName = args.GetString(p++);
            petUID = args.GetString(p++);
            treasureID = args.GetInt(p++);
            petModuleName = args.GetString(p++);
            nTreasureTempID = args.GetInt(p++);
            PetExploreOnDock.PlacePetOnDock(nTreasureTempID, petUID, roleName, treasureID, petModuleName);           
        }
    }

    /*************************************************************************
    // Function:    OnDisplacePetFromDock function 
    // Description: process server msg : displace pet from dock
    // Input:       VarList of server msg         
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnDisplacePetFromDock(ref VarList args, int p)
    {
        String petUID = args.GetString(p++);
        // The pet is found by uid alone, and -1 is passed as the second argument.
        PetExploreOnDock.DisplacePetFromDock(petUID, -1);
    }

    /*************************************************************************
    // Function:    OnDigTreasureResult function 
    // Description: the dig treasure server msg call back function
    // Input:       VarList server msg         
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnDigTreasureResult(ref VarList args, int p)
    {
        PetTreasurePubReturn nResult = (PetTreasurePubReturn)args.GetInt(p++);
        switch (nResult)
        {
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_SUCCEED:
                {
                    // Sends a custom pet treasure hunt message back to the server after a
                    // successful result.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, 7);
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_HAND_FAILED:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot005"));
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_ID_ERROR:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot006"));
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_INVITE_ADD_LIMIT:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot009"));
                    break;
                }
            // A repeat result shows no text.
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_REPEAT:
                {
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_VACANCY_FILL:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot007"));
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_LIMIT:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot008"));
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_QUALITY_FILL:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot010"));
                    break;
                }
            case PetTreasurePubReturn.PET_TREASURE_PUB_RETURN_STAR_LEVEL_FILL:
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot011"));
                    
                    break;
                }
        }
    }

    public static void OnMasterGainReward(ref VarList args, int p)
    {
        if (!GUIManager.HasView<ImmortalSpiritualAwardPanel>())
        {
            GUIManager.ShowView<ImmortalSpiritualAwardPanel>();
        }
        // Same clone-and-defer pattern as OnPetExploreDetail, unpacked by
        // CreateSpiritualAwardPanell.
        object[] list = new object[2];
        list[0] = p;
        list[1] = args.Clone();
        GUIManager.CallViewFunc<ImmortalSpiritualAwardPanel>(CreateSpiritualAwardPanell, list);
    }
    private static void CreateSpiritualAwardPanell(IView view, params System.Object[] objArgs)
    {
        if (null == view)
        {
            return;
        }
        if (null != objArgs)
        {
            ImmortalSpiritualAwardPanel spiritualWindow = null;
            spiritualWindow = view as ImmortalSpiritualAwardPanel;
            if (null != spiritualWindow)
            {
                int p = (int)objArgs[0];
                VarList args = (VarList)objArgs[1];
                if (null == args)
                {
                    return;
                }

                // Nine fields read in a fixed order.
                int nIndex = args.GetInt(p++);
                String strReason = args.GetString(p++);
                int type = args.GetInt(p++);
                Int64 number = args.GetInt64(p++);
                String strItemIcon = args.GetString(p++);
                String strItemID = args.GetString(p++);
                String strItemName = args.GetString(p++);
                Int64 extraNumber = args.GetInt64(p++);
                String strCallBackInfo = args.GetString(p++);

                // An empty callback info string marks the reward as CLAIM; any other value keeps
                // CALLBACK.
                PetTreasureHuntGainType gainType = PetTreasureHuntGainType.CALLBACK;
                if (String.IsNullOrEmpty(strCallBackInfo))
                {
                    gainType = PetTreasureHuntGainType.CLAIM;
                }
                spiritualWindow.OnShowReceiveServerMsg(strReason, number, type, extraNumber, strItemName, strItemIcon, strItemID, gainType, nIndex);
                args.Collect();
            }
        }
    }


    /*************************************************************************
    // Function:    OnHelpGainReward function 
    // Description: this function is the callback function for help other claim reward
    // Input:       VarList of server msg         
    // Return:      void
    // Others:      
    //*************************************************************************/
    public static void OnHelpGainReward(ref VarList args, int p)
    {
        // The role name is read as a wide string and the rest as plain strings. All four values
        // are read before the view is shown, so no VarList copy is kept.
        String strRoleName = args.GetWideStr(p++);
        String strGainIconName = args.GetString(p++);
        String strPetModel = args.GetString(p++);
        String strTreasureName = args.GetString(p++);
        if (!GUIManager.HasView<HelpOtherClaimAwardPanel>())
        {
            GUIManager.ShowView("HelpOtherClaimAwardPanel", null);
        }

        String petName = PetConfigManager.GetPetNameById(strPetModel);

        // The argument order here must match the unpacking order in
        // CreateHelpOtherClaimAwardPanel: icon, role, pet name, treasure.
        GUIManager.CallViewFunc<HelpOtherClaimAwardPanel>(CreateHelpOtherClaimAwardPanel, strGainIconName, strRoleName, petName, strTreasureName);

    }

    /*************************************************************************
    // Function:    CreateHelpOtherClaimAwardPanel function 
    // Description: this function handle the process in UI level
    // Input:              
    // Return:      void
    // Others:      
    //*************************************************************************/
    private static void CreateHelpOtherClaimAwardPanel(IView view, params System.Object[] objArgs)
    {
        if (null == view)
        {
            return;
        }

        if (null != objArgs)
        {
            HelpOtherClaimAwardPanel pObj = null;
            pObj = view as HelpOtherClaimAwardPanel;

            if (null == pObj)
            {
                return;
            }

            // The as casts give null for any argument that is not a string, and that null is
            // passed through.
            String strGainSmallIconSpriteName = objArgs[0] as String;
            String strRoleName = objArgs[1] as String;
            String strPetName = objArgs[2] as String;
            String strTreasureDesc = objArgs[3] as String;
            pObj.ReceiveServerMsgCallBack(strGainSmallIconSpriteName, strRoleName, strPetName, strTreasureDesc);
        }
    }

   

    /// <summary>
    /// The panel opens with the whole list only when it is not already shown; an open panel
    /// receives nothing.
    /// </summary>
    public static void OnRecoveryReward(ref VarList args, ref int p)
    {
        if(!GUIManager.HasView<RecoveryAwardPanel>())
        {
            GUIManager.ShowView("RecoveryAwardPanel", args);
        }
    }
    /// <summary>
    /// Remaining lifetime in seconds, clamped at 0. Example: lifetime 3600 and create time 1000
    /// give 2600 at time 2000 and 0 at time 5000. A create time later than now returns the full
    /// lifetime, and an unknown id returns 0.
    /// </summary>
    public static Int64 CalculateTreasureLeftTime(int nTreasureId, Int64 lCreateTime)
    {
        PetTreasureConfig treasureConfig = GetTreasureConfigByID(nTreasureId);
        if (treasureConfig != null)
        {
            // Despite its name, remainTime holds the current time in seconds from
            // GameDefine.GetTotleSeconds.
            Int64 remainTime = GameDefine.GetTotleSeconds();
            Int64 passedTime = remainTime - lCreateTime;
            Int64 lifeTime = treasureConfig.treasureLifeTime;

            if (passedTime < 0)
            {
                return lifeTime;
            }

            lifeTime -= passedTime;
            lifeTime = lifeTime > 0 ? lifeTime : 0;
            return lifeTime;
        }
        return 0;
    }
}
