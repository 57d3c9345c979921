/*
 * Builds 3D character previews for UI textures, with one cached ModelDisplayData per caller key
 * holding the body, weapon, wing and render info. AssembleModel resolves the ids and finds a
 * UITexture under the root. If the ids are unchanged it stops; otherwise it cleans the entry and
 * starts three asynchronous loads. Each load callback checks CanAssemeble, and once the body and
 * any requested weapon exist, AssembleElements attaches the parts, parents the body under the root
 * and creates the render model. LoadVersion, bumped by CleanModel, lets a late body load see that
 * its entry was rebuilt or destroyed. Destroy releases a key's objects and entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;
using Object = UnityEngine.Object;

/// <summary>
/// 将DataObj转化为3DUI
/// </summary>
public static class ModelDisplayAssembler
{
    /// <summary>
    /// State shared by the load callbacks of one key. The callbacks hold this object, and a rebuild
    /// refills the same instance instead of replacing it.
    /// </summary>
    class ModelDisplayData
    {
        public string Key;

        public GameObject RoleObj;
        public GameObject WeaponObj;
        public GameObject WingObj;

        public string ClothId;
        public string WeaponId;
        public string WingID; //翅膀的id
        public string strModel;//(装备展示的id)弟子id
        public ModelUIManager.UIModelInfo mUMInfo;
        public GameObject Root;
        public UITexture ModelTexture;

        /// <summary>
        /// Default facing for a new preview. CleanModel overwrites it with the body's current
        /// rotation, so a rebuilt model keeps the angle SpinWithMouse turned RoleObj to.
        /// </summary>
        public Quaternion oriQuaternion = Quaternion.Euler(0, 180, 0);

        /// <summary>
        /// Bumped on every clean so a model load started before it can tell it is out of date.
        /// </summary>
        public int LoadVersion;
    }

    /// <summary>
    /// Created by the first AssembleModel call; Destroy and ShowModel treat a null map as holding
    /// no keys.
    /// </summary>
    private static Dictionary<string, ModelDisplayData> s_DicModelDisplay;

    //清除资源
    static void CleanModel(ModelDisplayData data)
    {
        // Bumped first so a body load already in flight sees a mismatched version in
        // OnLoadDisplayDataFBXModeComplete and discards its model.
        data.LoadVersion++;
        if (data.RoleObj != null)
        {
            data.oriQuaternion = data.RoleObj.transform.localRotation;

            // WeaponObj is only nulled here, not destroyed on its own; WingObj and WingID are
            // kept.
            AssemblerControl.DestoryAssembleModel(data.RoleObj);
            data.RoleObj = null;
            data.WeaponObj = null;
        }

        if (data.mUMInfo != null)
        {
            ModelUIManager.DestroryUIModel(data.mUMInfo);
            data.mUMInfo = null;
        }

        data.Root = null;
        data.ModelTexture = null;
        data.Key = string.Empty;
        data.WeaponId = string.Empty;
        data.ClothId = string.Empty;
        data.strModel = string.Empty;
    }

    /// <summary>
    /// Cleans and removes the key's entry; an unknown key or a map never created is ignored.
    /// </summary>
    public static void Destroy(string key)
    {
        if (s_DicModelDisplay == null) return;

        if (s_DicModelDisplay.ContainsKey(key))
        {
            CleanModel(s_DicModelDisplay[key]);
            s_DicModelDisplay.Remove(key);
        }
    }

    public static void AssembleModel(GameObject root, CGameObject DataObj, IGameSceneObj SceneObj, string key)
    {
        // Without a Weapon property, the weapon falls back to the model's default equip id, mapped
        // through GetModelID. A Wing property is turned into a model-specific wing by
        // AssemblerControl.GetWingModel, using the Resource id.
        string strWeapon = string.Empty;
        SceneObj.QueryPropString("Weapon", ref strWeapon);

        if (string.IsNullOrEmpty(strWeapon))
        {
            string strEquipModelId = string.Empty;
            SceneObj.QueryPropString("Resource", ref strEquipModelId);

            ModelInfo model = RoleConfigManager.GetModelInfo(strEquipModelId);
            if (model != null)
            {
                strWeapon = GetModelID(model.strEquipID, strEquipModelId);
            }
        }
        string strWing = string.Empty;
        SceneObj.QueryPropString("Wing", ref strWing);
        if (!string.IsNullOrEmpty(strWing))
        {
            string modelId = string.Empty;
            SceneObj.QueryPropString("Resource", ref modelId);
            strWing = AssemblerControl.GetWingModel(modelId, strWing);
        }
        string strCloth = string.Empty;
        SceneObj.QueryPropString("Cloth", ref strCloth);

        string strModel = string.Empty;
        SceneObj.QueryPropString("Resource", ref strModel);

        AssembleModel(root, strWeapon, strCloth, strWing, strModel, key);
    }

    public static void AssembleModel(GameObject root, string weaponId, string clothId, string wingID, string strModel, string key)
    {
        if (root == null) return;

        if (s_DicModelDisplay == null)
        {
            s_DicModelDisplay = new Dictionary<string, ModelDisplayData>();
        }

        UITexture tex = null;
        // Only direct children are searched, and the first one with a UITexture wins.
        for (int i = 0; i < root.transform.childCount; i++)
        {
            Transform child = root.transform.GetChild(i);
            tex = child.GetComponent<UITexture>();
            if (tex != null)
                break;
        }

        if (tex == null)
        {
            LogSystem.Log("No UITexture to render 3D Model");
            return;
        }

        // Returns early only when weapon, cloth, wing and model all match.
        if (s_DicModelDisplay.ContainsKey(key))
        {
            ModelDisplayData d = s_DicModelDisplay[key];
            // WingID goes through the static string.Equals, which accepts null on either side. The
            // other ids are called on directly; CleanModel resets them to empty.
            if (d.WeaponId.Equals(weaponId) && d.ClothId.Equals(clothId) && string.Equals(d.WingID, wingID) && d.strModel.Equals(strModel))
                return;
            // A changed id rebuilds in place: the same data object is cleaned and refilled, and
            // the body callback rejects stale loads through LoadVersion.
            CleanModel(s_DicModelDisplay[key]);
        }
        else
        {
            s_DicModelDisplay.Add(key, new ModelDisplayData());
        }

        ModelDisplayData data = s_DicModelDisplay[key];

        data.Key = key;
        data.Root = root;
        data.ModelTexture = tex;
        data.WeaponId = weaponId;
        data.ClothId = clothId;
        data.WingID = wingID;
        data.strModel = strModel;

        // Each completion checks CanAssemeble, so assembly runs once the body and any requested
        // weapon exist. It runs again if a part such as the wing arrives later.
        AssembleFBX(data); // 模型参看
        AssembleWeapon(data); //武器
        AssembleWing(data); //翅膀
    }

    static void AssembleFBX(ModelDisplayData data)
    {
        // Uses the sex- and job-specific model of the cloth item when GetModelID finds one; e.g.
        // an unknown cloth id gives an empty string and falls back to strModel.
        string clothId = GetModelID(data.ClothId, data.strModel);
        if (string.IsNullOrEmpty(clothId)) clothId = data.strModel;

        data.Root.layer = LayerMask.NameToLayer("Player");
        if (!string.IsNullOrEmpty(clothId))
        {
            string resPath = ResourceDefine.ObjectPath + clothId;
            // The data object and its LoadVersion at this moment travel with the request so the
            // callback can spot a stale result.
            ResourceManager.LoadModel(resPath, clothId, OnLoadDisplayDataFBXModeComplete, true, new object[] { data, data.LoadVersion });
        }
    }

    static void OnLoadDisplayDataFBXModeComplete(GameObject FBXMode, params object[] args)
    {
        if (args != null && args.Length == 2)
        {
            ModelDisplayData data = args[0] as ModelDisplayData;
            // A model whose captured version differs from the current one belongs to a cleaned or
            // rebuilt entry, so it is destroyed rather than attached; e.g. version 3 captured,
            // entry now at 4.
            if (FBXMode != null && data != null && (int)args[1] != data.LoadVersion)
            {
                AssemblerControl.DestoryAssembleModel(FBXMode);
                return;
            }
            if (FBXMode != null && data != null)
            {
                data.RoleObj = FBXMode;
                data.RoleObj.name = UtilTools.StringBuilder("FBX-", data.Key);

                if (CanAssemeble(data))
                {
                    AssembleElements(data);
                }
            }
        }
    }

    // 装配翅膀
    static void AssembleWing(ModelDisplayData data)
    {
        string weaponId = data.WingID;
        if (string.IsNullOrEmpty(weaponId))
        {
            return;
        }
        // Wings load from the weapon path. This callback does not compare LoadVersion the way the
        // body callback does.
        weaponId = ResourceDefine.WeaponPath + weaponId;
        if (!string.IsNullOrEmpty(weaponId))
        {
            ResourceManager.LoadAsset(weaponId, delegate (VarStore args)
            {
                Object obj = args[0] as Object;
                if (obj != null)
                {
                    data.WingObj = CacheObjects.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                    if (data.WingObj != null)
                    {
                        data.WingObj.name = "Wing";
                        if (CanAssemeble(data))
                        {
                            AssembleElements(data);
                        }
                    }
                }
                // Runs whether or not an object was found, so the load result is always passed to
                // UnloadAsset after the copy is made.
                ResourceManager.UnloadAsset(args);
            }, null);
        }
    }

    static void AssembleWeapon(ModelDisplayData data)
    {
        string weaponId = data.WeaponId;
        weaponId = ResourceDefine.WeaponPath + weaponId;
        if (!string.IsNullOrEmpty(weaponId))
        {
            ResourceManager.LoadAsset(weaponId, delegate (VarStore args)
            {
                Object obj = args[0] as Object;
                if (obj != null)
                {
                    // The instance is stored before the check, so CanAssemeble sees the weapon
                    // present on this and later completions.
                    data.WeaponObj = CacheObjects.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                    if (data.WeaponObj != null)
                    {
                        data.WeaponObj.name = "WEAPON";
                        if (CanAssemeble(data))
                        {
                            AssembleElements(data);
                        }
                    }
                }
                ResourceManager.UnloadAsset(args);
            }, null);
        }
    }

    /// <summary>
    /// FBXModel 是带皮肤的，有时候皮肤选用的是女性版本的，需要用函数找到对应关系。
    /// </summary>
    public static string GetModelID(string equipID, string strModel)
    {
        // Returns empty when the model or equipment is unknown, when the sex is neither 1 nor 2,
        // or when the job index is not 1 to 3. Otherwise iSex 1 picks a male and 2 a female
        // variant by that index; e.g. iSex 2 with index 3 returns strOriFemaleModel3.
        ModelInfo model = RoleConfigManager.GetModelInfo(strModel);
        if (model == null) return string.Empty;

        EquipItemInfo eInfo = ItemManager.GetEquipItemInfo(equipID);

        if (eInfo != null)
        {
            int iSex = model.iSex;
            int iJob = model.iJob;

            int index = ItemManager.GetIndexByJob(iJob, eInfo.iClasslimit);

            if (iSex == 1)
            {
                if (index == 1) return eInfo.strOriMaleModel1;
                if (index == 2) return eInfo.strOriMaleModel2;
                if (index == 3) return eInfo.strOriMaleModel3;
            }
            else if (iSex == 2)
            {
                if (index == 1) return eInfo.strOriFemaleModel1;
                if (index == 2) return eInfo.strOriFemaleModel2;
                if (index == 3) return eInfo.strOriFemaleModel3;
            }
        }

        return string.Empty;
    }

    static Slot GetWeaponSlot(EquipItemInfo eiInfo)
    {
        // Item types 101 to 104 map to the right hand; any other type, or null info, gives
        // Slot.None.
        if (eiInfo != null)
        {
            switch (eiInfo.iItemType)
            {
                //一手武器都是右手武器
                case 101:
                case 102:
                case 103:
                case 104:
                    return Slot.RightHand;
            }
        }

        return Slot.None;
    }

    /// <summary>
    /// Waits for the body, and for the weapon only when a weapon id was given. The wing is not
    /// waited for, so a wing that loads later is attached by a further run of AssembleElements.
    /// </summary>
    static bool CanAssemeble(ModelDisplayData data)
    {
        if (data.RoleObj == null)
            return false;

        if (!string.IsNullOrEmpty(data.WeaponId) && data.WeaponObj == null)
            return false;
        return true;
    }

    /// <summary>
    /// 装配
    /// </summary>
    static void AssembleElements(ModelDisplayData data)
    {
        // May run several times for one entry as parts arrive; each run reattaches parts,
        // reparents the body and replaces the previous render model.
        if (data.RoleObj == null)
            return;

        if (!string.IsNullOrEmpty(data.WeaponId) && data.WeaponObj != null)
        {
            data.WeaponObj.layer = LayerMask.NameToLayer("Player");
            Slot slot = Slot.RightHand;
            // The weapon is attached at every right-hand attachment point found, including
            // inactive ones, and its local scale is saved and restored around Attach.
            AttachmentPoint[] attaches = data.RoleObj.GetComponentsInChildren<AttachmentPoint>(true);
            if (attaches != null)
            {
                for (int i = 0, max = attaches.Length; i < max; i++)
                {
                    AttachmentPoint ap = attaches[i];
                    if (ap.slot == slot)
                    {
                        Vector3 localScale = data.WeaponObj.transform.localScale;
                        ap.Attach(data.WeaponObj);
                        data.WeaponObj.transform.localScale = localScale;
                    }
                }
            }
        }
        
        if (!string.IsNullOrEmpty(data.WingID) && data.WingObj != null)
        {
            data.WingObj.layer = LayerMask.NameToLayer("Player");
            // Wings follow the same steps on the shoulder slot.
            Slot slot = Slot.Shoulders;
            AttachmentPoint[] attaches = data.RoleObj.GetComponentsInChildren<AttachmentPoint>(true);
            if (attaches != null)
            {
                for (int i = 0, max = attaches.Length; i < max; i++)
                {
                    AttachmentPoint ap = attaches[i];
                    if (ap.slot == slot)
                    {
                        Vector3 localScale = data.WingObj.transform.localScale;
                        ap.Attach(data.WingObj);
                        data.WingObj.transform.localScale = localScale;
                    }
                }
            }
        }

        // The body sits under the preview root at the origin, with unit scale and the saved
        // rotation.
        data.RoleObj.transform.parent = data.Root.transform;
        data.RoleObj.transform.localRotation = data.oriQuaternion;
        data.RoleObj.transform.localPosition = Vector3.zero;
        data.RoleObj.transform.localScale = Vector3.one;

        // A render model left from an earlier run is torn down before a new one is made.
        if (data.mUMInfo != null)
        {
            AssemblerControl.DestoryAssembleModel(data.mUMInfo.oModel);
            ModelUIManager.DestroryUIModel(data.mUMInfo);
        }

        ModelInfo model = RoleConfigManager.GetModelInfo(data.strModel);

        float fov = 10;
        if (model != null)
        {
            if (model.iSex == 1)
            {
                fov = 10;
            }
        }

        data.mUMInfo = ModelUIManager.CreateUIModel4(data.RoleObj, 180, 0, -1.05f, fov, Vector3.zero, Vector3.zero, "Snail/Bumped Specular Point Light2", true);
        // The viewport corners are the root's TopLeft and BottomRight children, projected with the
        // current GUI camera.
        data.mUMInfo.vp.topLeft = data.Root.transform.FindChild("TopLeft");
        data.mUMInfo.vp.bottomRight = data.Root.transform.FindChild("BottomRight");
        data.mUMInfo.vp.sourceCamera = GUIManager.GetCurrentCamera();

        // An existing spin component on the texture is reused, and it is always retargeted to the
        // current body.
        SpinWithMouse spin = data.ModelTexture.GetComponent<SpinWithMouse>();
        if (spin == null)
            spin = data.ModelTexture.gameObject.AddComponent<SpinWithMouse>();
        spin.target = data.RoleObj.transform;
        spin.speed = 1;

        GameObjectUtils.SetActive(data.RoleObj, true);
        AnimationProxy ani = data.RoleObj.GetComponent<AnimationProxy>();
        // Shows the body and plays the AC_STAND3 action through its AnimationProxy.
        ModuleManager.Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND3, string.Empty);
    }

    public static void ShowModel(string key, bool active)
    {
        // Toggles only the render model's active state; missing keys and entries without a render
        // model are ignored.
        if (s_DicModelDisplay != null && s_DicModelDisplay.ContainsKey(key))
        {
            ModelDisplayData d = s_DicModelDisplay[key];
            if (d.mUMInfo != null && d.mUMInfo.oModel != null)
            {
                GameObjectUtils.SetActive(d.mUMInfo.oModel, active);
            }
        }
    }
}
