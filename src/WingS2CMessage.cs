/// <summary>
/// Sub ids at slot 2 of the wing system message (CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, both
/// ways). An answer carries the number of the request it answers.
/// </summary>
public enum WingS2CMessage
{
    ACTIVATE_WING = 2,                          //激活翅膀
    WING_MODEL_CHANGE = 3,                      //更换翅膀外观
    HIDE_WING = 4,                              //隐藏翅膀
    WING_S2C_ACTIVE_STAMP = 9,                  //激活印记
    WING_S2C_WINGID_STAMP_BAPTISE_SUCCESS = 10, //印记洗练
    WING_S2C_WINGID_REQUEST_UP_ITEMS = 12,      //进阶消耗道具
    WING_S2C_UPGRADE_UP_STAGE = 13,             //进阶
    WING_S2C_REQUEST_CUR_USE_WINGID = 14,       //出战翅膀
    WING_S2C_REQUEST_WINGID_COMAT = 15,         //战斗力
    WING_S2C_FUWEN_BAPTISE_RESULT = 17,         //符文入命结果
    WING_S2C_SAVE_BAPTISE_SUCCESS = 18,         //保存入命
}
