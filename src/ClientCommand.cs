
/// <summary>
/// 国家官职子消息 (CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE): the chariot orders, chosen in the free
/// numbers between the chariot's naming (22) and its points (27); 1-18 are the other requests.
/// </summary>
public enum ClientCommand
{
    CH_MINISTER_EDIT_NOTICE = 23,
    CH_MINISTER_EDIT_DEPLOY,
    CH_MINISTER_EDIT_DELETE,
    CH_MINISTER_EDIT_FRESH_NOTICE,
}
