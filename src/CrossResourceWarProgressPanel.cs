/*
 * Keeps the resource-war progress labels current: arrest and loot scores, carried ore against the
 * pick-up cap, and exploit progress against its cap. Property bindings made in OnShow redraw one
 * label whenever the matching role value changes. Each room-progress message stores the caps,
 * redraws the cap labels and, when the role exists, the score labels too. The counters are static,
 * so all instances and IsReachMax share the last values seen, and OnHide only deactivates the root
 * while unsubscribing happens in OnDestroy.
 */
using UnityEngine;



public class CrossResourceWarProgressPanel
{
    private GameObject Root;

    private UILabel mlblArrest;
    private UILabel mlblLoot;
    private UILabel mlblPickUpMax;
    private UILabel mlblExploitMax;
    /// <summary>
    /// Static and shared, these stay 0 until a progress message or a carry update writes them.
    /// </summary>
    private static int nCurPickUp = 0;
    private static int nMaxPickUp;

    private static int nCurExploit;
    private static int nMaxExploit;
    public CrossResourceWarProgressPanel(GameObject go)
    {
        Root = go;
    }

    public void OnStart()
    {
        mlblArrest = IView.GetChild<UILabel>("lblArrest", Root);
        mlblLoot = IView.GetChild<UILabel>("lblLoot", Root);
        mlblPickUpMax = IView.GetChild<UILabel>("lblPickUpMax", Root);
        mlblExploitMax = IView.GetChild<UILabel>("lblExploitMax", Root);
        
    }

    public void OnShow()
    {
        CrossResourceWarManager.crossResourceWarRoomProgressCallBack.AppendCalls(SetMainInfo);

        BindPropManager.BindProp(ObjectManager.mRole, "CarryOres", new BindCallBackDelelage(SetCurPickUp), true);
        BindPropManager.BindProp(ObjectManager.mRole, "JustValue", new BindCallBackDelelage(SetArrestScore), true);
        BindPropManager.BindProp(ObjectManager.mRole, "CrimeValue", new BindCallBackDelelage(SetLootScore), true);
    }

    /// <summary>
    /// Reads the score from the player's role; sceneObj is only checked for null.
    /// </summary>
    public void SetArrestScore(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null || sceneObj == null)
            return;
        int nArrestScore = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("JustValue", ref nArrestScore);
        mlblArrest.text = TextManager.GetString("UI_CrossResourceWar17",nArrestScore);
    }

    public void SetLootScore(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null || sceneObj == null)
            return;
        int nLootScore = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("CrimeValue", ref nLootScore);
        mlblLoot.text = TextManager.GetString("UI_CrossResourceWar18", nLootScore);
    }

    public void SetCurPickUp(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null || sceneObj == null)
            return;
        int nCurPick = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("CarryOres", ref nCurPick);
        nCurPickUp = nCurPick;
        // Uses the cap from the last progress message, so before one arrives the carry count is
        // shown against 0.
        mlblPickUpMax.text = TextManager.GetString("UI_CrossResourceWar19", nCurPickUp, nMaxPickUp);
    }

    /// <summary>
    /// Progress fields start at index 3 and are read in this order: pick-up cap, current exploit,
    /// exploit cap. When the role exists its scores and carry count are queried again, so those
    /// labels are redrawn along with the caps.
    /// </summary>
    private void SetMainInfo(params object[] list)
    {
        if (list == null)
            return;

        SysUtils.VarList vl = list[0] as SysUtils.VarList;
        if (vl == null)
            return;

        int index = 3;
       
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int nArrestScore = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("JustValue", ref nArrestScore);
            mlblArrest.text = TextManager.GetString("UI_CrossResourceWar17", nArrestScore);

            int nLootScore = nArrestScore;
            ObjectManager.mRole.mDataObject.QueryPropInt("CrimeValue", ref nLootScore);
            mlblLoot.text = TextManager.GetString("UI_CrossResourceWar18", nLootScore);

            int nCurPick = nLootScore;
            ObjectManager.mRole.mDataObject.QueryPropInt("CarryOres", ref nCurPick);
            nCurPickUp = nCurPick;
        }
        // Read even when the role is missing, in which case the carry count keeps its earlier
        // static value.
        nMaxPickUp = vl.GetInt(index++);
        
        mlblPickUpMax.text = TextManager.GetString("UI_CrossResourceWar19", nCurPickUp, nMaxPickUp);

        nCurExploit = vl.GetInt(index++);
        nMaxExploit = vl.GetInt(index++);
        mlblExploitMax.text = TextManager.GetString("UI_CrossResourceWar20", nCurExploit, nMaxExploit);
    }

    /// <summary>
    /// Returns true once either counter reaches its cap, e.g. 10 of 10 ore. Before any message
    /// every value is 0, and 0 &gt;= 0 already gives true.
    /// </summary>
    public static bool IsReachMax()
    {
        if (nCurPickUp >= nMaxPickUp)
            return true;
        if (nCurExploit >= nMaxExploit)
            return true;
        return false;
    }

    public void OnHide()
    {
        // Handlers and bindings stay registered, so the hidden labels keep updating until
        // OnDestroy.
        Root.SetActive(false);
    }

   public void OnDestroy()
    {
         CrossResourceWarManager.crossResourceWarRoomProgressCallBack.RemoveCalls(SetMainInfo);
		 BindPropManager.UnBindProp(ObjectManager.mRole, "CarryOres", new BindCallBackDelelage(SetCurPickUp));
         BindPropManager.UnBindProp(ObjectManager.mRole, "JustValue", new BindCallBackDelelage(SetArrestScore));
         BindPropManager.UnBindProp(ObjectManager.mRole, "CrimeValue", new BindCallBackDelelage(SetLootScore));
    }
}
