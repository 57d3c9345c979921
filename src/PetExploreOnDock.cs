/*
 * Places pet models at dock positions in the station scene. PlacePetOnDock looks up the pet's
 * model and label, then loads the model asynchronously; OnPetModelComplete replaces any pet
 * already at that dock, positions and sets up the model, adds a name head and raises a running
 * count through OnChangePetOnDock. DisplacePetFromDock hides and destroys a dock's pet and lowers
 * the count. Clear sets the delegate to null, and Init creates it again.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;

///////////////////////////////////////////
//在驿站初始化宠物探险台位置
///////////////////////////////////////////
public class PetExploreOnDock
{
    #region Callback Event
    /// <summary>
    /// Subscribers receive the running dock pet count after each placement or removal.
    /// </summary>
    public static UserDelegate OnChangePetOnDock = new UserDelegate();
    #endregion

    /// <summary>
    /// Raised for each finished model load, lowered for each displacement and reset by Init.
    /// </summary>
    private static int mCurDockPetNumber = 0;

    public static void PlacePetOnDock(int nLandId, string strPetCfgID, string strUid, int nStarLvl, string strMasterName)
    {
        // Outside the station scene nothing is loaded.
        if (!GameSceneManager.bStationScene) return;

        PetStarUp upInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(strPetCfgID, 1);
        string strModelName = upInfo.model;
        string strContent = PetConfigManager.GetPetNameById(strPetCfgID);
        DockPos dockInfo = PetTreasureManager.GetDockPosByIndex(nLandId);
        // OnPetModelComplete reads these values by position: dock, uid, model name, head text,
        // master name.
        object[] args = { dockInfo, strUid, strModelName, TextManager.GetString("UIPExplore028", strMasterName, strContent), strMasterName };
        ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.PetModelPath, strModelName), string.Empty, OnPetModelComplete, true, args); 
    }

    public static void Init()
    {
        // Clear sets the delegate to null, so Init must create it again before placements report
        // counts.
        Clear();
        mCurDockPetNumber = 0;
        OnChangePetOnDock = new UserDelegate();
    }
    public static void Clear()
    {
        if (OnChangePetOnDock != null)
        {
            OnChangePetOnDock.ClearCalls();
            OnChangePetOnDock = null;
        }
    }

    private static void OnPetModelComplete(GameObject go, params object[] args)
    {
        // Needs all five values packed in PlacePetOnDock.
        if (args != null && args.Length >= 5)
        {
            DockPos dockInfo = args[0] as DockPos;
            string strUid = args[1] as string;
            string strModel = args[2] as string;
            string strContent = args[3] as string;
            string strMasterName = args[4] as string;
            GameObject modelObj = go;
            if (modelObj != null && dockInfo != null)
            {
                // A pet already at this dock is removed first, so each dock holds one model.
                if (dockInfo.objPet != null)
                {
                    RemovePetModel(dockInfo.objPet, dockInfo.strPetUID);
                }

                // The scene may have changed while the model loaded, so the new model is
                // discarded.
                if (!GameSceneManager.bStationScene)
                {
                    RemovePetModel(modelObj, strUid);
                    return;
                }

                modelObj.name = strModel;
                float flocalScale = modelObj.transform.localScale.x;
                if (flocalScale < 0.01f)
                {
                    flocalScale = 1f;
                }

                // With no parent, localPosition and localRotation are world values.
                modelObj.transform.parent = null;
                Vector3 posPk = Vector3.zero;
                posPk.x = dockInfo.posX;
                posPk.y = dockInfo.posY;
                posPk.z = dockInfo.posZ;
                modelObj.transform.localPosition = posPk;
                modelObj.transform.localRotation = Quaternion.Euler(0, dockInfo.rotate, 0);

                AnimationProxy aProxy = modelObj.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(aProxy, ActionName.AC_STAND, string.Empty, null);
                UtilTools.ChangeShader(modelObj);
                UtilTools.SetLayer(modelObj, LayerMask.NameToLayer("Player"));
                modelObj.SetActive(true);

                dockInfo.objPet = modelObj;
                dockInfo.strPetUID = strUid;
                dockInfo.strMasterName = strMasterName;

                Transform head_point = modelObj.transform.FindChild(PlayerHeadControl.HEAD_POINT);
                AddModelHead(strUid, head_point, strContent);

                AnimationProxy aProxy2 = modelObj.GetComponent<AnimationProxy>();
                // When the animation config is ready, OnActionConfigReady plays the stand clip.
                aProxy2.SetConfigLoadedDelegate(OnActionConfigReady);
            }

            // This runs whether or not a model was placed, as long as the args were complete.
            if (OnChangePetOnDock != null)
            {
                OnChangePetOnDock.ExecuteCalls(++mCurDockPetNumber);
            }
        }
    }

    private static void OnActionConfigReady(AnimationProxy aProxy)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy, ActionName.AC_STAND, string.Empty, -1, -1, OnActionReadyPlay);
    }
    private static void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
    {
        if (aProxy != null)
        {
            // Sets the stand clip to play once, then toggles the Animation component off and on
            // with autoplay set.
            aProxy[ActionName.AC_STAND].wrapMode = WrapMode.Once;
            aProxy.mAnimation.enabled = false;
            aProxy.mAnimation.enabled = true;
            aProxy.mAnimation.playAutomatically = true;
        }
    }
    private static void AddModelHead(string strUid, Transform headPoint, string strContent)
    {
        // An existing head for this uid is reused and moved to the new point; otherwise a new head
        // is added.
        ModelHead modelHead = HeadManager.GetHeadName(strUid) as ModelHead;
        if (modelHead != null)
        {
            modelHead.SetModelHead(headPoint, strContent);
        }
        else
        {
            HeadManager.Add(new ModelHead(strUid, headPoint, strContent, Vector3.zero));
        }
    }
    private static void RemoveModelHead(string strUid)
    {
        HeadManager.Remove(strUid);
    }

    /////////////////
    //宠物离开驿站
    /////////////////
    public static void DisplacePetFromDock(string strUid, int nIndex = -1)
    {
        DockPos dockInfo = null;

        // Looks up the dock by pet uid when one is given, and by index otherwise; the index
        // defaults to -1.
        if (!string.IsNullOrEmpty(strUid))
        {
            dockInfo = PetTreasureManager.GetDockPosByPetUid(strUid);
        }
        else
        {
            dockInfo = PetTreasureManager.GetDockPosByIndex(nIndex);
        }

        // Only a dock with a model is cleared, and only then is the count lowered.
        if (dockInfo != null && dockInfo.objPet != null)
        {
            dockInfo.objPet.SetActive(false);
            RemovePetModel(dockInfo.objPet, dockInfo.strPetUID);
            dockInfo.strPetUID = string.Empty;
            dockInfo.strModelName = string.Empty;
            dockInfo.strMasterName = string.Empty;

            OnChangePetOnDock.ExecuteCalls(--mCurDockPetNumber);
        }
    }

    /////////////////
    //删除宠物
    /////////////////
    public static void RemovePetModel(GameObject petModel, string strUid)
    {
        // Destroys the model and removes the head registered under the uid.
        DestroyUtils.GameDestory(petModel);
        RemoveModelHead(strUid);
    }
}
