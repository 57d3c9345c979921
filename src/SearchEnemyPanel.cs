/// <summary>
/// A pop-up that shows an enemy-search message and a countdown. OnShow casts its argument to
/// SearchEnemy and hands it to UpdateConent. UpdateConent fills the info label from the message
/// template using the name and a place string, then starts a timer keyed by the panel name. Each
/// timer tick writes the formatted remaining time. OnDestroy destroys that timer before releasing
/// the labels.
/// </summary>
public class SearchEnemyPanel : IView {
    public const string Name = "SearchEnemyPanel";

    private UILabel minfo;
    private UILabel mtime;

    public SearchEnemyPanel() : base(Name) {
        isPop = true;
    }

    public override void OnStart() {
        minfo = GetChild<UILabel>("offset/back/info");
        mtime = GetChild<UILabel>("offset/back/time");
    }

    public override void OnShow(object args) {
        base.OnShow();

        SearchEnemy data = args as SearchEnemy;
        UpdateConent(data);
    }

    public void UpdateConent(SearchEnemy data) {
        if (data != null) {
            // If data is null, nothing changes. When the scene maps to a nation (id not -1), the
            // place reads nation name, then " •", then region name. Otherwise it is the region
            // name alone.
            int nationId = MapConfigManager.QueryNationIdBySceneId(data.sceneId);
            SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData(data.sceneId);
            if (nationId != -1) {
                string scene = UtilTools.StringBuilder(NationData.GetNationName(nationId), " •", 
                    TextManager.GetString(sceneData.regionMapName));

                minfo.text = TextManager.GetString(data.msg, data.name, scene);
            }
            else {
                minfo.text = TextManager.GetString(data.msg, data.name, TextManager.GetString(sceneData.regionMapName));
            }
            UpdateTime(data.time);
        }


    }

    public void UpdateTime(int time) {
        TimerManager.AddTimerCount(Name, time, OnTimerEvent);
    }

    /// <summary>
    /// Negative counts are ignored, so the label keeps its last text.
    /// </summary>
    private void OnTimerEvent(int count, params object[] args) {
        if (count >= 0) {
            mtime.text = UtilTools.TimeFormat(count);
        }
    }

    public override void OnHide() {
        base.OnHide();
    }

    public override void OnClick(UnityEngine.GameObject sender, object param) {

    }

    public override void OnDestroy() {
        TimerManager.DestroyTimer(Name);
        minfo = null;
        mtime = null;
        base.OnDestroy();
    }

}
