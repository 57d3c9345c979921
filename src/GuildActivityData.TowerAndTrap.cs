/*
 * Binds the guild tower-defence data to its UI. GuildActivityTowerData reads four integer columns
 * per record row into TowerData items. TowerObject shows the upgrade or replace option for one
 * tower type against whichever tower is selected. TrapObject shows a trap icon with a draining
 * cooldown overlay and calls GuildDataManager.PutTrap when clicked. TowerObject's DisplayTower
 * sets a flag that OnClick later switches on, so a click acts on the state worked out at the last
 * OnShow or OnUpdate. GuildBuildCommonCfg parses a binary XML blob into one static Info.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TinyBinaryXml;
using ZenvaLor.Interface;

public class GuildActivityTowerData : Record<GuildActivityData.TowerData>
{
    public GuildActivityTowerData()
        : base("guild_defend_tower_rec", false)
    {
    }

    /// <summary>
    /// Columns 0 to 3 of the row fill index, type, curLv and maxLv in that order; each
    /// QueryRecordInt writes through ref into the item's field, so the item passed in is filled in
    /// place.
    /// </summary>
    protected override void ReadItemData(int row, GuildActivityData.TowerData item, IGameObj record)
    {
        record.QueryRecordInt(m_recordName, row, 0, ref item.index);
        record.QueryRecordInt(m_recordName, row, 1, ref item.type);
        record.QueryRecordInt(m_recordName, row, 2, ref item.curLv);
        record.QueryRecordInt(m_recordName, row, 3, ref item.maxLv);
    }
}

public class TowerObject : SubUIObject
{
    /// <summary>
    /// Tower type this button offers, taken from the constructor's mode argument and compared
    /// against the selected tower's type.
    /// </summary>
    int type;
    /// <summary>
    /// Tower currently selected, or null when OnUpdate got anything but one TowerData argument;
    /// OnClick reads its index and Up.
    /// </summary>
    GuildActivityData.TowerData selectedTowerData;

    UISprite icon;
    UILabel wood;
    UILabel upGradeObj;

    /// <summary>
    /// Click action chosen by DisplayTower: 0 when no tower is selected, 1 to upgrade a tower of
    /// the same type, 2 to replace an empty slot or another type, 3 when a same-type tower has no
    /// next-level cost.
    /// </summary>
    int flag = 0;

    /// <summary>
    /// Max and UnMax are toggled opposite each other so only one panel shows; the wood and up
    /// labels live under UnMax.
    /// </summary>
    GameObject max;
    GameObject unMax;

    public TowerObject(GameObject go, int mode)
        :base(go)
    {
        this.type = mode;
    }

    ~TowerObject()
    {
        icon = null;
        wood = null;
        upGradeObj = null;
        max = null;
        unMax = null;
    }

    /// <summary>
    /// wood and upGradeObj are children of UnMax, so hiding UnMax hides both labels as well.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        icon = this.GetChild<UISprite>("icon");
        wood = this.GetChild<UILabel>("UnMax/wood");
        upGradeObj = this.GetChild<UILabel>("UnMax/up");
        max = this.GetChild("Max");
        unMax = this.GetChild("UnMax");
    }

    /// <summary>
    /// The icon follows this object's fixed type; OnUpdate(null) then clears the selection, so
    /// every show starts in the no-selection state with flag 0.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        if (icon != null)
        {
            icon.spriteName = GuildDataManager.activityData.GetTowerSpriteName((GuildActivityData.TowerMode)type);
        }

        OnUpdate(null);
    }

    public override void OnUpdate(params object[] args)
    {
        // A single argument that isn't a TowerData also ends up null through the as cast.
        if (args == null || args.Length != 1)
        {
            selectedTowerData = null;
        }
        else
        {
            selectedTowerData = args[0] as GuildActivityData.TowerData;
        }
        DisplayTower();
    }

    /// <summary>
    /// Callback for CallViewFunc: takes a pooled PromptType and queues the no-tower-selected text,
    /// doing nothing if the view isn't a SystemText.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.content = TextManager.GetString("guild_activity_noselecttower");
            data.style = PromptType.Style.SUCCESS;
            systemText.AddText(data);
        }
    }

    /// <summary>
    /// Same as OnCallSystemText but with the max-level message; used for flag 3 and for flag 1 when
    /// the tower can't go up.
    /// </summary>
    public void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.content = TextManager.GetString("guild_activity_towermaxlevelmsg");
            data.style = PromptType.Style.SUCCESS;
            systemText.AddText(data);
        }
    }

    public override bool OnClick(GameObject go)
    {
        if (root == null)
            return false;
            
        if (go == root)
        {
            // A repeat click on root within 0.5 seconds, as judged by ButtonCoolTimerManager, is
            // swallowed but still reported as handled.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(root, 0.5f))
            {
                return true;
            }
            switch (flag)
            {
                case 0:
                    {
                        // SystemText is shown first if absent so that CallViewFunc has a view to
                        // run the callback on.
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                    }
                    break;
                // Up compares maxLv with curLv, so a tower whose record maxLv equals its curLv
                // gets the max-level prompt instead of an upgrade query.
                case 1:
                    {
                        //UpGrade
                        if (selectedTowerData.Up)
                            GuildDataManager.QueryTowerUpGrade(selectedTowerData.index);
                        else
                        {
                            if (!GUIManager.HasView<SystemText>())
                            {
                                GUIManager.ShowView<SystemText>();
                            }
                            GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                        }
                    }
                    break;
                // Replace sends the selected slot's index together with this button's type as the
                // new tower type.
                case 2:
                    {
                        //Replace
                        GuildDataManager.QueryTowerReplace(selectedTowerData.index, this.type);
                    }
                    break;
                case 3:
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                    }
                    break;
            }
            return true;
        }

        return base.OnClick(go);
    }

    private void DisplayTower()
    {
        // With no selection, the level-1 cost of this type is shown as the price, and flag 0 makes
        // a click only prompt.
        if (selectedTowerData == null)
        {
            max.SetActive(false);
            unMax.SetActive(true);
            if (upGradeObj != null)
            {
                upGradeObj.text = LabelTool.YellowString(TextManager.GetUIString("UI330004"));
            }
            flag = 0;
            if (wood != null)
            {
                wood.text = GuildDataManager.activityData.GetTowerUpGradeCost(this.type, 1).ToString();
            }
        }
        else if (selectedTowerData.type == (int)GuildActivityData.TowerMode.NULL)
        {
            //可以替换成目标塔，花费替换费用
            max.SetActive(false);
            unMax.SetActive(true);
            if (upGradeObj != null)
            {
                upGradeObj.text = LabelTool.YellowString(TextManager.GetUIString("UI330004"));
            }
            // An empty slot shows this type's level-1 upgrade cost as its replace price, and flag
            // 2 lets the click replace it.
            flag = 2;
            if (wood != null)
            {
                //显示替换花费
                wood.text = GuildDataManager.activityData.GetTowerUpGradeCost(this.type, 1).ToString();
            }
        }
        else if (selectedTowerData.type == this.type)
        {
            if (upGradeObj != null)
            {
                upGradeObj.text = LabelTool.GreenString(TextManager.GetUIString("UI260006"));
            }

            // flag and the Max/UnMax panels are set only inside this block, so without a wood
            // label they keep their previous values.
            if (wood != null)
            {
                // Example: type ICE with a selected ICE tower at curLv 2 looks up the level-3
                // cost; 0, which is also what comes back when no row has type ICE and level 3,
                // shows the Max panel and sets flag 3.
                int cost = GuildDataManager.activityData.GetTowerUpGradeCost(type, selectedTowerData.curLv + 1);//升级
                if (cost == 0)
                {
                    max.SetActive(true);
                    unMax.SetActive(false);
                    flag = 3;
                }
                else
                {
                    flag = 1;
                    max.SetActive(false);
                    unMax.SetActive(true);
                    wood.text = cost.ToString();
                }
            }
        }
        else
        {
            //Replace
            max.SetActive(false);
            unMax.SetActive(true);
            if (upGradeObj != null)
            {
                upGradeObj.text = LabelTool.YellowString(TextManager.GetUIString("UI260007"));
            }
            // A tower of another type is replaced at the price for its current level, looked up
            // under this button's type.
            flag = 2;
            if (wood != null)
            {
                wood.text = GuildDataManager.activityData.GetTowerReplaceCost(type, selectedTowerData.curLv).ToString();
            }
        }
    }
}

public class TrapObject : SubUIObject
{
    /// <summary>
    /// type keys the placement call and the cooldown timer name; index only picks the sprite.
    /// </summary>
    int type;
    int index;
    UILabel money;
    UISprite icon;
    UISprite cool;

    /// <summary>
    /// mlast is the full cooldown passed to OnUpdate and mcur the remainder; mcur drops by
    /// Time.deltaTime each tick, so the value is treated as seconds.
    /// </summary>
    float mlast;
    float mcur;

    public TrapObject(GameObject go, int type, int index)
        : base(go)
    {
        this.type = type;
        this.index = index;
    }

    ~TrapObject()
    {
        money = null;
        icon = null;
        cool = null;
    }

    public override void OnStart()
    {
        base.OnStart();
        icon = this.GetChild<UISprite>("icon");
        money = this.GetChild<UILabel>("money");
        cool = this.GetChild<UISprite>("cool");
    }

    public override void OnShow(params object[] args)
    {
        if (icon != null)
        {
            icon.spriteName = GuildDataManager.activityData.GetTrapSpriteName(index);
        }
    }

    /// <summary>
    /// Expects exactly one argument holding a boxed long; the (long) unbox throws if args[0] is
    /// boxed as another type such as int.
    /// </summary>
    public override void OnUpdate(params object[] args)
    {
        if (args == null || args.Length != 1)
            return;

        if (cool == null)
            return;

        mlast = (long)args[0];
        if (mlast <= 0)  //CD时间
        {
            cool.gameObject.SetActive(false);
        }
        else
        {
            cool.gameObject.SetActive(true);
            mcur = mlast;
            // A repeating timer with interval 0 drives OnTrapObject; OnTrapObject rebuilds the
            // same name from "TrapObject" and type to destroy it.
            TimerManager.AddTimerRepeat(UtilTools.StringBuilder("TrapObject", type), 0, OnTrapObject);
        }
    }

    /// <summary>
    /// Each tick sets the fill to the remaining fraction (mlast 10 and mcur 4 give 0.4), then
    /// subtracts the frame time; once mcur is 0 or below, the overlay hides and the timer is
    /// destroyed.
    /// </summary>
    void OnTrapObject()
    {
        if (mcur <= 0)
        {
            if (cool != null)
                cool.gameObject.SetActive(false);
            TimerManager.DestroyTimer(UtilTools.StringBuilder("TrapObject", type));
        }
        else
        {
            if (cool != null)
            {
                cool.fillAmount = mcur / mlast;
            }
        }

        mcur -= Time.deltaTime;
    }

    public override bool OnClick(GameObject go)
    {
        // Only a click on the icon places a trap of this type; any other object goes to the base
        // handler.
        if (go == icon.gameObject)
        {
            GuildDataManager.PutTrap(type);
            return true;
        }

        return base.OnClick(go);
    }
}


/// <summary>
/// Holds the rank award settings read from a binary XML table into a static Info.
/// </summary>
public class GuildBuildCommonCfg
{
    public class Info
    {
        //工会击杀NPC排名的奖励
        public int Level = -1;
        public string FirstRankAwardList = string.Empty;
    }

    /// <summary>
    /// Static, so the last Init call sets it for every instance; it stays null until a table with
    /// at least one Object/Property node is loaded.
    /// </summary>
    public static Info s_Info = null;

    public GuildBuildCommonCfg()
    {
    }

    //系统数据
    public void Init(byte[] bytes)
    {
        TbXmlDocument xmlDoc = TbXml.Load(bytes);
        TbXmlNode root = xmlDoc.docNode;
        List<TbXmlNode> xmlNodes = root.GetNodes("Object/Property");
        if (xmlNodes != null)
        {
            // Each node makes a new Info and assigns it to s_Info, so with several nodes only the
            // last one's Level and FirstRankAwardList remain.
            for (int i = 0; i < xmlNodes.Count; ++i)
            {
                TbXmlNode objNode = xmlNodes[i];
                s_Info = new Info();
                s_Info.Level = objNode.GetIntValue("Level");
                s_Info.FirstRankAwardList = objNode.GetStringValue("FirstRankAwardList");
            }
        }
    }
}
