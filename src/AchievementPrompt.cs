/*
 * Plays a short sequence of award icons after an achievement reward. OnShow reads the upgrade
 * value and item list from the passed VarList at indexes 4 and 5, builds an AwardVo, merges it
 * with CombineItem and starts the sequence. Each item is shown in the slot while the alpha tween
 * plays. The tween's finish calls OnTimerHandler, which shows the next item or hides the view when
 * none remain.
 */
using UnityEngine;
using com.dorlemex.chosen;
using com.dorlemex.chosen.structs;
using SysUtils;
using System.Collections.Generic;

public class AchievementPrompt : IView {
    private GameObject solt;
    private List<AwardItem> list;
    private TweenAlpha alpha;

    public AchievementPrompt() : base("AchievementPrompt") {
        uiFlag = 2;
        isHideMainView = false;
        isDefault = false;
        isPop = true;
    }

    public override void OnStart() {
        solt = this.GetChild("Sprite/Solt0");
        alpha = this.GetChild<TweenAlpha>("Sprite");
        alpha.SetOnFinished(new EventDelegate(OnTimerHandler));
        alpha.enabled = false;
    }

    public override void OnShow(object obj) {
        base.OnShow();
        int idx = 3;
        VarList args = obj as VarList;
        idx++;
        string upgradeValue = args.GetString(idx++);
        string itemValue = args.GetString(idx++);
        AwardVo vo = new AwardVo();
        var captials = UtilTools.FormatKeyNumberDot2(upgradeValue);
        vo.SetCapitalValue(captials);
        vo.ItemList = itemValue;
        list = CombineItem(ref vo, true);
        OnTimerHandler();
        SoundControl.PlayUIAudio(109);
    }

    /// <summary>
    /// Keeps only item and value awards, merging entries with the same itemId by adding their
    /// counts into the first one: two entries of one id with counts 2 and 3 become one entry of 5.
    /// The list returned by AwardVoToList is refilled and returned.
    /// </summary>
    public List<AwardItem> CombineItem(ref AwardVo vo, bool value = true) {
        List<AwardItem> items = UtilTools.AwardVoToList(vo, value);
        Dictionary<string, AwardItem> map = new Dictionary<string, AwardItem>();
        for(int i = 0;i < items.Count;i++) {
            AwardItem data = items[i];
            if(data.type == AwardItem.AwardType.Item || data.isValue) {
                if(map.ContainsKey(data.itemId)) {
                    map[data.itemId].num += data.num;
                } else {
                    map.Add(data.itemId, data);
                }
            }
        }
        items.Clear();
        foreach(AwardItem item in map.Values) {
            items.Add(item);
        }
        return items;
    }

    private void SetAwardValue(AwardItem awardItem) {
        if(awardItem != null) {
            solt.SetActive(true);
            PackItemInfo info = null;
            if(awardItem.isValue) {
                info = Instance.Get<ShowTip>().GetItemInfo(awardItem.name, awardItem.num);
            } else if(awardItem.type == AwardItem.AwardType.Equip) {
                info = Instance.Get<ShowTip>().GetItemInfo(awardItem.itemId, awardItem.quality);
            } else if(awardItem.type == AwardItem.AwardType.Item) {
                info = Instance.Get<ShowTip>().GetItemInfo(awardItem.itemId, awardItem.num);
            }
            if(solt.transform != null) {
                ItemObjectShow.SingleItemShow(info, solt.transform);
            }
            // Restarting the tween for each item is what advances the sequence, since its finish
            // event calls OnTimerHandler again.
            alpha.ResetToBeginning();
            alpha.PlayForward();
        } else {
            Hiding();
        }
    }

    private void OnTimerHandler() {
        if(list.Count > 0) {
            AwardItem cur = list[0];
            list.Remove(cur);
            SetAwardValue(cur);
        } else {
            Hiding();
        }
    }

    public override void OnHide() {
        base.OnHide();
    }

    public override void OnDestroy() {
        solt = null;
        if(list != null) {
            list.Clear();
        }
        alpha = null;
        base.OnDestroy();
    }
}
