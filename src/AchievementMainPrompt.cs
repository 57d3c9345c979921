/*
 * Shows a pop-up banner for each achievement id it is given, queuing ids that arrive while a
 * banner is still animating. OnShow or Add passes an id to ShowInfo. ShowInfo restarts the alpha
 * and scale tweens, fills the title and icon, and on high or middle image quality loads an extra
 * effect. When the scale tween ends, OnFinishTween shows the next queued id or hides the view, and
 * OnHide empties the queue. OnStart must run first, since it creates the queue and wires the tween
 * callback.
 */
using UnityEngine;
using com.dorlemex.chosen;
using SysUtils;
using System;

public class AchievementMainPrompt : IView {
    public const string NAME = "AchievementMainPrompt";
    private const int tagLength = 4;

    private UILabel mTitle;
    /// <summary>
    /// Ids waiting their turn, first in first out: Add appends, OnFinishTween takes from index 0.
    /// </summary>
    private BetterList<string> list;
    private TweenAlpha mTweenAlpha;
    private TweenScale mTweenScale;
    private UITexture mTexture;

    public AchievementMainPrompt() : base("AchievementMainPrompt") {
        isPop = true;
        uiFlag = 3;
    }

    public override void OnStart() {
        list = new BetterList<string>();
        mTitle = this.GetChild<UILabel>("offset/Contain/Title");
        mTweenAlpha = this.GetChild<TweenAlpha>("offset/Contain");
        mTweenScale = this.GetChild<TweenScale>("offset/Contain");
        mTexture = this.GetChild<UITexture>("offset/Contain/Icon");
        // The scale tween's finish event is the only place the next id is taken or the view
        // hidden.
        mTweenScale.SetOnFinished(new EventDelegate(OnFinishTween));
    }

    public override void OnShow(object args) {
        base.OnShow();
        string achieveId = args as string;
        ShowInfo(achieveId);
        SoundControl.PlayUIAudio(55);
    }

    private void OnFinishTween() {
        if(list.size > 0) {
            string achieveId = list[0];
            list.RemoveAt(0);
            ShowInfo(achieveId);
        } else {
            Hiding();
        }
    }

    private string GetTexturePath(int idx) {
        string name = TextManager.GetUIString("ui_AmryLife_" + idx);
        var path = string.Concat (ResourceDefine.ArmyLiftTextures, name);
        return path;
    }

    /// <summary>
    /// Reads the AmryLifeLv config as exactly four comma-separated min:max pairs and returns the
    /// index of the first inclusive range containing rankLv. It returns -1 when the config is empty
    /// or malformed, or when no range matches. For a config of 1:10,11:20,21:30,31:40, rank 15
    /// returns 1 and rank 50 returns -1.
    /// </summary>
    private int GetArmyLifeIndex(int rankLv) {
        int[] minlevel = new int[4];
        int[] maxlevel = new int[4];
        string str = GameConfigManager.GetConfigDataById ("AmryLifeLv");
        if(string.IsNullOrEmpty(str))
            return -1;
        string[] levels = UtilTools.Split (str, ',');
        if(levels.Length != 4)
            return -1;
        for(int i = 0;i < levels.Length;i++) {
            string k = levels [i];
            string[] pair = UtilTools.Split (k, ':');
            if(pair.Length != 2)
                return -1;
            minlevel [i] = UtilTools.IntParse (pair [0]);
            maxlevel [i] = UtilTools.IntParse (pair [1]);
        }
        for(int i = 0;i < 4; i++) {
            if (minlevel [i] <= rankLv && maxlevel [i] >= rankLv)
                return i;
        }
        return -1;
    }

    private void ShowInfo(string achieveId) {
        if (!string.IsNullOrEmpty(achieveId)) {
            // Tweens restart before the id is parsed, so an ArmyLife id that fails the checks
            // below still replays the animation with the previous title and icon.
            mTweenAlpha.ResetToBeginning();
            mTweenScale.ResetToBeginning();
            mTweenAlpha.PlayForward();
            mTweenScale.PlayForward();
            // Ids of the form ArmyLife_rank:task:value must split into two parts by underscore and
            // three by colon. For ArmyLife_15:0:3, rank 15 picks the texture set, the icon suffix
            // is the task plus one (here 1), and 3 is formatted into the UI600026 text after the
            // task-type prefix.
            if(achieveId.StartsWith("ArmyLife")) {
                string[] pars = UtilTools.Split(achieveId, '_');
                if(pars.Length != 2)
                    return;
                string[] detail_pair = UtilTools.Split(pars[1], ':');
                if(detail_pair.Length != 3)
                    return;
                int texture_idx = GetArmyLifeIndex(UtilTools.IntParse(detail_pair[0]));
                if(texture_idx == -1)
                    return;
                int idx = UtilTools.IntParse(detail_pair[1]) + 1;
                string prex = TextManager.GetUIString(UtilTools.StringBuilder("ui_", "AmryLifeTaskType_", UtilTools.IntParse(detail_pair[0]), "_", UtilTools.IntParse(detail_pair[1])));
                mTitle.text = prex + string.Format(TextManager.GetUIString("UI600026"), detail_pair[2]);
                UtilTools.SetMainTexture(mTexture, GetTexturePath(texture_idx) + idx);
            } else {
                mTitle.text = TextManager.GetString("AchievementName_" + achieveId);
                string name = TextManager.GetNameString("AchievementIcon_" + achieveId);
                UtilTools.SetMainTexture(mTexture, ResourceDefine.AchievementIconPath + name);
            }
            // The effect loads asynchronously and is parented under the scaled container, so it
            // scales with the banner; the loaded asset is released once the instance exists.
            if(SystemSetting.ImageQuality == GameQuality.HIGH || SystemSetting.ImageQuality == GameQuality.MIDDLE) {
                ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "chengjiu_accomplishment", delegate(VarStore store) {
                    var obj = store[0] as GameObject;
                    if(obj != null) {
                        var effect = UnityEngine.Object.Instantiate(obj) as GameObject;
                        effect.transform.parent = mTweenScale.transform;
                        effect.transform.localScale = Vector3.one * 339.5f;
                        Vector3 pos = Vector3.zero;
                        pos.z = -100;
                        pos.y = 23.5f;
                        effect.transform.localPosition = pos;
                        AdaptiveRenderQueue render = effect.GetComponent<AdaptiveRenderQueue>();
                        if(render == null) {
                            render = effect.AddComponent<AdaptiveRenderQueue>();
                        } else {
                            render.RefreshRenderer();
                        }
                        ResourceManager.UnloadAsset(store);
                    }
                }, null);
            }
            
        }
    }

    /// <summary>
    /// An active, enabled scale tween means a banner is still playing, so the id is queued;
    /// otherwise it is shown at once. Empty ids are dropped here and ignored by ShowInfo.
    /// </summary>
    public void Add(object args) {
        string achieveId = args as string;
        if(mTweenScale.isActiveAndEnabled) {
            if(!string.IsNullOrEmpty(achieveId)) {
                list.Add(achieveId);
            }
        } else {
            ShowInfo(achieveId);
        }
    }

    public override void OnHide() {
        base.OnHide();
        // Dropping unshown ids keeps a later show from resuming an old queue.
        if(list != null) {
            list.Clear();
        }
    }

    public override void OnClick(UnityEngine.GameObject sender, object param) {
    }

    public override void OnDestroy() {
        mTitle = null;
        if(list != null) {
            list.Clear();
        }
        mTweenAlpha = null;
        mTweenScale = null;
        mTexture = null;
        base.OnDestroy();
    }
}
