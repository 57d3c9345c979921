/*
 * Plain data holders. FriendItemData carries one social-list row as BasicRec builds it, and
 * BlackItemData holds a name, a model id and ination.
 */
using UnityEngine;

public class FriendItemData
{
    public string id;
    public string name = string.Empty;
    public int country;
    public int job;
    public int sex;
    public int level;
    public int power;
    public int type;
    public string guildname = string.Empty;
    public int online;

    public FriendItemData() { }

    /// <summary>
    /// Arguments after level are optional; a caller giving only the first four gets job 1, sex 1,
    /// power 0, type 0, online 1 and an empty guild name.
    /// </summary>
    public FriendItemData(string id, string name, int country, int level, int job = 1, int sex = 1, int power = 0, int type = 0, int online = 1, string guildname = "")
    {
        this.id = id;
        this.name = name;
        this.country = country;
        this.level = level;
        this.job = job;
        this.sex = sex;
        this.power = power;
        this.type = type;
        this.online = online;
        this.guildname = guildname;
    }

}

public class BlackItemData
{
    public string name;

    public string modelId;

    public int ination;

    public BlackItemData() { }

    public BlackItemData(string Name, string ModelId, int INation)
    {
        name = Name;
        modelId = ModelId;
        ination = INation;
    }

}
