/// <summary>
/// Rune requests of the wing system message (CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM); the server
/// answers with the same number (WingS2CMessage).
/// </summary>
public enum WingC2SMessage
{
    WING_C2S_STRENGTHEN_FUWEN = 1,      //符文强化 (the wing strengthen's number, with the rune's place)
    WING_C2S_RUMING_FUWEN = 17,         //符文入命
    WING_C2S_SAVE_RUMING_FUWEN = 18,    //保存入命
}
