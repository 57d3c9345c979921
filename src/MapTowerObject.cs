/*
 * Selectable map marker for one tower. It shows a level label (hidden for type 1) and a sprite
 * chosen by tower type, and it syncs its highlight. All instances share one static selectedTower.
 * Clicking the root unselects the old tower, selects this one, and fires the static
 * onSelectedTowerCallBack with its data. OnShow and OnUpdate redraw and set the highlight from
 * that static.
 */
using UnityEngine;

public class MapTowerObject : SubUIObject
{
    GuildActivityData.TowerData data;
    UILabel lv;
    UISprite icon;
    UISprite selectedUI;

    /// <summary>
    /// Static, so at most one tower is selected across all instances, and the selection outlives
    /// any one panel.
    /// </summary>
    public static MapTowerObject selectedTower;
    public static UserDelegate onSelectedTowerCallBack = new UserDelegate();

    public MapTowerObject(GameObject go, int index) : base(go)
    {
        // Starts from the default tower for its index until OnUpdate gives new data.
        data = GuildActivityData.TowerData.GetDefaultTower(index);
    }

    ~MapTowerObject()
    {
        lv = null;
        icon = null;
        selectedUI = null;
    }

    public GuildActivityData.TowerData GetTowerData()
    {
        return data;
    }

    public override void OnStart()
    {
        lv = GetChild<UILabel>("lv");
        icon = GetChild<UISprite>("icon");
        selectedUI = GetChild<UISprite>("selected");
    }

    public override void OnShow(params object[] args)
    {
        DisPlayTower();

        if (selectedTower != null && selectedTower == this)
        {
            if (selectedUI != null)
            {
                selectedUI.gameObject.SetActive(true);
            }
        }
        else
        {
            if (selectedUI != null)
            {
                selectedUI.gameObject.SetActive(false);
            }
        }
    }

    public override void OnUpdate(params object[] args)
    {
        // Exactly one argument is needed; if it is not TowerData, the old data stays but the
        // marker still redraws.
        if (args == null || args.Length != 1)
        {
            return;
        }

        GuildActivityData.TowerData newData = args[0] as GuildActivityData.TowerData;
        if(newData != null)
        {
            data = newData;
        }
        DisPlayTower();


        if (selectedTower != null && selectedTower == this)
        {
            if (selectedUI != null)
            {
                selectedUI.gameObject.SetActive(true);
            }
        }
        else
        {
            if (selectedUI != null)
            {
                selectedUI.gameObject.SetActive(false);
            }
        }
    }

    void DisPlayTower()
    {
        if (data.type == 1)
        {
            if (lv != null)
            {
                lv.gameObject.SetActive(false);
            }
        }
        else
        {
            if (lv != null)
            {
                lv.gameObject.SetActive(true);
                lv.text = UtilTools.StringBuilder("Lv ", data.curLv);
            }
        }

        if (icon != null)
        {
            // data.type is cast to TowerMode to pick the sprite.
            icon.spriteName = GuildDataManager.activityData.GetTowerSpriteName(((GuildActivityData.TowerMode)(data.type)));
            icon.MakePixelPerfect();
        }
    }

    public override bool OnClick(GameObject go)
    {
        if (root == null)
        {
            return false;
        }

        if (go == root)
        {
            if (selectedTower != null)
            {
                selectedTower.OnUnSelected();
            }
            // Clicking the already selected tower runs OnUnSelected then OnSelected, so the
            // callback fires again.
            selectedTower = this;
            selectedTower.OnSelected();
            return true;
        }
        else
        {
            return base.OnClick(go);
        }
    }

    public override void OnSelected()
    {
        if (selectedUI != null)
        {
            selectedUI.gameObject.SetActive(true);
        }
        // Listeners get the tower data as the only array element.
        onSelectedTowerCallBack.ExecuteCalls(new object[]{data});
    }

    public override void OnUnSelected()
    {
        if (selectedUI != null)
        {
            selectedUI.gameObject.SetActive(false);
        }
    }
}
