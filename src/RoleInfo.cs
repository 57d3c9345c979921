/*
 * Holds plain data records for a role's stats, model parts, equipment, rune bags and inscriptions,
 * plus the hover tips and the star-level dialog that show some of that data. InscriptionBagInfo
 * fills its fields by querying named properties on a game view object. SoulDescriptionTip keeps
 * one tooltip panel per string key in a static dictionary, where a show call builds or rebuilds
 * the panel and Close or Clean ends it. Each panel clones hidden prefab widgets into a child
 * container and stacks them downward with a running height cursor, then sizes a frame to the final
 * height and tweens the container in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Bare record of a role's level, stats and resistances; it has no logic, and every field starts at
/// its type default except the two strings, which start empty.
/// </summary>
public class RoleInfo
{
	public RoleInfo ()
	{
	}
	
	public int job;//职业
	public int level;//等级
	public int  power;// 战斗力
	public int  nation;// 玩家的国籍
	public int vip;//等级
	public long HP;//生命值
	public long maxHP;//最大生命值
	public long EXP;//当前经验值
    public long upLevelEXP;//升级经验
	public int STR;//力量
	public int INT;//智力
	public int AGL;//敏捷
	public int STA;//体力
	public int minATK;//最小普通攻击力
	public int  maxATK;//最大普通攻击力
	public int DEF;//防御
	public int HIT;// 命中
	public int DODGE;// 闪避
	public int CRIT;// 暴击
	public int CRITR;// 暴击率
	public int RA;//法术伤害
	public int RECOVER;// 多少百分比生命值
	public int ADD;//增加多少值
	public int REDUCE;//减少多少
	public int RDIZZINESS;// 抵抗眩晕概率
	public int RSILENT;// 抵抗沉默概率
	public int RRETARD;// 抵抗减速概率
    public int RRESTRICTION;//抵抗禁锢概率
    public int TDIZZINESS;//多少回合
	public int TSILENT;//多少回合
	public int TRETARD;//多少回合
    public int TRESTRICTION;//多少回合
	public int CLOUD;
	public int ORDER;
	public string name = string.Empty;// 角色的名字
	public string mstrPlayerSign =  string.Empty;//  签名
	
	public int ExtraCritDamage;  ///暴击增伤
	public int DecCritDamage;  ///暴击减伤
	public int AddDamageRate;  ///增伤
	public int DecDamageRate;  ///减伤
	public int VertigoHit;    ///眩晕 
	public int SilentHit;    ///沉默     
	public int DecSpeedHit;   ///减速
	public int RestrictHit;  ///禁锢
	public int BanRestroeHPHit;  ///封印
	public int ResistBanRestroeHP;  ///抵抗封印
	public int DecBanRestroeHP;   ///封印减免
}

/// <summary>
/// Record of the model pieces worn by a role; the four string fields start empty rather than null.
/// </summary>
public class RoleModel
{
	public RoleModel ()
	{
	}
	public int gender;
	public string modelId = string.Empty; 
	public string weapenModel = string.Empty;
	public string clothModel = string.Empty;
	public string Wing = string.Empty;
}

/// <summary>
/// Record of one equipped item; the red-related fields start at -1, while the other numeric fields
/// start at zero.
/// </summary>
public class EquipmentInfo
{
	public EquipmentInfo()
	{

	}
	public string strEquipType;////装备类型
	public int equipPos;//装备位置
	public int battleAbility;
	public int addPackage = 0;
	public int strLevel = 0;
   	public string modifyPackage = string.Empty;
	public int redPackage = -1;
	public int redStageLevel = -1;
	public int redStarLevel = -1;
    public string jewelry = string.Empty;
	/// <summary>
	/// The constructor argument only sets the list's starting capacity, so the list begins with no
	/// elements and must be filled with Add before any index is read.
	/// </summary>
	public List<int> refineData = new List<int>( RoleRefinProInfo.lineSums );
    public string soul = string.Empty;
}
/// <summary>
/// Record of a rune bag entry; all four fields start at zero.
/// </summary>
public class RuneBagInfo
{
	public RuneBagInfo()
	{
		
	}
	public int addPackage = 0;
	public int modifyPackage = 0;
	public int rumingBasePackageId = 0;
	public int rumingQuality = 0;
}

/// <summary>
/// Record of one inscription item, filled from a game view object by GetInfo.
/// </summary>
public class InscriptionBagInfo
{
	public InscriptionBagInfo(){}
	
	public int index;
	public string uniqueID;
	public string configID;//ID
	public int equipType;//装备类型
	public int strengthLevel;//强化等级
	public int curStrExp;//当前强化经验
	public int curInsState;//铭文状态
	public int suitType;//套装类型
	public int mainPropPack;//主属性包
	public int BelongPlayerSuitType;//这个装备是否属于自己(套装类型)
	/// <summary>
	/// Not filled by GetInfo; it keeps whatever value callers set.
	/// </summary>
	public bool toggle;

	/// <summary>
	/// Copies the caller's slot index and nine named properties into the fields. When obj is null
	/// nothing changes, including index, so earlier values stay.
	/// </summary>
	public void GetInfo(ZenvaLor.Interface.IGameViewObj obj,int obj_index)
	{
		if (obj != null && this != null)
		{
			index = obj_index;
			obj.QueryPropString("Config",ref configID);
			obj.QueryPropString("UniqueID",ref uniqueID);
			obj.QueryPropInt("EquipType",ref equipType);
			obj.QueryPropInt("StrengthLevel",ref strengthLevel);
			obj.QueryPropInt("CurStrExp",ref curStrExp);
			obj.QueryPropInt("CurInsState",ref curInsState);
			obj.QueryPropInt("SuitType",ref suitType);
			obj.QueryPropInt("MainPropPack",ref mainPropPack);
			obj.QueryPropInt("BelongPlayerSuitType", ref BelongPlayerSuitType);
		}
	}
	/// <summary>
	/// Refreshes only the state field, for callers that need the lock state without rereading every
	/// property.
	/// </summary>
	public void GetLockState(ZenvaLor.Interface.IGameViewObj obj)
	{
		if (obj != null && this != null)
		{
            obj.QueryPropInt("CurInsState", ref curInsState);
		}
	}
	/// <summary>
	/// Static, so an id can be read without building a record; it returns an empty string when obj
	/// is null.
	/// </summary>
	public static string GetUid(ZenvaLor.Interface.IGameViewObj obj)
	{
		string sUID = string.Empty;
		if (obj != null)
			obj.QueryPropString("UniqueID",ref sUID);
		return sUID;
	}
}
/// <summary>
/// Keeps at most one panel per key. The two show methods create or rebuild that key's panel. Close
/// tweens it out, destroys it and drops the key, while Clean drops the key and destroys nothing.
/// </summary>
public static class SoulDescriptionTip
{
    /// <summary>
    /// Created on the first show call; Close and Clean return early while it is still null.
    /// </summary>
    private static Dictionary<string, DescriptionPanel> s_DicSoulDescriptions;

    /// <summary>
    /// Does nothing when root is null. When the panel's constructor could not finish, Init returns
    /// at once, so the key stays registered with no content.
    /// </summary>
    public static void ShowSoulDescription(Transform root, string key)
    {
        if(root == null)
        {
            return;
        }
        if(s_DicSoulDescriptions == null)
        {
            s_DicSoulDescriptions = new Dictionary<string, DescriptionPanel>();
        }
        // A reused key destroys the old content at once, then rebuilds into a fresh
        // container through Init.
        if(s_DicSoulDescriptions.ContainsKey(key))
        {
            // The immediate form is needed: Container checks panelContainer against null right
            // after this within the same call, and a deferred Destroy would leave the old
            // container alive so Init would add to it.
            UnityEngine.Object.DestroyImmediate(s_DicSoulDescriptions[key].Container.gameObject);
        }
        else
        {
            s_DicSoulDescriptions.Add(key, new DescriptionPanel(root));
        }
        // On a reused key this is the same panel object as before, and its Container getter makes
        // a new container because the old one is gone.
        s_DicSoulDescriptions[key].Init();
    }

    /// <summary>
    /// Works like ShowSoulDescription, but a reused key gets a new panel object so the new weapon
    /// and cloth counts take effect.
    /// </summary>
    public static void ShowAppearanceDescription(Transform root, string key, int nWeaponCount, int nClothCount)
    {
        if (root == null)
        {
            return;
        }
        AppearanceDescriptionPanel panel = null;
        if (s_DicSoulDescriptions == null)
        {
            s_DicSoulDescriptions = new Dictionary<string, DescriptionPanel>();
        }
        if (s_DicSoulDescriptions.ContainsKey(key))
        {
            UnityEngine.Object.DestroyImmediate(s_DicSoulDescriptions[key].Container.gameObject);
            s_DicSoulDescriptions[key] = new AppearanceDescriptionPanel(root, nWeaponCount, nClothCount);
        }
        else
        {
            panel = new AppearanceDescriptionPanel(root, nWeaponCount, nClothCount);
            s_DicSoulDescriptions.Add(key, panel);
        }
        // A reused key has its old content destroyed at once and gets a fresh panel built with
        // the counts passed in.
        panel = s_DicSoulDescriptions[key] as AppearanceDescriptionPanel;
        if (panel != null)
        {
            panel.Init();
        }
    }


    /// <summary>
    /// Disposal is animated and finishes later, but the key is removed at once, so a show call with
    /// the same key right away builds a separate panel.
    /// </summary>
    public static void Close(string key)
    {
        if (s_DicSoulDescriptions == null)
        {
            return;
        }
        if (s_DicSoulDescriptions.ContainsKey(key))
        {
            DescriptionPanel descriptionPanel = s_DicSoulDescriptions[key];
            if (descriptionPanel != null)
            {
                // Passing the key makes the finished tween re-show the model registered under that
                // key.
                descriptionPanel.Dispose(key);
            }
            s_DicSoulDescriptions.Remove(key);
        }
    }

    /// <summary>
    /// Only forgets the key. Any built content stays in the scene and is neither tweened out nor
    /// destroyed.
    /// </summary>
    public static void Clean(string key)
    {
        if (s_DicSoulDescriptions == null)
        {
            return;
        }
        if (s_DicSoulDescriptions.ContainsKey(key))
        {
            s_DicSoulDescriptions.Remove(key);
        }
    }

    /// <summary>
    /// One tooltip. It clones hidden prefab widgets found under mainTrans into a Container under
    /// the "Panel" child, placing each widget at the current height and then moving the cursor
    /// down.
    /// </summary>
    class DescriptionPanel
    {
        public const int interval = 55;
        public const string COLOR_YELLOW = "FFC826";
        public const string COLOR_WHITE = "FFFFFF";
        public const string COLOR_RICE = "E8D9BC";
        public const string COLOR_GREEN = "7AA94B";
        public const string COLOR_RED = "FF0000";
        public const string COLOR_GRAY = "707070";
        public const string COLOR_ORANGE = "EB7804";
       


		public Transform mainTrans;
		public Transform tran_panel;
        UISprite sp_outFrame;
        UISprite sp_contentPad;
        UISprite sp_linePrefab;
        UILabel lb_prefab;
        GameObject panelContainer;
        /// <summary>
        /// Vertical cursor in the container's local space; Init starts it at -30 and IncreaseHeight
        /// makes it more negative as rows are added.
        /// </summary>
        public int height;
        public CRoleObject mRole;
        /// <summary>
        /// False when the root or ObjectManager.mRole is null. Init and Dispose both return early
        /// in that case.
        /// </summary>
        public bool readyToInit;

        /// <summary>
        /// Hides each prefab so that only clones appear. A failed child lookup is logged and
        /// construction still ends with readyToInit true.
        /// </summary>
        public DescriptionPanel(Transform t)
        {
            readyToInit = false;
            this.mainTrans = t;
            if (mainTrans == null)
            {
                return;
            }
            mRole = ObjectManager.mRole;
            if (mRole == null)
            {
                return;
            }
            try
            {
                tran_panel = mainTrans.FindChild("Panel");
                sp_contentPad = mainTrans.FindChild("Panel/Components/ContentPad").GetComponent<UISprite>();
                sp_contentPad.gameObject.SetActive(false);

                sp_linePrefab = mainTrans.FindChild("Panel/Components/LineObj").GetComponent<UISprite>();
                sp_linePrefab.gameObject.SetActive(false);

                lb_prefab = mainTrans.FindChild("Panel/Components/LabelObj").GetComponent<UILabel>();
                lb_prefab.gameObject.SetActive(false);

                sp_outFrame = mainTrans.FindChild("Panel/Components/OutFrame").GetComponent<UISprite>();
                sp_outFrame.gameObject.SetActive(false);
            }
            catch (Exception exp)
            {
                LogSystem.LogError(exp.ToString());
            }

            readyToInit = true;
        }

        /// <summary>
        /// Builds the container lazily under tran_panel at local origin and unit scale, and builds
        /// it again after it has been destroyed.
        /// </summary>
        public Transform Container
        {
            get
            {
                if (panelContainer == null)
                {
                    panelContainer = new GameObject("Container");
                    panelContainer.SetActive(true);
                    panelContainer.transform.parent = tran_panel;
                    panelContainer.transform.localPosition = Vector3.zero;
                    panelContainer.transform.localScale = Vector3.one;
                    return panelContainer.transform;
                }
                else
                {
                    return panelContainer.transform;
                }
            }
        }

        /// <summary>
        /// Soul suit tip. Each suit condition gets a title line and a property line, followed by a
        /// divider, two sets of note lines, and a frame sized to the total height.
        /// </summary>
        public void Init()
        {
            if (!readyToInit)
            {
                return;
            }
            height = -30;

            RoleEquipmentInfo remInfo = Instance.Get<RoleEquipmentInfo>();
            int soulLv = remInfo.UnifiedSoulLevel;
            int soulClass = remInfo.UnifiedSoulClass;
            // Class values below 1 are clamped to 1 before the suit query.
            soulClass = soulClass < 1 ? 1 : soulClass;

            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(mRole.mstrModel);
            if (modelInfo == null)
            {
                // Without model info the whole root is hidden and nothing is built.
                mainTrans.gameObject.SetActive(false);
                LogSystem.Log("can not get job sex info");
                return;
            }
            mainTrans.gameObject.SetActive(true);
            int job = modelInfo.iJob;
            int gender = modelInfo.iSex;
            SuitManager.SoulSuitQuery currSuit = SuitManager.GetCurrentSuitLv(job, gender, soulLv, soulClass);
            // Suit level counts only when all equipment is worn; otherwise it is 0 and every
            // condition shows grey.
            int equipLv = remInfo.IsAllEquiped() ? currSuit.curSuitLv : 0;

            string labelColor = COLOR_WHITE;

            CreateColorLabel(0, height, 27, COLOR_YELLOW, TextManager.GetUIString("UI600073"), "suitTitle", UIWidget.Pivot.Top);
            IncreaseHeight(45);

            List<SuitManager.SoulSuitQuery.SuitCondition> conditionList = currSuit.suitConditionList;
            for (int i = 0; i < conditionList.Count; i++)
            {
                var condition = conditionList[i];

                // Condition met means green. For example, with equipLv 3 a condition at suitLv 2
                // is green and one at suitLv 4 is grey.
                labelColor = (equipLv >= condition.suitLv) ? COLOR_GREEN : COLOR_GRAY;

                string conditionString = string.Empty;
                conditionString = string.Format(TextManager.GetUIString("UI600075"), condition.suitLv.ToString(),
                    condition.lvReq.ToString());
                CreateColorLabel(0, height, 20, labelColor, conditionString, "conditionLabel", UIWidget.Pivot.Top);
                IncreaseHeight(30);
                string propString = TextManager.GetPropsString("Soulsuit_" + condition.suitPackage);
                // Joins the comma-separated property texts with four spaces, skipping empty
                // pieces: "a,,b" gives "a    b". An empty first piece leaves leading spaces, so
                // ",a" gives "    a".
                string[] propStringSplit = propString.Split(',');
                string propString2 = string.Empty;
                for (int j = 0; j < propStringSplit.Length; j++)
                {
                    if (string.IsNullOrEmpty(propStringSplit[j]))
                    {
                        continue;
                    }
                    if (j == 0)
                    {
                        propString2 = propStringSplit[j];
                    }
                    else
                    {
                        propString2 = propString2 +"    "+ propStringSplit[j];
                    }
                }
                CreateColorLabel(0, height, 20, labelColor, propString2, "propLabel", UIWidget.Pivot.Top);
                IncreaseHeight(40);
            }
            IncreaseHeight(5);
            InsertLine();
            IncreaseHeight(25);

            // Each comma-separated piece becomes its own line, 25 units below the previous one.
            string[] strArr = TextManager.GetUIString("UI600076").Split(',');
            for (int j = 0; j < strArr.Length; j++)
            {
                CreateColorLabel(0, height, 20, COLOR_ORANGE, strArr[j], "label", UIWidget.Pivot.Top);
                IncreaseHeight(25);
            }

            strArr = TextManager.GetUIString("UI600074").Split(',');
            for (int j = 0; j < strArr.Length; j++)
            {
                CreateColorLabel(0, height, 20, COLOR_RED, strArr[j], "label", UIWidget.Pivot.Top);
                IncreaseHeight(25);
            }

            IncreaseHeight(20);

            // The frame's height is the cursor's distance from the top. With one condition, for
            // example, the cursor goes -30, -75, -105, -145, -150, -175, then down 25 per note
            // line and 20 more at the end.
            CreateOutFrame(330, Mathf.Abs(height), "OutFrame", UIWidget.Pivot.Top);
            // Slides the container up by the content's height, from where the clones were placed
            // below the origin.
            TweenInOut(true);
        }

        /// <summary>
        /// The frame sits at the container origin with a Top pivot, so it extends downward over the
        /// stacked content.
        /// </summary>
        public UISprite CreateOutFrame(int width, int height, string name = "OutFrame", UIWidget.Pivot pivot = UIWidget.Pivot.Top)
        {
            UISprite contentPad = UnityEngine.Object.Instantiate(sp_outFrame) as UISprite;
            contentPad.pivot = pivot;
            //Make sure that the parent is the panel container
            contentPad.transform.parent = Container;

            contentPad.transform.localScale = Vector3.one;
            contentPad.transform.localPosition = Vector3.zero;
            contentPad.name = name;
            contentPad.gameObject.SetActive(true);

            contentPad.SetDimensions(width, height);
            return contentPad;

        }

        /// <summary>
        /// The colour is applied through NGUI's [RRGGBB]...[-] markup in the text, so colorStyle
        /// must be a six-digit hex string without '#'.
        /// </summary>
        public UILabel CreateColorLabel(int posX, int posY, int labelSize, string colorStyle, string content, string labelName = "LabelObj", UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft)
        {
            UILabel label = UnityEngine.Object.Instantiate(lb_prefab) as UILabel;
            label.pivot = pivot;
            label.transform.parent = Container;

            label.transform.localScale = Vector3.one;
            Vector2 pos = Vector2.zero;
            pos.x = posX;
            pos.y = posY;
            label.transform.localPosition = pos;
            label.fontSize = labelSize;
            label.text = "[" + colorStyle + "]" + content + "[-]";
            label.name = labelName;
            label.gameObject.SetActive(true);
            label.MakePixelPerfect();
            return label;

        }

        /// <summary>
        /// Fixed width of 310 with ResizeHeight overflow, so long text wraps and grows downward.
        /// Colour comes from markup in the content, or plain white otherwise.
        /// </summary>
        public UILabel CreateLabel(int posX, int posY, int labelSize, string content, string labelName = "LabelObj", UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft)
        {
            UILabel label = UnityEngine.Object.Instantiate(lb_prefab) as UILabel;
            label.pivot = pivot;
            label.transform.parent = Container;

            label.transform.localScale = Vector3.one;
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.SetDimensions(310, labelSize);
            label.alignment = NGUIText.Alignment.Left;

            Vector2 pos = Vector2.zero;
            pos.x = posX;
            pos.y = posY;
            label.transform.localPosition = pos;
            label.fontSize = labelSize;
            label.text = content;
            label.color = Color.white;
            label.name = labelName;
 
            label.gameObject.SetActive(true);
            label.MakePixelPerfect();
            return label;
        }

        /// <summary>
        /// Draws a 320-wide divider at the current height. It does not move the cursor, so callers
        /// add spacing themselves.
        /// </summary>
        public void InsertLine()
        {
            UISprite line = UnityEngine.Object.Instantiate(sp_linePrefab) as UISprite;
            line.transform.parent = Container;
            line.gameObject.SetActive(true);

            line.name = "line";
            line.transform.localScale = Vector3.one;
            line.pivot = UIWidget.Pivot.Top;
            Vector3 pos = Vector3.zero;
            pos.x = 0;
            pos.y = height;
            line.transform.localPosition = pos;
            line.width = 320;
        }

        /// <summary>
        /// Stacks two background pads of the same size at y -2. The second one is drawn over the
        /// first. The size depends on height, so the content must be laid out before this is
        /// called.
        /// </summary>
        public void SetContentPad()
        {
            UISprite contentPad = UnityEngine.Object.Instantiate(sp_contentPad) as UISprite;
            contentPad.transform.parent = Container;
            contentPad.gameObject.SetActive(true);

            contentPad.name = "contentPad";
            contentPad.transform.localScale = Vector3.one;
            contentPad.pivot = UIWidget.Pivot.Top;
            Vector3 pos = Vector3.zero;
            pos.x = 0;
            pos.y = -2;
            contentPad.transform.localPosition = pos;
            contentPad.spriteName = "zhiyejieshaodi";

            contentPad.SetDimensions(315, Mathf.Abs(height) - 6);
            //top
            contentPad = UnityEngine.Object.Instantiate(sp_contentPad) as UISprite;
            contentPad.transform.parent = Container;
            contentPad.gameObject.SetActive(true);

            contentPad.name = "contentPad";
            contentPad.transform.localScale = Vector3.one;
            contentPad.pivot = UIWidget.Pivot.Top;
            pos.x = 0;
            pos.y = -2;
            contentPad.transform.localPosition = pos;
            contentPad.spriteName = "shuxingneirongdi";

            contentPad.SetDimensions(315, Mathf.Abs(height) - 6);
        }


        /// <summary>
        /// Positive deltas move the cursor down, because height grows more negative.
        /// </summary>
        public void IncreaseHeight(int delta)
        {
            height -= delta;
        }

		/// <summary>
		/// Tweens the container over 0.4 seconds, in to -height or out to the origin. With no
		/// container there is no tween and del is never called.
		/// </summary>
		public void TweenInOut(bool tweenIn,EventDelegate.Callback del = null)
		{
			if(panelContainer == null)
			{
				return;
			}
			Vector3 pos = Vector3.zero;
			if(tweenIn)
			{
				Vector3 dest = Vector3.zero;
				dest.x = 0;
				dest.y = -height;
				dest.z = 0;
				pos = dest;
			}
			else
			{
				pos = Vector3.zero;
			} 
			CTweenPosition tweenPos = TweenerManager.Instance.BeginPosition(panelContainer,0.4f,pos,string.Empty,0.0f);
			tweenPos.callback = del;
		}

		/// <summary>
		/// Cleanup runs inside the tween-out callback: the container is destroyed, the keyed model
		/// is shown again, and the root is hidden. When readyToInit is false nothing happens.
		/// </summary>
		public void Dispose(string panelKey = null)
		{
			if (!readyToInit)
			{
				return;
			}
			TweenInOut(false,delegate(){
				if(panelContainer != null)
				{
					UnityEngine.Object.Destroy(panelContainer);
				}
                // If the panelKey != null, we need to reactive the model
                if (panelKey != null)
                {
                    ModelDisplayAssembler.ShowModel(panelKey, true);
                }
				Hide();
			});
		}

		/// <summary>
		/// Hides the root object only. Any container already destroyed by Dispose is not rebuilt
		/// here.
		/// </summary>
		public void Hide()
		{
			if(mainTrans != null)
			{
				mainTrans.gameObject.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Appearance tip. Weapon and cloth bonus lines are read from numbered UI strings, and each
    /// line turns green when the owned count reaches the threshold embedded in the text.
    /// </summary>
    class AppearanceDescriptionPanel : DescriptionPanel
    {
        const string STR_WEAPON = "{0:1}";
        const string STR_CLOTH = "{0:2}";
        const int FASHION_COUNT = 32;
        /// <summary>
        /// Shared x position for every label, and for the headings' Center pivot.
        /// </summary>
        int POS_X = 80;

        private int m_nWeaponCount;
        private int m_nClothCount;

        /// <summary>
        /// Scratch indices reused by every SplitUIString call; they hold no state between calls.
        /// </summary>
        int m_nFindIndex1;
        int m_nFindIndex2;

        public AppearanceDescriptionPanel(Transform t, int nWeaponCount, int nClothCount)
            : base(t)
        {
            m_nWeaponCount = nWeaponCount;
            m_nClothCount = nClothCount;
        }

        /// <summary>
        /// Returns null when the text holds neither marker. The weapon marker is checked first, so
        /// text containing both is treated as a weapon line.
        /// </summary>
        private PropNode SplitUIString(string strText)
        {
            string strName = string.Empty;
            string strProp = string.Empty;
            string strTemp = string.Empty;
            bool isEquip = false;
            PropNode node = new PropNode();
            int requiredCount = 0;
            if (strText.Contains(STR_WEAPON))
            {
                m_nFindIndex1 = strText.IndexOf(STR_WEAPON);
                // The marker is five characters long, so the search for the count's "{" begins
                // just past it.
                m_nFindIndex1 = strText.IndexOf("{", m_nFindIndex1 + 5);
                m_nFindIndex2 = strText.IndexOf("}", m_nFindIndex1 + 1);

                // The count starts 3 characters after that "{". Example: with "{0:1}{1:3}",
                // m_nFindIndex1 points at "{1:3}", m_nFindIndex2 at its "}", and the text read is
                // "3", so requiredCount is 3. Unparsable text gives 0.
                requiredCount = UtilTools.IntParse(strText.Substring(m_nFindIndex1 + 3, m_nFindIndex2 - m_nFindIndex1 - 3), 0);
                // Format replaces {0} with an empty string and {1} with requiredCount. This strips the
                // marker and prints the count, so the text must contain no other format items.
                strText = string.Format(strText, string.Empty, requiredCount);

                // After formatting, the text before the first ':' becomes the name and the text
                // after it becomes the property, so the text needs at least one ':'.
                string[] strPropArr = UtilTools.Split(strText, ':');
                strName = strPropArr[0];
                strProp = strPropArr[1];
                // For example, owning 2 weapons against a required 3 gives grey text and isEquip
                // false; owning 3 or more gives green.
                if (m_nWeaponCount >= requiredCount)
                {
                    strName = LabelTool.GreenString(strName);
                    strProp = LabelTool.GreenString(strProp);
                    isEquip = true;
                }
                else
                {
                    strName = LabelTool.GreyString(strName);
                    strProp = LabelTool.GreyString(strProp);
                }
                strTemp = "Weapon";
            }
            else if (strText.Contains(STR_CLOTH))
            {
                m_nFindIndex1 = strText.IndexOf(STR_CLOTH);
                m_nFindIndex1 = strText.IndexOf("{", m_nFindIndex1 + 5);
                m_nFindIndex2 = strText.IndexOf("}", m_nFindIndex1 + 1);

                requiredCount = UtilTools.IntParse(strText.Substring(m_nFindIndex1 + 3, m_nFindIndex2 - m_nFindIndex1 - 3), 0);
                strText = string.Format(strText, string.Empty, requiredCount);

                string[] strPropArr = UtilTools.Split(strText, ':');
                strName = strPropArr[0];
                strProp = strPropArr[1];
                if (m_nClothCount >= requiredCount)
                {
                    strName = LabelTool.GreenString(strName);
                    strProp = LabelTool.GreenString(strProp);
                    isEquip = true;
                }
                else
                {
                    strName = LabelTool.GreyString(strName);
                    strProp = LabelTool.GreyString(strProp);
                }
                strTemp = "Cloth";
            }
            else
            {
                return null;
            }
            node.strDesc = strName;
            node.strProp = strProp;
            node.isEquip = isEquip;
            node.num = requiredCount;
            node.equipType = strTemp;
            return node;
        }

        /// <summary>
        /// Redeclared with new rather than overridden, so this version only runs when called
        /// through the subclass type.
        /// </summary>
        public new void Init()
        {
            if (!readyToInit)
            {
                return;
            }
            height = -30;

            mainTrans.gameObject.SetActive(true);
            
            CreateColorLabel(0, height, 27, COLOR_YELLOW, TextManager.GetUIString("UICharacter_Appearance34"), "suitTitle", UIWidget.Pivot.Top);
            IncreaseHeight(25);

            string strText = string.Empty;
            string strName = string.Empty;
            string strProp = string.Empty;
            List<PropNode> listLeftProp = new List<PropNode>();
            List<PropNode> listRightProp = new List<PropNode>();

            PropNode tempNode = null;
            // Reads keys numbered 0 to 31 in order and stops at the first text without a marker,
            // so a gap ends the list early.
            for (int i = 0; i < FASHION_COUNT; i++)
            {
                strText = TextManager.GetUIString("UICharacter_Appearance_Desc" + i);
                tempNode = SplitUIString(strText);
                if (tempNode == null)
                {
                    break;
                }
                if (tempNode.equipType == "Weapon")
                {
                    listLeftProp.Add(tempNode);
                }
                else if (tempNode.equipType == "Cloth")
                {
                    listRightProp.Add(tempNode);
                }
            }
            // Both lists are sorted with met bonuses first, then by ascending required count.
            listLeftProp.Sort(ComparePropData);
            listRightProp.Sort(ComparePropData);

            IncreaseHeight(15);
            // Heading for the weapon list; the cloth list and its heading follow after a divider.
            CreateLabel(POS_X, height, 20, TextManager.GetUIString("UICharacter_Appearance43"), "propLabel", UIWidget.Pivot.Center);
            IncreaseHeight(30);
            for (int i = 0; i < listLeftProp.Count; i++)
            {
                if (!string.IsNullOrEmpty(listLeftProp[i].strDesc))
                {
                    // Entries with an empty name are skipped and do not move the cursor.
                    CreateLabel(POS_X, height, 18, listLeftProp[i].strDesc + " " + listLeftProp[i].strProp, "propLabel", UIWidget.Pivot.Top);
                    IncreaseHeight(25);
                }
            }
            InsertLine();
            IncreaseHeight(30);
            CreateLabel(POS_X, height, 20, TextManager.GetUIString("UICharacter_Appearance44"), "propLabel", UIWidget.Pivot.Center);
            IncreaseHeight(30);
            for (int i = 0; i < listRightProp.Count; i++)
            {
                if (!string.IsNullOrEmpty(listRightProp[i].strDesc))
                {
                    CreateLabel(POS_X, height, 18, listRightProp[i].strDesc + " " + listRightProp[i].strProp, "propLabel", UIWidget.Pivot.Top);
                    IncreaseHeight(25);
                }
            }
            IncreaseHeight(20);

            CreateOutFrame(330, Mathf.Abs(height), "OutFrame", UIWidget.Pivot.Top);
            // After the slide-in, a CustomScrollView on the root, if present, resets its position
            // to fit the new content.
            TweenInOut(true, delegate()
            { 
                CustomScrollView cs = mainTrans.GetComponent<CustomScrollView>();
                if (cs != null)
                {
                    cs.ResetPosition();
                }
            });
        }

        /// <summary>
        /// When exactly one side is met, bool ordering (false below true) puts it first: ld met and
        /// rd not gives false.CompareTo(true), which is -1. When both sides match, the lower count
        /// goes first, so counts 3 and 5 sort as 3, 5.
        /// </summary>
        private int ComparePropData(PropNode ld, PropNode rd)
        {
            if (ld.isEquip == rd.isEquip)
            {
                return ld.num.CompareTo(rd.num);
            }
            else
            {
                return rd.isEquip.CompareTo(ld.isEquip);
            }
        }

        /// <summary>
        /// One parsed bonus line: coloured name and property text, whether it is met, its required
        /// count, and "Weapon" or "Cloth".
        /// </summary>
        private class PropNode
        {
            public string strDesc;
            public string strProp;
            public bool isEquip;
            public int num;
            public string equipType;

            public PropNode()
            { 
            }
        }
    }
}
/// <summary>
/// Dialog of six info labels. The argument passed to OnShow sets how many labels turn golden, and
/// either button hides the dialog.
/// </summary>
public class StarLevelInfoPanel : IView
{
    private UILabel lbl1, lbl2, lbl3, lbl4, lbl5, lbl6;
    private UIButton btnClose, btnConfirm;
    /// <summary>
    /// Holds the same six labels by position so OnShow can colour the first n in a loop.
    /// </summary>
    private UILabel[] lbls = new UILabel[6];
    private Color color = new Color();
    public StarLevelInfoPanel()
        : base("StarLevelInfoPanel")
    {
    }

    public override void OnStart()
    {
        btnClose = GetChild<UIButton>("close");
        btnConfirm = GetChild<UIButton>("sure");
        lbl1 = GetChild<UILabel>("Infos/lblinfo1");
        lbl2 = GetChild<UILabel>("Infos/lblinfo2");
        lbl3 = GetChild<UILabel>("Infos/lblinfo3");
        lbl4 = GetChild<UILabel>("Infos/lblinfo4");
        lbl5 = GetChild<UILabel>("Infos/lblinfo5");
        lbl6 = GetChild<UILabel>("Infos/lblinfo6");
        lbls[0] = lbl1;
        lbls[1] = lbl2;
        lbls[2] = lbl3;
        lbls[3] = lbl4;
        lbls[4] = lbl5;
        lbls[5] = lbl6;
        // Golden is the only colour OnShow ever applies.
        color = ColorDefine.Golden;
    }

    public override void OnShow(object arge)
    {
        base.OnShow();
        // The argument is the number of levels reached, and the first reachedCount labels turn golden.
        // Values above 6 go past the array, and a null argument throws. Labels already golden are
        // never reset to another colour.
        int reachedCount = UtilTools.IntParse(arge.ToString(), 0);
        if (reachedCount == 0) return;

        for (int i = 0; i < reachedCount; i++)
        {
            lbls[i].color = color;
        }
    }


    /// <summary>
    /// Hiding goes through base.Hiding, the same path used by the buttons.
    /// </summary>
    public override void OnHide()
    {
        base.Hiding();
    }

    /// <summary>
    /// Clicks from any other widget are ignored.
    /// </summary>
    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (sender == btnClose.gameObject || sender == btnConfirm.gameObject)
        {
            base.Hiding();
        }
    }

    /// <summary>
    /// Clears the references to the widgets before the base teardown runs.
    /// </summary>
    public override void OnDestroy()
    {
        lbls = null;
        lbl1 = null;
        lbl2 = null;
        lbl3 = null;
        lbl4 = null;
        lbl5 = null;
        lbl6 = null;
        btnClose = null;
        btnConfirm = null;
        base.OnDestroy();

    }
}
