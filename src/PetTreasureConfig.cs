using System;
using System.Collections.Generic;

/// <summary>
/// A treasure site of the pet exploration (pet treasure hunt table): where it lies (location 0
/// to 3), who may dig it (star level or quality, a friendly pet and its bonus), its hourly output,
/// its final rewards and its times (seconds).
/// </summary>
[Serializable]
public class PetTreasureConfig
{
    public int treasureID;

    public int location;

    public int treasureQuality;

    public int maxVacancy;

    public int starLevelLimit;

    public int qualityLimit;

    public string friendlyPetID;

    public int frienglyRate;

    /// <summary>
    /// The item dug each hour, and how many.
    /// </summary>
    public string baseOutput;

    public int baseOutputCount;

    public int finalOutputTime;

    public long treasureLifeTime;

    /// <summary>
    /// Power thresholds (ascending) and the bonus rate of each.
    /// </summary>
    public List<int> abilityAddValue = new List<int>();

    public List<int> abilityAddRate = new List<int>();

    public List<stRewardItemInfo> mListFinalRewards = new List<stRewardItemInfo>();
}
