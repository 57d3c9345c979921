/*
 * Fills a UI item slot from item data. SingleItemShow scans the slot's direct children for the
 * first UITexture, UISprite and UILabel, then loads the icon asynchronously into the texture,
 * picks a quality frame sprite and writes level or stack text into the label, adding fragment and
 * rune badges as extra children. Before filling, it hides halo effects under an EffectParent child
 * and removes old badges, so a reused slot keeps no stale state. The static iconRequests map
 * records each texture's newest requested path, so late loads are discarded. The other public
 * methods handle gift items, empty equipment slots and slots with an upgrade arrow.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具框显示
/// </summary>
public class ItemObjectShow
{
    /// <summary>
    /// Created by GetItemObjectEffectParent and looked up by CleanItemObjectEffect and the halo
    /// methods under this same name, so they must stay in step.
    /// </summary>
    public const string EffectParentName = "EffectParent";	//道具框特效父节点
		
	private const string SuiPianName		= "SuiPianSprite";
    private const string RuneModifyProp = "RuneModifyProp";
    private const string RuneModifyLabel = "Label";

    /// <summary>
    /// Item type codes compared with iItemType. Any of the three makes the label branch add a
    /// fragment badge, and the soul code also selects the quality20 frame.
    /// </summary>
    private const int SuiPian_equ			    = 501;
	private const int SuiPian_soul			    = 502;
	private const int SuiPian_pet				= 901;

    //碎片
    private static UISprite suiPianSprite = null;
    //符文属性
    private static UISprite runeModifyPropSprite = null;
    //每个图标最近一次请求的路径
    private static Dictionary<UITexture, string> iconRequests = new Dictionary<UITexture, string>();

    /// <summary>
    /// 灰色的格子
    /// </summary>
    /// <param name="info"></param>
    /// <param name="itemBox"></param>
    public static void SingleItemShowByGrey(Item info, Transform itemBox, bool isGrey, int flag = 0, PropPack modifyPack = null)
    {
        // Runs the full fill first, then tints the first UITexture found on the box or its
        // descendants. When no texture exists, the tint step is skipped.
        SingleItemShow(info, itemBox, flag, modifyPack);
        UITexture iconTex = itemBox.GetComponentInChildren<UITexture>();
        if (iconTex != null)
        {
            if (!isGrey)
                iconTex.color = ColorDefine.Grey;
            else
                iconTex.color = ColorDefine.White;
        }
    }

    /// <summary>
    ///  显示道具框
    /// </summary>
    /// <param name="info">道具的信息</param>
    /// <param name="itemBox">道具层物体</param>
    public static void SingleItemShow(Item info, Transform itemBox, int flag = 0, PropPack modifyPack = null,bool bChangeSuiPianPos = false , float x = 0 , float y = 0 )
    {
        // A null box is only logged. A null item is replaced by a new default Item, so every later
        // step can read its fields without null checks.
        if (itemBox == null)
        {
            LogSystem.Log("item Transform is null");
            return;
        }

        if (info == null)
            info = new Item();

        UITexture iconTex = null;
        UISprite spriteQuality = null;
        UILabel label = null;

        // Cleanup runs before anything is filled. The rune badge child is destroyed immediately,
        // so the rune lookup further down normally misses and the badge is rebuilt on each call.
        CleanItemObjectEffect(itemBox);
        CleanItemSuiPian(itemBox);
        CleanItemRuneModify(itemBox);

        // Looked up once and shared by the quality and label branches. When it is null, the label
        // takes the pack-item branch near the end.
        ItemInfo iteminfo = UtilsProp.GetItemInfo(info.itemId, 0);

        // Only direct children are scanned, and each kind keeps its first match in child order, so
        // child order decides which sprite is treated as the quality frame. The loop stops as soon
        // as all three are found.
        for (int i = 0; i < itemBox.childCount; i++)
        {
            Transform child = itemBox.GetChild(i);

            if (iconTex == null)
            {
                iconTex = child.GetComponent<UITexture>();
            }

            if (spriteQuality == null)
            {
                spriteQuality = child.GetComponent<UISprite>();
            }

            if (label == null)
            {
                label = child.GetComponent<UILabel>();
            }

            if (iconTex != null && spriteQuality != null && label != null)
            {
                break;
            }
        }

        if (iconTex != null)
        {
            iconTex.gameObject.SetActive(true);
            // An empty path drops any pending request for this texture, so a load still in flight
            // for it is discarded when it returns, and the icon is blanked at once.
            if (string.IsNullOrEmpty(info.iconPath))
            {
                iconRequests.Remove(iconTex);
                iconTex.material = null;
                iconTex.mainTexture = null;
            }
            else
            {                
				string requestPath = info.iconPath;
				// Recording the path before the load starts lets the callback tell whether it is
				// still the newest request for this texture. For example, if paths A and then B
				// are requested on one slot, A's callback finds B stored and unloads its own
				// asset.
				iconRequests[iconTex] = requestPath;
				ResourceManager.LoadAssetAsync(info.iconPath, (args) =>
				{
					// Unity's overloaded equality reports a destroyed texture as null, so the slot
					// is gone. The map entry is removed and the loaded object goes to
					// CacheObjects.PopCache.
					if (iconTex == null)
					{
						iconRequests.Remove(iconTex);
						CacheObjects.PopCache(args[0] as UnityEngine.Object);
						return;
					}

					// A late result is dropped when the slot was refilled or cleared meanwhile,
					// since the slot's latest requested path no longer matches this request.
					string latestPath;
					if (!iconRequests.TryGetValue(iconTex, out latestPath) || latestPath != requestPath)
					{
						CacheObjects.PopCache(args[0] as UnityEngine.Object);
						ResourceManager.UnloadAsset(args);
						return;
					}
					// The entry is removed once consumed, so after a matching load the map no
					// longer holds this texture.
					iconRequests.Remove(iconTex);

					// args[1] holds the requested path and must match the item's iconPath.
					if (args[0] != null && info.iconPath.Equals(args[1]))
					{
						// A Material replaces the texture's material and a Texture replaces its
						// mainTexture. Any other type leaves both untouched.
						if (args[0] is Material)
						{
							iconTex.material = args[0] as Material;
						}
						else if (args[0] is Texture)
						{
							iconTex.mainTexture = args[0] as Texture;
						}
					}
					else
					{
						// On a null result or a path mismatch, the object goes back to the cache
						// and the icon is blanked, so the previous item's picture is not left
						// showing.
						CacheObjects.PopCache(args[0] as UnityEngine.Object);
						iconTex.mainTexture = null;
						iconTex.material = null;
					}

					// Reached on both the assign path and the blank path, after any assignment has
					// been made.
					ResourceManager.UnloadAsset(args);
				});
			}            

            // Halo effects are added whenever a texture was found, without waiting for the icon
            // load to finish.
            EffectAdd(info.itemId, iconTex, itemBox);
        }

        //设置品质
        if (spriteQuality != null)
        {
            spriteQuality.gameObject.SetActive(true);
            // Frame name: an empty id gives a single space, ids starting with Soul or of the
            // soul-fragment type use quality20, and other ids use "quality" joined with the
            // quality number. A red equip of quality 6 then has its frame overwritten with the
            // quality 5 name.
            if (string.IsNullOrEmpty(info.itemId))
            {
                spriteQuality.spriteName = " ";
            }
            else
            {
                if ((info.itemId.StartsWith("Soul")) || (iteminfo != null && iteminfo.iItemType == SuiPian_soul))
                {
                    spriteQuality.spriteName = UtilTools.StringBuilder("quality", "20");
                }
                else
                {
                    spriteQuality.spriteName = UtilTools.StringBuilder("quality", info.quality);
                }

                if (info.quality == 6 && ItemManager.IsRedEquip(info))
                {
                    spriteQuality.spriteName = UtilTools.StringBuilder("quality", info.quality - 1);
                }
            }
            // NGUI resizes the sprite to its native size, so each frame sprite keeps its own
            // dimensions.
            spriteQuality.MakePixelPerfect();
        }

        #region 设置显示个数或等阶-需要不显示时请传入空字符串

        if (label != null)
        {
            //符文的属性最大值
            if (modifyPack != null)
            {
                Transform runePropTrans = itemBox.FindChild(RuneModifyProp);
                if (runePropTrans == null)
                {
                    GameObject prop = new GameObject(RuneModifyProp);
                    if (itemBox != null && itemBox.gameObject != null)
                    {
                        prop.layer = itemBox.gameObject.layer;
                    }

                    // The static field is overwritten here, so it refers to the most recently
                    // created rune badge, whichever slot that was.
                    runeModifyPropSprite = prop.AddComponent<UISprite>();
                    runeModifyPropSprite.transform.parent = itemBox;
                    // The atlas is taken from the quality sprite found by the scan, so the
                    // runeModify sprite is expected in the same atlas as the quality frames.
                    runeModifyPropSprite.atlas = spriteQuality.atlas;
                    runeModifyPropSprite.spriteName = "runeModify";
                    Vector3 l = Vector3.zero;
                    l.x = 0.35f;
                    l.y = 0.35f;
                    l.z = 1;
                    runeModifyPropSprite.transform.localScale = l;
                    l.x = 30;
                    l.y = -30;
                    l.z = 0;
                    runeModifyPropSprite.transform.localPosition = l;
                    // Depth is computed after the badge is parented, and the letter label gets
                    // that value plus one, so the letter is ordered above its badge.
                    runeModifyPropSprite.depth = UtilTools.CalculateMaxDepth(itemBox.gameObject);

                    // Cloning the slot's own label keeps its font and style. The copy is then set
                    // to font size 50 under a badge scaled to 0.35.
                    UILabel proplabel = CacheObjects.Instantiate(label) as UILabel;
                    proplabel.transform.parent = runeModifyPropSprite.transform;
                    proplabel.gameObject.name = RuneModifyLabel;
                    List<string> keys = modifyPack.Keys;
                    string chars = string.Empty;
                    // One key, or any gold rune, shows the first key's UI string. Two or more keys
                    // show the AttackAdd string. Zero keys on a non-gold rune leave chars empty,
                    // and the label text is then empty.
                    if (keys.Count == 1 || WingTool.IsGoldRune(info.quality))
                    {
                        chars = TextManager.GetUIString(keys[0]);
                    }
                    else if (keys.Count >= 2)
                    {
                        chars = TextManager.GetUIString("AttackAdd");
                    }
                    proplabel.fontSize = 50;
                    proplabel.mIntConvert = false;
                    if (chars.Length > 0)
                        proplabel.text = chars[0].ToString();
                    else
                        proplabel.text = string.Empty;
                    Vector3 ls = Vector3.zero;
                    ls.x = 1;
                    ls.y = 1;
                    ls.z = 1;
                    proplabel.transform.localScale = ls;
                    ls.x = 20;
                    ls.y = 0;
                    l.z = 0;
                    proplabel.transform.localPosition = ls;
                    proplabel.depth = UtilTools.CalculateMaxDepth(itemBox.gameObject) + 1;
                }
                if (runeModifyPropSprite != null)
                {
                    runeModifyPropSprite.gameObject.SetActive(true);
                }
                else
                {
                    runeModifyPropSprite.gameObject.SetActive(false);
                }

            }
            // With item info found, equipment shows its level requirement in outlined text. Other
            // items show their stack count and add a fragment badge for the three fragment types.
            if (iteminfo != null)
            {
                label.gameObject.SetActive(true);
                if (iteminfo.IsEquip())
                {
                    // Outline, black colour and a distance of one are set on every call, so a
                    // label reused from another style is overwritten.
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectColor = Color.black;
                    label.mIntConvert = false;
                    label.effectDistance = Vector2.one;
                    EquipItemInfo eInfo = iteminfo as EquipItemInfo;
                    if (eInfo != null)
                    {
                        // The text is built from "Lv." and iLimitLevel, for example level 40 gives
                        // Lv.40, and is passed to LabelTool.CustomString with 0, 210 and 255.
                        label.text = LabelTool.CustomString(UtilTools.StringBuilder(
                            "Lv.", eInfo.iLimitLevel), 0, 210, 255);
                    }
                    else
                    {
                        label.text = string.Empty;
                    }

                }
                else
                {
                    if (iteminfo.iItemType == SuiPian_equ || iteminfo.iItemType == SuiPian_soul || iteminfo.iItemType == SuiPian_pet)
                    {
                        if (spriteQuality)
                        {
                            // The badge sits at (23, 23) with scale 0.3, unless bChangeSuiPianPos
                            // is true, in which case the caller's x and y are used instead.
                            Transform suiPianTrans = itemBox.FindChild(SuiPianName);
                            if (suiPianTrans == null)
                            {
                                GameObject suiPian = new GameObject(SuiPianName);
                                if (itemBox != null && itemBox.gameObject != null)
                                {
                                    suiPian.layer = itemBox.gameObject.layer;
                                }

                                // The static field is overwritten here, so it refers to the most
                                // recently created fragment badge across all slots.
                                suiPianSprite = suiPian.AddComponent<UISprite>();
                                suiPianSprite.transform.parent = itemBox;
                                suiPianSprite.atlas = spriteQuality.atlas;
                                suiPianSprite.spriteName = "suipian";
                                Vector3 l = Vector3.zero;
                                l.x = 0.3f;
                                l.y = 0.3f;
                                l.z = 1;
                                suiPianSprite.transform.localScale = l;
                                if (!bChangeSuiPianPos)
                                {
                                    l.x = 23;
                                    l.y = 23;
                                    l.z = 0;
                                }
                                else
                                {
                                    l.x = x;
                                    l.y = y;
                                    l.z = 0;
                                }
                                suiPianSprite.transform.localPosition = l;
                                suiPianSprite.depth = UtilTools.CalculateMaxDepth(itemBox.gameObject);
                            }
                            else
                            {
                                suiPianSprite.transform.parent = itemBox;
                                Vector3 l = Vector3.zero;
                                l.x = 0.3f;
                                l.y = 0.3f;
                                l.z = 1;
                                suiPianSprite.transform.localScale = l;
                                if (!bChangeSuiPianPos)
                                {
                                    l.x = 23;
                                    l.y = 23;
                                    l.z = 0;
                                }
                                else
                                {
                                    l.x = x;
                                    l.y = y;
                                    l.z = 0;
                                }
                                suiPianSprite.transform.localPosition = l;
                                suiPianSprite.depth = UtilTools.CalculateMaxDepth(itemBox.gameObject);
                            }
                            if (suiPianSprite != null)
                            {
                                suiPianSprite.gameObject.SetActive(true);
                            }
                            else
                            {
                                suiPianSprite.gameObject.SetActive(false);
                            }
                            
                        }
                    }
                    label.effectColor = Color.black;
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = Vector2.one;
                    // Counts of 1 or less show a single space. Higher counts show the number only
                    // when flag is 0: stack 5 with flag 0 shows 5, and with flag 1 shows empty
                    // text.
                    if (info.stackNumber <= 1)
                    {
                        label.text = " ";
                    }
                    else
                    {
                        if (flag == 0)
                        {
                            label.text = info.stackNumber.ToString();
                        }
                        else
                        {
                            label.text = string.Empty;
                        }
                    }
                    // A single space counts as non-empty here, so counts of 1 or less also set
                    // mIntConvert to true.
                    if (!string.IsNullOrEmpty(label.text))
                    {
                        label.mIntConvert = true;
                    }
                    else
                    {
                        label.mIntConvert = false;
                    }
                }
            }
            else
            {
                // Without item info, a pack item of type Fuwen gets empty text and keeps the
                // label's current active state. Anything else activates the label and shows its
                // stack count with no effect style.
                PackItemInfo packItemInfo = info as PackItemInfo;
                if (packItemInfo != null && packItemInfo.itemType.Equals("Fuwen"))
                {
                    label.mIntConvert = false;
                    label.text = string.Empty;
                }
                else

                {
                    label.mIntConvert = true;
                    label.gameObject.SetActive(true);
                    label.effectStyle = UILabel.Effect.None;
                    if (info.stackNumber <= 1)
                    {
                        label.text = " ";
                    }
                    else
                    {
                        label.text = info.stackNumber.ToString();
                    }
                }
            }

        }
        #endregion
    }

    /// <summary>
    /// 单独设置一个礼包格子
    /// </summary>
    /// <param name="info"></param>
    /// <param name="itemBox"></param>
    public static void SingleGiftItemShow(PackageGiftItem info, Transform itemBox)
    {
        // Uses the same first-match child scan as SingleItemShow, but does no cleanup and writes
        // no label text. The icon is set through UtilTools.SetMainTexture from IconItemPath plus
        // the gift's icon path, and the frame name uses iGrade.
        if (itemBox == null)
        {
            LogSystem.Log("item Transform is null");
            return;
        }

        UITexture iconTex = null;
        UISprite spriteQuality = null;
        UILabel label = null;

        for (int i = 0; i < itemBox.childCount; i++)
        {
            Transform child = itemBox.GetChild(i);

            if (iconTex == null)
            {
                iconTex = child.GetComponent<UITexture>();
            }

            if (spriteQuality == null)
            {
                spriteQuality = child.GetComponent<UISprite>();
            }

            if (label == null)
            {
                label = child.GetComponent<UILabel>();
            }

            if (iconTex != null && spriteQuality != null && label != null)
            {
                break;
            }
        }

        if (iconTex != null)
        {
            iconTex.gameObject.SetActive(true);
            UtilTools.SetMainTexture(iconTex, UtilTools.StringBuilder(ResourceDefine.IconItemPath, info.strIconPath));
        }


        //设置品质
        if (spriteQuality != null)
        {
            spriteQuality.gameObject.SetActive(true);
            spriteQuality.spriteName = UtilTools.StringBuilder("quality", info.iGrade);
            spriteQuality.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 单独设置一个装备格子
    /// </summary>
    /// <param name="picTrans">所需设置的格子</param>
    /// <param name="index">格子的index</param>
    /// <param name="job">职业，职业ID</param>
    /// <returns></returns>
    public static void SetEquipDefaultSprite(Transform picTrans, int index, int job)
    {
        if (picTrans == null)
        {
            LogSystem.Log("picTrans is null");
            return;
        }

        UISprite sprite = picTrans.GetComponent<UISprite>();
        if (sprite == null)
        {
            LogSystem.Log("UISprite Component is null");
            return;
        }

        // Maps the slot index to a placeholder sprite name, and the weapon name depends on the
        // job. The back slot and any unlisted index keep an empty name, which hides the sprite
        // below instead of showing it.
        string spriteName = string.Empty;
        switch (index)
        {
            case (int)EEquip.Back:				//背部
                spriteName = string.Empty;
				break;
			case (int)EEquip.Weapon:			//武器
                spriteName = RoleRefinProInfo.GetJobWeaponName(job);
				break;
			case (int)EEquip.Amulet:			//项链
                spriteName = "xianglian";
				break;
			case (int)EEquip.Ring:				//戒指
                spriteName = "jiezhi";
				break;
			case (int)EEquip.VoucherBullet:		//护腕
                spriteName = "huwan";
				break;
			case (int)EEquip.Cloak:				//披风
                spriteName = "pifeng";
				break;
			case (int)EEquip.Helmet:			//头盔
                spriteName = "toukui";
				break;
			case (int)EEquip.Cloth:				//上衣
                spriteName = "shangyi";
				break;
			case (int)EEquip.BeltSashSkirt:		//腰带
                spriteName = "yaodai";
				break;
            case (int)EEquip.Body:				//裤子
                spriteName = "kuzi";
				break;
			case (int)EEquip.Shoe:				//靴子
                spriteName = "xiezi";
				break;
			case (int)EEquip.Talisman:			//法宝
                spriteName = "fabao";
				break;
			default:							//其他部位
				break;
        }
        if (string.IsNullOrEmpty(spriteName))
        {
            sprite.gameObject.SetActive(false);
        }
        else
        {
            sprite.gameObject.SetActive(true);
            sprite.spriteName = spriteName;
            sprite.MakePixelPerfect();
        }
    }

    #region ++++道具框特效相关方法定义++++

    /// <summary>
    /// 道具框内特效添加
    /// </summary>
    /// <param name="itemId">道具模板编码</param>
    /// <param name="widget">道具框图片组件</param>
    /// <param name="slot">道具框对象</param>
    static void EffectAdd(string itemId, UIWidget widget, Transform slot)
    {
        // Soul ids take their halo from SoulItemInfo, ids starting with Item5014 get Soul_Halo_2,
        // and exactly Item5010008 gets Soul_Halo_1. Item5010008 does not start with Item5014, so
        // it reaches the last test. Other ids get no halo.
        if (widget == null || slot == null || string.IsNullOrEmpty(itemId))
            return;

        if (itemId.StartsWith("Soul"))			//战魂光圈
        {
            AddSoulHalo(itemId, widget, slot);
        }
        else if (itemId.StartsWith("Item5014"))			//初级战翼之精
        {
            string haloName = "Soul_Halo_2";
            string path = UtilTools.StringBuilder(ResourceDefine.UIEffectPath, haloName);
            AddTargetHalo(path, widget, slot, haloName);
        }
        else if (itemId.Equals("Item5010008"))		  //高级战翼之精
        {
            string haloName = "Soul_Halo_1";
            string path = UtilTools.StringBuilder(ResourceDefine.UIEffectPath, haloName);
            AddTargetHalo(path, widget, slot, haloName);
        }
    }

    /// <summary>
    /// 获取道具框的特效父节点
    /// </summary>
    /// <param name="slot">道具框节点</param>
    /// <returns></returns>
    static Transform GetItemObjectEffectParent(Transform slot)
    {
		// Creates the EffectParent child on first use. On every call it resets the child's scale
		// and position and activates it, which undoes the hiding done by CleanItemObjectEffect.
		if (slot == null) 
			return null;

		Transform tranf = slot.FindChild(EffectParentName);
		if (tranf == null)
		{
			GameObject go = new GameObject(EffectParentName);
			tranf = go.transform;
			tranf.parent = slot;
			tranf.localScale = Vector3.one;
			tranf.localPosition = Vector3.zero;
		}
		else
		{
            tranf.localScale = Vector3.one;
            tranf.localPosition = Vector3.zero;
		}
		
        tranf.gameObject.SetActive(true);
		return tranf;
    }

    /// <summary>
    /// 清理道具框特效
    /// </summary>
    /// <param name="slot">道具框</param>
    public static void CleanItemObjectEffect(Transform slot)
    {
		if (slot == null) 
			return;

		Transform tranf = slot.FindChild(EffectParentName);
        if (tranf != null)
        {
            // Effects are only hidden here, not destroyed, so AddTargetHalo can find a halo by
            // name and show it again on the next fill.
            tranf.gameObject.SetActive(false);

            int childCount = tranf.childCount;
            for (int i = 0; i < childCount; i++)
            {
                tranf.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 清理道具框碎片
    /// </summary>
    /// <param name="slot">道具框</param>
    public static void CleanItemSuiPian(Transform slot)
    {
        if (slot == null)
            return;

        // FindChild returns a single child, so each call removes at most one fragment badge of
        // this name.
        Transform tranf = slot.FindChild(SuiPianName);
        if (tranf != null)
        {
            DelegateProxy.DestroyObjectImmediate(tranf.gameObject);
        }
    }
    
    /// <summary>
    /// 清除道具框符文属性
    /// </summary>
    /// <param name="slot"></param>
    public static void CleanItemRuneModify(Transform slot)
    {
        if (slot == null)
            return;

        Transform tranf = slot.FindChild(RuneModifyProp);
        if (tranf != null)
        {
            // The destruction is immediate, so a FindChild for this name later in the same call no
            // longer finds the badge.
            Object.DestroyImmediate(tranf.gameObject);
        }
    }

    /// <summary>
    /// 为道具框添加光圈图片
    /// </summary>
    /// <param name="effectPath">特效资源路径</param>
    /// <param name="icon">道具框的图片组件</param>
    /// <param name="slot">道具框对象</param>
    /// <param name="haloName">光圈名称</param>
    static void AddTargetHalo(string effectPath, UIWidget icon, Transform slot, string haloName)
    {
        if (icon == null || slot == null)
            return;

        //如果已经存在特效,直接显示特效
        Transform effectParent = GetItemObjectEffectParent(slot);
        // An existing halo of this name is shown again without loading anything.
        Transform targetHalo = effectParent.transform.Find(haloName);
        if (targetHalo != null)
        {
            targetHalo.gameObject.SetActive(true);
            return;
        }

        // The callback repeats the lookup, so if a halo of that name exists by then, it is shown
        // and the loaded asset is unloaded instead of a second copy being made.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(effectPath), (var) =>
        {
            if (var[0] != null)
            {
                if (effectParent == null)
                {
                    ResourceManager.UnloadAsset(var);
                    return;
                }

                targetHalo = effectParent.transform.Find(haloName);
                if (targetHalo != null)
                {
                    targetHalo.gameObject.SetActive(true);
                    ResourceManager.UnloadAsset(var);
                    return;
                }

                GameObject haloPrefab = var[0] as GameObject;
                targetHalo = (GameObject.Instantiate(haloPrefab) as GameObject).transform;

                if (effectParent != null)
                {
                    targetHalo.parent = effectParent;
                    targetHalo.localScale = Vector3.one;
                    targetHalo.localPosition = Vector3.zero;
                    targetHalo.name = haloName;
                    targetHalo.gameObject.SetActive(true);

                    UISprite sprite = targetHalo.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        // One below the icon's depth orders the halo just beneath the item
                        // picture.
                        sprite.depth = icon.depth - 1;
                    }
                }
            }
            ResourceManager.UnloadAsset(var);
        });
    }

    /// <summary>
    /// 为道具框添加战魂光圈
    /// </summary>
    /// <param name="soulId">战魂ID</param>
    /// <param name="icon">道具框的图片组件</param>
    /// <param name="slot">道具框对象</param>
    static void AddSoulHalo(string soulId, UIWidget icon, Transform slot)
    {
        if (icon == null || slot == null)
            return;

        // The effect parent is created and activated even when no SoulItemInfo exists for the id,
        // in which case nothing is loaded under it.
        Transform effectParent = GetItemObjectEffectParent(slot);
        //加载资源
        SoulItemInfo soulInfo = ItemManager.GetSoulItemInfo(soulId);
        if (soulInfo != null)
        {
            // The effect path from SoulItemInfo is a format string filled with the current
            // language version and then prefixed with PrefabPath.
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.PrefabPath, string.Format(soulInfo.strEffectPath, Language.LanguageVersion.ToString())), (var) =>
            {
                if (var[0] != null)
                {
                    if (effectParent == null)
                    {
                        ResourceManager.UnloadAsset(var);
                        return;
                    }

                    // Unlike AddTargetHalo, an existing SoulHalo is destroyed and rebuilt each
                    // time, so the halo always matches the soul id of this call.
                    Transform soulHalo = effectParent.transform.Find("SoulHalo");
                    if (soulHalo != null)
                    {
                        soulHalo.gameObject.SetActive(false);
                        GameObject.DestroyImmediate(soulHalo.gameObject);
                    }

                    GameObject haloPrefab = var[0] as GameObject;
                    soulHalo = (GameObject.Instantiate(haloPrefab) as GameObject).transform;

                    if (effectParent != null)
                    {
                        soulHalo.parent = effectParent;
                        soulHalo.localScale = Vector3.one;
                        soulHalo.localPosition = Vector3.zero;
                        soulHalo.name = "SoulHalo";
                        soulHalo.gameObject.SetActive(true);

                        UISprite sprite = soulHalo.GetComponent<UISprite>();
                        if (sprite != null)
                        {
                            sprite.depth = icon.depth - 1;
                        }
                    }
                }
                ResourceManager.UnloadAsset(var);
            });
        }
    }

    #endregion

    /// <summary>
    /// 显示道具框
    /// </summary>
    /// <param name="item">道具的信息</param>
    /// <param name="itemBox">道具层物体</param>
    public static void SingleItemShowArrow(Item item, Transform itemBox)
    {
        if (item != null)
        {
            SingleItemShow(item, itemBox);
            // Both Compare children are hidden first, and the arrow is shown only for equipment
            // that fits the role's job.
            UISprite arrow = IView.GetChild<UISprite>("Compare/Arrow", itemBox.gameObject);
            UISprite cover = IView.GetChild<UISprite>("Compare/Cover", itemBox.gameObject);
            if (arrow != null && cover != null)
            {
                arrow.gameObject.SetActive(false);
                cover.gameObject.SetActive(false);
                if (item.itemId.StartsWith("Equip") && arrow != null && cover != null)
                {
                    EquipItemInfo eInfo = ItemManager.GetEquipItemInfo(item.itemId);
                    if (eInfo != null)
                    {
                        if (ObjectManager.mRole != null)
                        {
                            ModelInfo mInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
                            int job = mInfo.iJob;
                            if (UtilsProp.CheckSuitEquip(job, eInfo.iClasslimit))
                            {
                                int equipPos = UtilsProp.GetEquipPosition(eInfo.strEquipType);
                                if (equipPos != 0)
                                {
                                    PackItemInfo pInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(equipPos);
                                    if (pInfo != null && eInfo != null)
                                    {
                                        EquipItemInfo eWinfo = ItemManager.GetEquipItemInfo(pInfo.itemId);
                                        if (eWinfo != null)
                                        {
                                            // The item counts as better when it has a higher level
                                            // and at least equal quality, or the same level and
                                            // higher quality. For example, level 40 at quality 3
                                            // against an equipped level 30 at quality 4 shows no
                                            // arrow.
                                            if ((eInfo.iLimitLevel > eWinfo.iLimitLevel && item.quality > pInfo.quality)
                                                || (eInfo.iLimitLevel > eWinfo.iLimitLevel && item.quality == pInfo.quality)
                                                || (eInfo.iLimitLevel == eWinfo.iLimitLevel && item.quality > pInfo.quality))
                                            {
                                                arrow.gameObject.SetActive(true);
                                                arrow.spriteName = "lvjiantou";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An empty equipment position always shows the arrow.
                                        arrow.gameObject.SetActive(true);
                                        arrow.spriteName = "lvjiantou";
                                    }
                                    //红色向下箭头显示
                                    cover.gameObject.SetActive(ObjectManager.mRole.mLevel < eInfo.iLimitLevel);
                                }
                                else
                                {
                                    LogSystem.Log("CharacterPanel:: can not get equipIndex");
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
