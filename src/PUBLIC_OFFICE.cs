/// <summary>
/// 官职子消息 (CLIENT_CUSTOMMSG_PUBLIC_OFFICE): the daily award is CharacterPanel.CSPublicOfficeMsg's
/// CS_PUBLIC_OFFICE_GET_AWARD, 4.
/// </summary>
public enum PUBLIC_OFFICE
{
    PUBLIC_OFFICE_GET_EVERYDAY_AWARD = 4,
}
