/// <summary>
/// Wing requests of the wing system message (CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM) that have a name.
/// </summary>
public enum WingSystemType
{
    PENET_STAR = 20,    //突破星级
}
