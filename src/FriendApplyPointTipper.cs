/// <summary>
/// Keeps the friend-operation red dot and the open friends panel's two apply flags in step with the
/// shared FriendApplyRecord. Initialize fetches the record, subscribes OnUpdateApplyRecord and
/// computes the state once. Every later record change recomputes everything from the full entry
/// list. OnClean unsubscribes the same delegate.
/// </summary>
public class FriendApplyPointTipper : RedPointTipper
{
    FriendApplyRecord record;
    
    public FriendApplyPointTipper()
    {
    }

    public void Initialize()
    {
        // record stays null until this line, and SetRedPointState dereferences it, so Initialize
        // must run before any record callback can arrive.
        record = Instance.Get<FriendApplyRecord>();
        record.RegistCallback(OnUpdateApplyRecord);
        SetRedPointState();
    }

    void SetRedPointState()
    {
        // Any pending entry lights the dot whatever its type; the loop below only decides which
        // panel flags are raised.
        if (record.Data != null && record.Data.Count > 0)
        {
            MainViewRedPointManager.SetRedValue(MainViewRedPointType.FriendOp, true);
            bool friendApply = false;
            bool enemyApply = false;
            // Ends with friendApply true if any entry is of Friend type and enemyApply true if any
            // is of Enemy type; entries [Enemy, Friend] set both.
            for (int i = 0; i < record.Data.Count; ++i)
            {
                FriendApplyRecord.FriendApplyMemData data = record.Data[i];
                if (data.applyType == FriendApplyRecord.ApplyMemType.Friend
                    && !friendApply)
                {
                    friendApply = true;
                }
                else if (data.applyType == FriendApplyRecord.ApplyMemType.Enemy && !enemyApply)
                {
                    enemyApply = true;
                }
            }
            // The panel is touched only while it is running. The friend result is passed without
            // an extra argument and the enemy result with 1.
            if (GUIManager.GetViewRuning<FriendsPanel>("FriendsPanel") != null)
            {
                GUIManager.GetView<FriendsPanel>("FriendsPanel").OnSetFriendApplyFlag(
                    friendApply);
            }
            if (GUIManager.GetViewRuning<FriendsPanel>("FriendsPanel") != null)
            {
                GUIManager.GetView<FriendsPanel>("FriendsPanel").OnSetFriendApplyFlag(
                    enemyApply, 1);
            }
        }
        else
        {
            // With no entries, both panel flags are cleared together with the dot.
            MainViewRedPointManager.SetRedValue(MainViewRedPointType.FriendOp, false);
            if (GUIManager.GetViewRuning<FriendsPanel>("FriendsPanel") != null)
            {
                GUIManager.GetView<FriendsPanel>("FriendsPanel").OnSetFriendApplyFlag(
                    false);
                GUIManager.GetView<FriendsPanel>("FriendsPanel").OnSetFriendApplyFlag(
                    false, 1);
            }
        }
    }

    void OnUpdateApplyRecord(RecordMode mode,
            Record<FriendApplyRecord.FriendApplyMemData> rec,
            FriendApplyRecord.FriendApplyMemData item, int row)
    {

        if (this == null)
        {
            return;
        }
        SetRedPointState();
    }

    public override void OnClean()
    {
        Instance.Get<FriendApplyRecord>().UnRegistCallback(OnUpdateApplyRecord);
    }
}
