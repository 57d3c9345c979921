/// <summary>
/// Sub messages of CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE (the secret scenes), as the enter
/// panels number them (SecretEnterPanel.SecretSecondMsg); the server answers on 418 with the same
/// number.
/// </summary>
public enum SceneCommitType
{
    SSCT_QUERY_LIST_SCENE_ALL = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_QUERY,              //场景列表
    SSCT_QUERY_INFOR_ADD_EXTENDINFO = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_ADD,          //增加次数/时间
    SSCT_QUERY_SCENE_IN = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_IN,                       //进入
    SSCT_QUERY_SCENE_BACK = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_OUT,                    //返回
    SSCT_QUERY_START_SWEEP_SCENE = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_SWEEP,           //扫荡
    SSCT_QUERY_INFOR_SCENE_INFO = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_SCORE_INFO,       //场景信息
    SSCT_QUERY_INFOR_SOCRE_CONTROL = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_SCORE_INFO,    //场景信息(回复)
    SSCT_QUERY_ENABLE_TAKESCENEAWARD = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_GET_AWARD,   //能否领奖
    SSCT_QUERY_INFOR_QUIT_SECRET = SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_END_NOW,         //退出秘境
}
