/********************************************************************	
	文件功能： 拾取物品类
*********************************************************************/

using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// Each instance sits on a dropped item in the world and counts down its lifetime. Once its start
/// delay passes, it asks the server to pick the item up when the player role, or failing that its
/// pet, is close enough. Static lists track every registered pickup and the pickups waiting for a
/// server reply.
/// </summary>
public class ItemPickUp : MonoBehaviour
{
    /// <summary>
    /// Result of one TryPickUp attempt; Update only checks for PickDistanceOut, to decide whether
    /// the pet should try as well.
    /// </summary>
    private enum PickUpCode
    {
        PickSuccess,
        PickBagFull,
        PickDistanceOut,
    }

    /// <summary>
    /// Per-drop description built by GetItemData from a server message. The same instance is passed
    /// through the spawn timer, the Parabola landing callback and the ItemPickUp component that
    /// ends up on the spawned object.
    /// </summary>
    public class PickUpData
    {
        public bool bMoney;
        /// <summary>
        /// Built from the dead object's ident, the argument index and the uniqueness counter;
        /// joined with the item ID as "ident:itemID", it keys the head label added in Start and
        /// removed in DestroyObj.
        /// </summary>
        public string strPickupIdent;
        public CGameObject cNpc;
        public ItemInfo iInfo;
        /// <summary>
        /// The raw entry string from the drop message, such as "COPPER" or a string split on '-'
        /// into item ID and color level; it is sent back in the pick-up request and matched again
        /// in GetPickUpItemByID.
        /// </summary>
        public string strConfig_ColorLevel;
        public int amount;
        public int ColorLevel;
        /// <summary>
        /// Both positions stay at Vector3.one until GetItemData and the layout methods fill them
        /// in.
        /// </summary>
        public Vector3 npcPos = Vector3.one;
        public Vector3 dropItemEndPos = Vector3.one;
    }

    private static string Name = "ItemPickUp";
    public static bool mbCanPickUP = false;
    /// <summary>
    /// Incremented for every PickUpData built, so idents from the same dead object and argument
    /// index still differ between drops.
    /// </summary>
    public static int uniqueness = 1;
    /// <summary>
    /// Pickups registered through AddObj, either directly on spawn or when a Parabola lands;
    /// DestroyObj and DestroyAll remove them.
    /// </summary>
    public static List<ItemPickUp> StaticList = new List<ItemPickUp>();
    /// <summary>
    /// Pickups whose item request has been sent and not yet answered; OnPickUpResult searches only
    /// this list.
    /// </summary>
    private static List<ItemPickUp> pickingUpList = new List<ItemPickUp>();


    private bool inited;
    //能拾取的距离
    public static int iItemPickupDistance;

    public PickUpData mPickUpData;
    /// <summary>
    /// Remaining lifetime in seconds, loaded in Start from the "ItemPickupTime" config; Update
    /// destroys the pickup once it reaches zero.
    /// </summary>
    private float mfItemPickupTime;

    //拾取每隔时间
    public float mfDelayPickup = 1.5f;

    [HideInInspector]
    public string mstrItemPickupEffect;
    [HideInInspector]
    public CRoleObject mRole;
    [HideInInspector]
    public Transform mTrans;
    [HideInInspector]
    public bool bPicking;

    /// <summary>
    /// Shared gate for the bag-full tip: cleared when the tip shows and set again by a five-second
    /// timer, so the tip appears at most once per timer period across all pickups.
    /// </summary>
    private static bool BDalayTip = true;

    /// <summary>
    /// Prefers the scene's own pickupDistance when the scene entry exists and is positive;
    /// otherwise the global "ItemPickupDistance" config value is parsed.
    /// </summary>
    public static void SetPickupDistance(int iSceneId)
    {

        SceneIDComparisionData data = MapConfigManager.GetSceneIDComparisionData(iSceneId);
        if (null == data || data.pickupDistance <= 0)
        {
            iItemPickupDistance = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ItemPickupDistance"));
        }
        else
        {
            iItemPickupDistance = data.pickupDistance;
        }

    }
    /// <summary>
    /// Destroys every tracked game object still alive, then empties both lists.
    /// </summary>
    public static void DestroyAll()
    {
        for (int i = 0; i < StaticList.Count; i++)
        {
            if (StaticList[i] != null && StaticList[i].gameObject != null)
            {
                DestroyUtils.GameDestory(StaticList[i].gameObject);
            }
        }
        StaticList.Clear();
        pickingUpList.Clear();
    }

    public static void AddListener()
    {

    }

    public static void RemoveListener()
    {

    }

    /// <summary>
    /// Removes the head label under the same "ident:itemID" key that Start registered, drops the
    /// pickup from both lists and returns its object to the pool. The result is true only when the
    /// pickup was in StaticList.
    /// </summary>
    public static bool DestroyObj(ItemPickUp obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (obj.mPickUpData != null)
        {
            string ident = UtilTools.StringBuilder(obj.mPickUpData.strPickupIdent, ":", obj.mPickUpData.iInfo.strID);
            Instance.Get<PlayerHeadControl>().DelDicItemInfo(ident);
            if (pickingUpList.Contains(obj))
            {
                pickingUpList.Remove(obj);
            }
        }
        if (StaticList.Contains(obj))
        {
            StaticList.Remove(obj);
			if (obj.gameObject != null)
			{
				CacheObjects.DestoryPoolObject(obj.gameObject);
			}
            return true;
        }
        CacheObjects.DestoryPoolObject(obj.gameObject);
        return false;
    }

    /// <summary>
    /// Null is rejected with false; duplicates are not checked, so each pickup must be added once.
    /// </summary>
    public static bool AddObj(ItemPickUp obj)
    {
        if (obj == null)
        {
            return false;
        }
        StaticList.Add(obj);
        return true;
    }


    /// <summary>
    /// Entry point for a drop message: parses it into pickup data and schedules the spawns.
    /// </summary>
    public static void AddItemInfo(SysUtils.VarList args)
    {
        //是否是箱子里的OBJ
        bool bBoxDrop;
        //是否是世界BOSSOBJ
        bool bBoss = false;

        List<PickUpData> data;
        // GetItemData returns false when the dead object cannot be found, and nothing spawns then.
        if (GetItemData(args, out data, out bBoxDrop, ref bBoss))
        {
            if (data == null)
            {
                return;
            }
            // Box and world-boss drops go through UtilTools.GetRandomList and are laid out on the
            // fixed grid; ordinary drops land at random standable spots.
            if (bBoxDrop)
            {
                data = UtilTools.GetRandomList(data);
                AddItemBoxPickUP(data);
            }
            else if (bBoss)
            {
                data = UtilTools.GetRandomList(data);
                AddItemBoxPickUP(data);
            }
            else
            {
                AdditemPickUP(data);
            }
        }
    }

    /// <summary>
    /// Handles the server reply to an item request. From index 2 the arguments are the ident sent
    /// in the request, the amount on the ground and the amount actually taken.
    /// </summary>
    public static void OnPickUpResult(SysUtils.VarList args)
    {
        int iIndex = 2;
        string strIdent = args.GetString(iIndex++);
        if (string.IsNullOrEmpty(strIdent))
        {
            return;
        }

        int iAmount = args.GetInt(iIndex++);
        int iTakeAmount = args.GetInt(iIndex++);

        // Only pickups in pickingUpList are found, that is, those sent by ItemPickup; money and
        // ore pickups are destroyed when their request is sent and never appear here.
        ItemPickUp obj = GetPickUpItemByID(strIdent);
        if (obj == null || obj.mPickUpData == null)
        {
            return;
        }

        ItemPickUp.PickUpData data = obj.mPickUpData;
        if (data.iInfo != null)
        {
            if (data.iInfo.type != ItemInfo.Type.Equip)
            {
                // Non-equipment has three outcomes: all taken (10 of 10) plays the effect on high
                // quality and removes the pickup; none taken clears bPicking so the next Update
                // sends the request again; a partial take lowers the amount.
                if (iAmount == iTakeAmount)
                {
                    if (SystemSetting.ImageQuality == GameQuality.HIGH)
                    {
                        Instance.Get<EffectControl>().PlayEffect(obj.mstrItemPickupEffect, obj.mTrans.position, obj.mRole, null);
                    }
                    DestroyObj(obj);
                }
                else if (iTakeAmount == 0)
                {
                    //拿不到
                    obj.bPicking = false;
                    pickingUpList.Remove(obj);
                }
                else if (iTakeAmount < iAmount)
                {
                    // For example, 10 on the ground and 4 taken leaves an amount of 6, and the
                    // pickup is unlocked for another request.
                    data.amount -= iTakeAmount;
                    obj.bPicking = false;
                    pickingUpList.Remove(obj);
                }
            }
            else
            {
                // Equipment is taken one piece at a time, so a take of 1 means it is gone; any
                // other value unlocks it for another try.
                if (iTakeAmount == 1)
                {
                    if (SystemSetting.ImageQuality == GameQuality.HIGH)
                    {
                        Instance.Get<EffectControl>().PlayEffect(obj.mstrItemPickupEffect, obj.mTrans.position, obj.mRole, null);
                    }
                    DestroyObj(obj);
                }
                else
                {
                    obj.bPicking = false;
                    pickingUpList.Remove(obj);
                }
            }
        }
    }

    /// <summary>
    /// Compares the reply's ident with strConfig_ColorLevel, the string sent in the request; when
    /// two waiting pickups share it, the first one in the list is returned.
    /// </summary>
    private static ItemPickUp GetPickUpItemByID(string itemID)
    {
        for (int i = 0; i < pickingUpList.Count; i++)
        {
            ItemPickUp pick = pickingUpList[i];
            if (pick != null && pick.mPickUpData!=null && pick.mPickUpData.strConfig_ColorLevel == itemID)
            {
                return pick;
            }
        }
        return null;
    }

    /// <summary>
    /// Parses a drop message. Index 2 holds the dead object's ID, index 3 a drop kind ("box_drop"
    /// marks a box), and the rest are pairs of entry string and integer amount. Returns false with
    /// data still null only when the dead object is missing.
    /// </summary>
    public static bool GetItemData(SysUtils.VarList args, out List<PickUpData> data, out bool bBoxDrop, ref bool bBoss)
    {
        int iIndex = 2;

        SysUtils.ObjectID dieObjID = args.GetObject(iIndex++);
        data = null;
        bBoxDrop = false;

        if (dieObjID.IsNull())
        {
            LogSystem.LogWarning("objID.IsNull");
            return false;
        }
        CGameObject die = ObjectManager.FindObject(dieObjID);
        if (die == null)
        {
            LogSystem.LogWarning("CGameObject can't FindObject");
            return false;
        }
        string strParam = args.GetString(iIndex++);
        bBoxDrop = strParam.Equals("box_drop");

        //判断是否是世界boss
        bBoss = CNpcObject.bCheckBoss(die);

        data = new List<PickUpData>();
        int iCount = args.GetCount();
        int iIndexCount = 0;
        
        while (iIndex < iCount)
        {
            

            // Each loop pass consumes exactly two arguments: the entry string and its amount.
            string strColorLevel = args.GetString(iIndex++);
            
            if (strColorLevel == "COPPER")
            {
                // Copper is split into several piles for box drops; Random.Range(18, 23) on
                // integers gives 18 to 22 piles, while other drops keep one pile.
                int iSplitCount = 1;
                if (bBoxDrop)
                {
                    iSplitCount = UnityEngine.Random.Range(18, 23);
                }

                string strID = GameConfigManager.GetConfigDataById("ItemCopper");
                ItemInfo iInfo = UtilsProp.GetItemInfo(strID);
                int iPickupAmount = args.GetInt(iIndex++);
                for (int i = 0; i < iSplitCount; i++)
                {
                    PickUpData pickData = new PickUpData();
                    pickData.strPickupIdent = UtilTools.StringBuilder(die.mstrIdent, "_", iIndex, "_"+i, "_", ItemPickUp.uniqueness++);
                    pickData.cNpc = die;
                    pickData.npcPos = die.Position;
                    pickData.strConfig_ColorLevel = strColorLevel;
                    pickData.iInfo = iInfo;
                    pickData.bMoney = true;
                    // Integer division, with the remainder added to the last pile: 100 copper in
                    // 21 piles gives twenty piles of 4 and a last pile of 4 + 16 = 20.
                    pickData.amount = iPickupAmount / iSplitCount;
                    if (i == iSplitCount - 1)
                    {
                        pickData.amount = pickData.amount + (iPickupAmount % iSplitCount);
                    }
                    data.Add(pickData);
                }
            }
            else
            {
                PickUpData pickData = new PickUpData();
                // iIndex here still points at the amount argument, so the ident records that
                // position.
                pickData.strPickupIdent = UtilTools.StringBuilder(die.mstrIdent, "_", iIndex, "_", ItemPickUp.uniqueness++);
                pickData.amount = args.GetInt(iIndex++);
                pickData.cNpc = die;
                pickData.npcPos = die.Position;
                pickData.strConfig_ColorLevel = strColorLevel;
                string[] ss2 = strColorLevel.Split('-');
                // Only entries containing a '-' or naming CapitalOre become pickups; any other
                // entry still consumes its amount but yields nothing.
                if (ss2.Length > 1 || ss2[0].Contains("CapitalOre"))
                {
                    pickData.iInfo = UtilsProp.GetItemInfo(ss2[0]);
                    // Non-equipment takes its color level from the item config; equipment, and
                    // entries whose item info is missing, parse it from the part after '-'.
                    if (pickData.iInfo != null && pickData.iInfo.type != ItemInfo.Type.Equip)
                    {
                        // 不是装备直接取配置 
                        pickData.ColorLevel = pickData.iInfo.iColorLevel;
                    }
                    else
                    {
                        // 装备从string里取
                        pickData.ColorLevel = UtilTools.IntParse(ss2[1]);
                    }
                    data.Add(pickData);
                }

            }
            iIndexCount++;
        }
        return true;
    }

    /// <summary>
    /// Lays pickups on a grid relative to the dead object's position and rotation, four per row.
    /// With step 2 and start row 3, indices 0 to 3 get row 3 and columns 4, 2, 0, -2, and index 4
    /// starts row 5. Each pickup spawns after i * 0.2 seconds, so index 4 waits 0.8 seconds.
    /// </summary>
    public static void AddItemBoxPickUP(List<PickUpData> list)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }
        int numberPerLine = 4;
        int startLine = 3;
        int stepLine = 2;

        for (int i = 0; i < list.Count; i++)
        {
            PickUpData pick = list[i];
            if (pick == null || pick.cNpc == null)
            {
                continue;
            }
            int row = i / numberPerLine * stepLine + startLine;
            int column = 4 - (i % numberPerLine * stepLine);
            pick.dropItemEndPos = UtilTools.GetBoxObjectPos(pick.npcPos, pick.cNpc.Rotation, row, column);
            float time = i * 0.2f;
            // The timer is keyed by the pickup ident, so each pickup gets its own timer.
            TimerManager.AddTimer(pick.strPickupIdent, time, OnAddItemPickUPTimer, new object[] { pick });
        }
    }

    static void OnAddItemPickUPTimer(params object[] args)
    {
        PickUpData pick = args[0] as PickUpData;
        if (pick == null)
        {
            return;
        }
        // Timer-spawned pickups pass state 2, which takes the parabola branch, with arc height 6,
        // 0.6 seconds of flight and a launch point 0.5 above the dead object.
        AddItemPickUP(pick, pick.dropItemEndPos, 2, 6, 0.6f, 0.5f);
        
    }

    /// <summary>
    /// Ordinary drops: each pickup lands at a spot from UtilTools.GetRandomPosAndCanStand around
    /// the dead object and spawns after i * 0.2 seconds.
    /// </summary>
    public static void AdditemPickUP(List<PickUpData> list)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            PickUpData pick = list[i];
            if (pick == null)
            {
                continue;
            }
            pick.dropItemEndPos = UtilTools.GetRandomPosAndCanStand(pick.npcPos, 2, 3);
            float time = i * 0.2f;
            TimerManager.AddTimer(pick.strPickupIdent, time, OnAddItemPickUPTimer, new object[] { pick });
        }
    }

    /// <summary>
    /// Loads the item resource asynchronously and spawns it from the pool. Money with istate 1 is
    /// placed at its end position at once; everything else flies along a Parabola. The asset is
    /// unloaded on every path once it has been used or rejected.
    /// </summary>
    public static void AddItemPickUP(PickUpData pickupData, Vector3 pos, [Optional, DefaultParameterValue(1)] int istate, [Optional, DefaultParameterValue(4f)] float offsetY, [Optional, DefaultParameterValue(0.6f)] float time, [Optional, DefaultParameterValue(1.8f)] float fNpcHeight, [Optional, DefaultParameterValue(iTween.EaseType.easeOutSine)]iTween.EaseType easetype)
    {
        if (pickupData == null || pickupData.iInfo == null)
        {
            return;
        }
        ResourceManager.LoadAsset(pickupData.iInfo.strResource, (args) =>
        {
            UnityEngine.Object obj = args[0] as UnityEngine.Object;

            if (obj == null)
            {
                LogSystem.LogWarning("AssembleWeapon LoadAsset", pickupData.iInfo.strResource, "is null");
                ResourceManager.UnloadAsset(args);
                return;
            }

            GameObject go = CacheObjects.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            if (go == null)
            {
                ResourceManager.UnloadAsset(args);
                return;
            }

            // A drop without an ident is returned to the pool straight away.
            if (!string.IsNullOrEmpty(pickupData.strPickupIdent))
            {

                // The spawned object is named "itemID:ident".
                go.name = UtilTools.StringBuilder(pickupData.iInfo.strID, ":", pickupData.strPickupIdent);
                if (pickupData.bMoney && pickupData.cNpc != null && pickupData.cNpc.mVisualTrans != null)
                {
                    //金币
                    Instance.Get<SoundControl>().PlayObjectAudio(pickupData.cNpc.mVisualTrans.gameObject, "system_remind_gold_1");
                }

                if (pickupData.bMoney && istate == 1)
                {
                    go.transform.position = pickupData.dropItemEndPos;
                    go.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
                    ItemPickUp item = go.GetComponent<ItemPickUp>();
                    if (item == null)
                    {
                        item = go.AddComponent<ItemPickUp>();
                    }
                    item.mPickUpData = pickupData;
                    // Reset restores the pick-up delay; on a pooled object that has already
                    // started, it also reruns Start, which reloads config and registers the label
                    // for the new data.
                    item.Reset();
                    AddObj(item);
                }
                else
                {
                    Parabola Parabola = go.GetComponent<Parabola>();
                    if (Parabola == null)
                    {
                        Parabola = go.AddComponent<Parabola>();
                    }
                    if (args[0] is GameObject)
                    {
                        GameObject gameObjectSource = args[0] as GameObject;
                        if (obj != null)
                        {
                            go.transform.rotation = gameObjectSource.transform.rotation;
                        }
                    }
                    // The arc starts fNpcHeight above the dead object's position and ends at
                    // dropItemEndPos.
                    Vector3 sunrisePos=Vector3.zero;
                    sunrisePos.x = pickupData.npcPos.x;
                    sunrisePos.y = pickupData.npcPos.y + fNpcHeight;
                    sunrisePos.z = pickupData.npcPos.z;
                    Parabola.sunrise = sunrisePos;
                    Parabola.sunset = pickupData.dropItemEndPos;
                    Parabola.mfOffsetY = offsetY;
                    Parabola.mfTime = time;
                    Parabola.mObj = pickupData;
                    Parabola.mEaseType = easetype;
                    var itemPickup= go.GetComponent<ItemPickUp>();
                    if (itemPickup == null)
                    {
                        itemPickup = go.AddComponent<ItemPickUp>();
                    }
                    // Disabled so that Unity holds back Start and Update, and with them the label
                    // and pick attempts, until the landing callback enables the component.
                    itemPickup.enabled = false;
                    itemPickup.mPickUpData = pickupData;
                    itemPickup.Reset();
                    Parabola.OnComplete = (p) =>
                    {
                        itemPickup.enabled = true;
                        AddObj(itemPickup);
                    };
                    Parabola.Reset();
                }
            }
            else
            {
                CacheObjects.DestoryPoolObject(go);
            }

            ResourceManager.UnloadAsset(args);
        }, null);
    }
    /// <summary>
    /// Runs once the component is enabled. A pickup without data or item info removes itself.
    /// Otherwise it loads its lifetime and effect from config, caches the role and transform, and
    /// registers its head label under "ident:itemID".
    /// </summary>
    void Start()
    {
        bPicking = false;
        if (mPickUpData == null || mPickUpData.iInfo==null)
        {
            ItemPickUp.DestroyObj(this);
            return;
        }
        mfItemPickupTime = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("ItemPickupTime"));
        mstrItemPickupEffect = GameConfigManager.GetConfigDataById("ItemPickupEffect");
        mRole = ObjectManager.mRole;
        mTrans = transform;

        string ident = UtilTools.StringBuilder(mPickUpData.strPickupIdent, ":", mPickUpData.iInfo.strID);
        Instance.Get<PlayerHeadControl>().AddItem(ident, mTrans, GetSceneItemName(mPickUpData.iInfo.strID));
        // Lets Reset rerun Start when a pooled object is reused.
        inited = true;
    }

    /// <summary>
    /// Localized item name with "x&lt;amount&gt;" appended when the amount is not 1 (amount 5 gives
    /// "Namex5"), then wrapped by LabelTool.Quality for the drop's color level.
    /// </summary>
    string GetSceneItemName(string itemID)
    {
        string name = TextManager.GetNameString(itemID);
        if (mPickUpData.amount != 1)
        {
            name += "x" + mPickUpData.amount;
        }
        return LabelTool.Quality(name, mPickUpData.ColorLevel);
    }

    string GetChatItemName(string itemID)
    {
        string szRet = string.Empty;
        if (mPickUpData.bMoney)
        {
            szRet = TextManager.GetString("chat_drop_info_money", TextManager.GetNameString(itemID), mPickUpData.amount);
        }
        else
        {
            szRet = TextManager.GetString("chat_drop_info_item", GetSceneItemName(itemID));
        }
        return szRet;
    }

    /// <summary>
    /// Per frame: lifetime expiry first, then refresh the role, then the start delay, then a pick
    /// attempt by the role. When the role reports PickDistanceOut, the pet tries too.
    /// </summary>
    void Update()
    {
        mfItemPickupTime -= Time.deltaTime;
        if (mfItemPickupTime <= 0)
        {
            ItemPickUp.DestroyObj(this);
            return;
        }
        if (mRole == null || mRole.mVisualTrans == null)
        {
            mRole = ObjectManager.mRole;
        }
        if (mRole == null || mTrans == null)
        {
            return;
        }
        if (mPickUpData == null)
        {
            ItemPickUp.DestroyObj(this);
            return;
        }
        // The delay only counts down once a role and transform exist, because the earlier return
        // skips it.
        if (mfDelayPickup >= 0)
        {
            mfDelayPickup -= Time.deltaTime;
            return;
        }

        PickUpCode puCode = TryPickUp(mRole);
        if (mRole.mPet != null && puCode == PickUpCode.PickDistanceOut)
        {
            this.TryPickUp(mRole.mPet);
        }
    }
    /// <summary>
    /// 尝试由角色或宠物拾取
    /// </summary>
    PickUpCode TryPickUp(CGameObject pickRole)
    {
        // Money and ore send their request and are destroyed at once without waiting for a reply.
        // Other items need a free slot in the bag type matching their script.
        if (ItemPickUp.iItemPickupDistance<=0)
        {
            return PickUpCode.PickDistanceOut;
        }
        if (MathUtils.Distance2DLessEqual(this.mTrans.position, pickRole.Position, ItemPickUp.iItemPickupDistance))
        {
            if (mPickUpData != null && mPickUpData.iInfo != null)
            {
                if (this.mPickUpData.bMoney)
                {
                    //金币
                    MoneyItemPickup(pickRole);
                    return PickUpCode.PickSuccess;
                }
                else if (this.mPickUpData.iInfo.type == ItemInfo.Type.CapitalOre)
                {
                    OreItemPickup(pickRole);
                    return PickUpCode.PickSuccess;
                }
                else
                {
                    //检查背包
                    PackageItemData item = PackageDataManager.Instance.GetPackageItemDataByType(mPickUpData.iInfo.strScript);
                    if (item != null)
                    {
                        if (item.FreePackBoxCount > 0)
                        {
                            ItemPickup(pickRole);
                            return PickUpCode.PickSuccess;
                        }
                        // With a full bag the tip shows at most once per five seconds. While that
                        // timer runs, control falls through to the final return, so the pickup
                        // reports PickDistanceOut and Update lets the pet try.
                        if (BDalayTip && !TimerManager.IsHaveTimer(Name))
                        {
                            BDalayTip = false;
                            TimerManager.AddTimer(Name, 5f, OnItemPickUpTimer);
                            if (!GUIManager.HasView<SystemText>())
                            {
                                GUIManager.ShowView<SystemText>();
                            }
                            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                            return PickUpCode.PickBagFull;
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning(new object[]
										{
											"PackageDataManager GetPackageItemDataByType failed,script:",
											this.mPickUpData.iInfo.strScript
										});
                        return PickUpCode.PickDistanceOut;
                    }
                }
            }
            else
            {
                LogSystem.LogWarning(new object[]
								{
									"TryPickUp get FreePackBoxCount error!!!"
								});
            }
        }
        return PickUpCode.PickDistanceOut;
    }

    //系统飘字
    private void OnCallSystemText(IView view, params object[] args)
    {
        // Pushes a pooled prompt with the "ui_form_guild_17" text into the system text view.
        SystemText text = view as SystemText;
        if (text != null)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.top = false;
            prompt.content = TextManager.GetString("ui_form_guild_17");
            prompt.style = PromptType.Style.NONE;
            text.AddText(prompt);
        }
    }

    private void OnItemPickUpTimer()
    {
        // Timer callback that allows the bag-full tip to show again.
        BDalayTip = true;

    }

    /// <summary>
    /// 矿
    /// </summary>
    void OreItemPickup(CGameObject pickRole)
    {
        if (mPickUpData != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PICK_UP_DROP_ITEM, new object[]
						{
							mPickUpData.strConfig_ColorLevel,
							mPickUpData.amount
						});
        }
        DestroyObj(this);
    }

    /// <summary>
    /// 金币
    /// </summary>
    void MoneyItemPickup(CGameObject pickRole)
    {
        if (SystemSetting.ImageQuality == GameQuality.HIGH)
        {
            Instance.Get<EffectControl>().PlayEffect(mstrItemPickupEffect, mTrans.position, pickRole, null);   
        }


        if (mPickUpData != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PICK_UP_DROP_ITEM, new object[]
						{
							mPickUpData.strConfig_ColorLevel,
							mPickUpData.amount
						});
        }
        DestroyObj(this);
    }

    void ItemPickup(CGameObject pickRole)
    {
        // Sends one request and marks the pickup as waiting; bPicking stops a request every frame
        // until OnPickUpResult clears it or destroys the pickup.
        if (mPickUpData != null)
        {
            if (!string.IsNullOrEmpty(mPickUpData.strConfig_ColorLevel) && bPicking)
                return;

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PICK_UP_DROP_ITEM, new object[]
						{
							mPickUpData.strConfig_ColorLevel,
							mPickUpData.amount
						});
            bPicking = true;
            pickingUpList.Add(this);
        }
    }

    public void Reset()
    {
        // Reset is also called before the first Start, when inited is still false, so then only
        // the delay changes.
        mfDelayPickup = 1.5f;
        if (inited)
        {
            Start();
        }
    }
}
