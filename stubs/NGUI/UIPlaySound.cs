// Stand-in for the game's UIPlaySound (NGUI's, changed to name the game's UI sounds): a click on
// its object plays its sound through the player set with NGUITools.SetPlaySoundEvent. A sound's
// number is the index of its row in the game's sound table.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
    public enum SoundMode
    {
        Click,
        ButtonClick,
        ButtonClick1,
        OpenPanel,
        TipsEject,
        Sold,
        DRESS,
        Undress,
        SkillUpgrade,
        Arena_01,
        Nation_Match_03,
        Nation_Match_04,
        Nation_Match_05,
        system_huoban_001,
        system_remind_001,
        system_remind_002,
        system_remind_003,
        system_remind_004,
        system_remind_005,
        system_remind_006,
        system_remind_all_19,
        system_remind_all_21,
        system_remind_all_32,
        system_remind_all_36,
        system_remind_all_39,
        system_remind_all_40,
        system_remind_all_50,
        system_remind_item_18,
        system_remind_shen,
    }

    public SoundMode soundMode = SoundMode.Click;

    void OnClick()
    {
        if (enabled) NGUITools.PlaySound(soundMode);
    }
}
