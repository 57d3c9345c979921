/*
 * Drives two main-view buttons: a temporary-pack button tied to game view 13, and an award button
 * backed by a SpecialRecord. OnRoleEnter, which OnShow also runs, sets Active from the scene mode
 * and then runs Init. Init registers for view 13 callbacks, creates and queries the record, and
 * sets the visibility of both buttons. View add and remove callbacks and record changes then
 * toggle the buttons, and RefreshPos lays out whichever are visible. OnSceneExit, also run by
 * OnHide, unregisters and destroys the record.
 */
using ZenvaLor.Interface;
using UnityEngine;


public class TempPackContainer : MainViewContainer, IDataView
{
    private UISpriteAnimation mAni;
    private IGameView mPackView;
    private SpecialRecord specialRecord;

    private GameObject tempPack;
    private GameObject awardPack;
    /// <summary>
    /// Id of the game view whose callbacks drive the temp-pack button; TempPackPanel uses the same
    /// id.
    /// </summary>
    private int TempPackID = 13;
    public TempPackContainer(GameObject go)
        : base(go, true, true, true)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        mAni = GetChild<UISpriteAnimation>("TempPack/Ani");
        tempPack = GetChild("TempPack");
        awardPack = GetChild("AwardPack");
    }

    public override void OnShow(params object[] args)
    {
        OnRoleEnter();
    }

    public override void OnRoleEnter()
    {
        SceneMode sceneMode = NationData.GetSceneMode();
        if (sceneMode == SceneMode.CrossFight || sceneMode == SceneMode.CrossGuild || sceneMode == SceneMode.ManorWar
            || sceneMode == SceneMode.CVCWar || sceneMode == SceneMode.MapMath || (sceneMode == SceneMode.TeamWork&&CrossServerMatchManager.bIsTeamCrossServer))
        {
            Active = false;
        }
        else
        {
            Active = true;
        }
        Init();
    }

    /// <summary>
    /// OnHide also goes through here. A new record is created by Init on the next OnRoleEnter or
    /// OnShow.
    /// </summary>
    public override void OnSceneExit()
    {
        UnInit();
        if (specialRecord != null)
        {
            specialRecord.Destory();
            specialRecord = null;
        }
    }

    public override void OnHide()
    {
        OnSceneExit();
    }

    public override bool OnClick(GameObject go)
    {
        if (tempPack == go)
        {
            GUIManager.ShowView<TempPackPanel>();
            return true;
        }

        if (awardPack == go)
        {
            // Any open prompt is destroyed and reopened, so it is built from the record's current
            // rows.
            if (GUIManager.HasView<SpecialItemsPrompt>())
            {
                GUIManager.DestroyView<SpecialItemsPrompt>();
            }
            GUIManager.ShowView<SpecialItemsPrompt>(specialRecord.Data);
            return true;
        }
        return false;

    }

    public void on_create_view(int view_id, int capacity)
    {
        // Caches the client's view object; Init and on_view_remove read its object count, and a
        // null cache makes the pack count as empty.
        mPackView = Instance.Get<Game>().mGameClient.GetView(view_id);
    }

    public void on_delete_view(int view_id)
    {
        mPackView = null;
    }

    public void on_view_property(int view_id, int count)
    {

    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {

    }

    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {

    }

    /// <summary>
    /// A new object in view 13 always shows the button and restarts its animation.
    /// </summary>
    public void on_view_add(int view_id, int obj_index)
    {
        if (view_id != TempPackID)
        {
            return;
        }

        tempPack.SetActive(true);
        mAni.Reset(1);

        RefreshPos();
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        if (view_id != TempPackID)
        {
            return;
        }

        if (mPackView == null)
        {
            tempPack.SetActive(false);
            return;
        }

        if (mPackView.GetViewObjCount() > 0)
        {
            tempPack.SetActive(true);
            mAni.Reset(1);

            RefreshPos();
        }
        else
        {
            tempPack.SetActive(false);
        }
    }

    private void Init()
    {
        ViewSystem.RegistViewCallback(TempPackID, this);

        specialRecord = new SpecialRecord();
        specialRecord.RegistCallback(OnSpecialChange);
        // QueryData fills the record before CheckLength is read, so the award button matches the
        // loaded rows.
        specialRecord.QueryData();
        awardPack.SetActive(specialRecord.CheckLength);

        if (mPackView == null)
        {
            tempPack.SetActive(false);
        }
        else if (mPackView.GetViewObjCount() > 0)
        {
            tempPack.SetActive(true);
            mAni.Reset(1);
        }
        else
        {
            tempPack.SetActive(false);
        }
        RefreshPos();
    }

    /// <summary>
    /// Record callback. It pushes the updated record into an open SpecialItemsPrompt through
    /// OnCallChange and hides the award button once no rows remain; showing the button happens only
    /// in Init.
    /// </summary>
    void OnSpecialChange(RecordMode mode, Record<SpecialItem> record, SpecialItem item, int row)
    {
        if (this == null)
            return;

        if (GUIManager.HasView<SpecialItemsPrompt>())
        {
            GUIManager.CallViewFunc<SpecialItemsPrompt>(OnCallChange, new object[] {record});
        }
        if (record.Data.Count <= 0)
        {
            awardPack.SetActive(false);
        }
    }

    void OnCallChange(IView view, params object[] args)
    {
        // Accepts only the single Record<SpecialItem> argument that OnSpecialChange packs;
        // anything else is ignored.
        if (args == null || args.Length != 1)
            return;

        var rec = args[0] as Record<SpecialItem>;
        if (rec == null)
            return;

        SpecialItemsPrompt akuPanel = view as SpecialItemsPrompt;
        if (akuPanel != null)
        {
            akuPanel.UpdateInfo(rec.Data);
        }
    }

    private void UnInit()
    {
        GUIManager.DestroyView<TempPackPanel>();
        ViewSystem.UnRegistViewCallback(TempPackID, this);
        tempPack.SetActive(false);
    }

    /// <summary>
    /// Places the visible buttons left to right, 90 units apart. With both visible, tempPack sits
    /// at x 0 and awardPack at x 90; with only awardPack visible, it sits at x 0.
    /// </summary>
    private void RefreshPos()
    {
        Vector3 iniPos = Vector3.zero;
        int offDistance = 90;
        if (tempPack.activeSelf)
        {
            tempPack.transform.localPosition = iniPos;
            iniPos.x += offDistance;
        }
        if (awardPack.activeSelf)
        {
            awardPack.transform.localPosition = iniPos;
            iniPos.x += offDistance;
        }
    }
}
