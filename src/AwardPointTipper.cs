/*
 * Drives the festival-awards red dot from the player's "festival_sub_rec" table. Initialize
 * connects ShowRed to the main-view dot. It then builds an AwardRecord, which registers itself
 * with RecordSystem and replays every existing row as if it had just been added. For each row
 * whose column-0 state is 2 or 3, the nested record stores a per-row flag in reds: true unless the
 * PROGRESS column reads CURRENT or NOTHING. After each scan ShowRed becomes the OR of all flags,
 * and OnClean unregisters the record callback.
 */
using ZenvaLor;
using ZenvaLor.Interface;

public class AwardPointTipper : RedPointTipper
{
    AwardRecord record;
    /// <summary>
    /// Maps a row index to its red flag. Only rows that reached state 2 or 3 get an entry, and
    /// later writes overwrite it; this class never removes entries.
    /// </summary>
    DictionaryEx<int, bool> reds = new DictionaryEx<int, bool>();

    public AwardPointTipper()
    {
    }

    public void Initialize()
    {
        // Set before the record is created, so the first ShowRed write made during OnInit already
        // reaches the main-view dot.
        mRedPointSwitch = ShowRedPointHandle;
        record = new AwardRecord(this);

        // Must come after record is built, because OnInit does nothing when record is null.
        OnInit();
    }

    void OnInit()
    {
        if (record != null)
        {
            record.OnInit();

            // The callback is registered above before this lookup, so later changes are still
            // caught when no player exists yet and the initial replay is skipped.
            IGameSceneObj role = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

            if (role == null) return;

            GameRecord rec = role.GetGameRecordByName("festival_sub_rec");

            if (rec != null)
            {
                int rows = rec.GetRowCount();
                // Replays rows 0 to rows-1 through the same handler used for live adds, so startup
                // and later updates follow one rule; with 4 rows it scans rows 0, 1, 2 and 3.
                record.on_record_add_row("festival_sub_rec", 0, rows);
            }
        }
    }

    public void SetRedProp(int keys, bool red)
    {
        reds[keys] = red;
    }

    public bool GetRed()
    {
        int count = reds.Count;

        bool res = false;

        // An empty map gives false, which hides the dot.
        if (count <= 0) return res;

        // Each mList entry is used as a key into reds and the values are ORed, so one true row
        // lights the dot; flags {0: false, 3: true} give true.
        for (int i = 0; i < count; i++)
        {
            res |= reds[reds.mList[i]];
        }

        return res;
    }

    void ShowRedPointHandle(bool active)
    {
        MainViewRedPointManager.SetRedValue(MainViewRedPointType.FestivalAwards, active, true);
    }

    public override void OnClean()
    {
        // Base cleanup runs first, then the record callback is unregistered so the table stops
        // writing into this tipper.
        base.OnClean();

        if (record != null)
        {
            record.OnClean();
        }
    }

    /// <summary>
    /// Turns change notifications for one table into per-row red flags on the owning tipper. Only
    /// the add-row and single-cell handlers do any work.
    /// </summary>
    public class AwardRecord : IRecord
    {
        AwardPointTipper tipper;

        public AwardRecord(AwardPointTipper t)
        {
            tipper = t;
        }

        public void OnInit()
        {
            RecordSystem.RegistRecordCallback("festival_sub_rec", this);
        }

        public void OnClean()
        {
            RecordSystem.UnRegistRecordCallback("festival_sub_rec", this);
        }

        public void on_record_table(int nRecordCount)
        {
            
        }

        public void on_record_add_row(string strRecordName, int nRow, int nRows)
        {
            if (tipper == null)
            {
                return;
            }
            // The name is checked again even though registration is by name, so notifications for
            // other tables change nothing.
            if (string.IsNullOrEmpty(strRecordName) || !strRecordName.Equals("festival_sub_rec"))
            {
                return;
            }

            int receive = 0;
            IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

            if (player == null) return;

            if (player.FindRecord(strRecordName))
            {
                // Scans the half-open range [nRow, nRow + nRows). An nRows of 0 scans nothing, but
                // ShowRed is still recomputed below.
                for (int i = nRow; i < nRow + nRows; i++)
                {
                    // -1 matches neither 2 nor 3, so the row counts only if the query writes one
                    // of those states.
                    int state = -1;

                    player.QueryRecordInt(strRecordName, i, 0, ref state);

                    // Rows in any other state are left alone here, so an earlier flag for that row
                    // keeps its value.
                    if (state == 3 || state == 2)
                    {
                        // receive is shared across loop iterations but is only read right after
                        // this query for the current row.
                        player.QueryRecordInt(strRecordName, i, (int)FestivalSubConfigItemState.PROGRESS, ref receive);

                        if (receive == (int)FestivalSubConfigAwardState.CURRENT || receive == (int)FestivalSubConfigAwardState.NOTHING)
                        {
                            tipper.SetRedProp(i, false);
                        }
                        else
                        {
                            tipper.SetRedProp(i, true);
                        }
                    }

                }
            }

            // Recomputed from every stored row, not just the scanned range, so flags set by
            // earlier calls still count.
            tipper.ShowRed = tipper.GetRed(); 
        }

        public void on_record_remove_row(string strRecordName, int nRow)
        {
            
        }

        public void on_record_grid(string strRecordName, int nCount)
        {
            
        }

        public void on_record_single_grid(string strRecordName, int nRow, int nCol)
        {
            if (tipper == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(strRecordName) || !strRecordName.Equals("festival_sub_rec"))
            {
                return;
            }

            // Changes to any column but PROGRESS or the state flag in column 0 cannot affect the dot and are ignored.
            if (nCol !=  (int)FestivalSubConfigItemState.PROGRESS && nCol != 0) return;

            int receive = 0;
            IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

            if (player == null) return;

            if (player.FindRecord(strRecordName))
            {
                int state = -1;
                // Only the changed row is examined, unlike the range scan used for added rows.
                player.QueryRecordInt(strRecordName, nRow, 0, ref state);

                if (state == 3 || state == 2)
                {
                    player.QueryRecordInt(strRecordName, nRow, (int)FestivalSubConfigItemState.PROGRESS, ref receive);

                    if (receive == (int)FestivalSubConfigAwardState.CURRENT || receive == (int)FestivalSubConfigAwardState.NOTHING)
                    {
                        tipper.SetRedProp(nRow, false);
                    }
                    else
                    {
                        tipper.SetRedProp(nRow, true);
                    }
                }
                else
                {
                    // A cell update that leaves the row outside states 2 and 3 clears its flag, so
                    // an entry that moves out of those states stops lighting the dot.
                    tipper.SetRedProp(nRow, false);
                }
            }

            tipper.ShowRed = tipper.GetRed();
        }

        public void on_record_clear(string strRecordName)
        {
            
        }

    }
}
