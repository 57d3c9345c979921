
/// <summary>
/// Animation clip names of the models (role, npc, horse, camera). The hurt clips are AC_DAMAGE
/// followed by a number, as MessageHandSkills builds them.
/// </summary>
public static class ActionName
{
    public const string AC_STAND = "stand";             // 站立
    public const string AC_STAND1 = "stand1";
    public const string AC_STAND2 = "stand2";
    public const string AC_STAND3 = "stand3";
    public const string AC_PAO = "run";                 // 跑
    public const string AC_ATTACK = "attack";           // 攻击
    public const string AC_DAMAGE = "damage";           // 受击
    public const string AC_DAMAGE1 = AC_DAMAGE + "1";
    public const string AC_DAMAGE2 = AC_DAMAGE + "2";
    public const string AC_DAMAGE3 = AC_DAMAGE + "3";
    public const string AC_DIE = "die";                 // 死亡
    public const string AC_EMBRACE = "embrace";         // 拥抱
    public const string AC_RIDER_IDLE = "Ridle";        // 骑乘站立
    public const string AC_Ridle_qt = "Ridle_qt";       // 骑乘静止（技能）
    public const string AC_Rrun_qt = "Rrun_qt";         // 骑乘跑动（技能）
    public const string AC_HORSE_RIDER_IDLE = "horse_idle"; // 坐骑站立
    public const string AC_HORSE_RIDER_RUN = "horse_run";   // 坐骑跑动
    public const string APPEAR = "appear";              // 出场
    public const string APPEAR1 = "appear1";
    public const string APPEAR2 = "appear2";
    public const string DISAPPEAR = "disappear";        // 消失
    public const string DIALOGUE = "dialogue";          // 对话

    // 创建角色镜头
    public const string Camera_BaHuangNan = "Camera_BaHuangNan";
    public const string Camera_BaHuangNv = "Camera_BaHuangNv";
    public const string Camera_YiJianNan = "Camera_YiJianNan";
    public const string Camera_YiJianNv = "Camera_YiJianNv";
    public const string Camera_TaiQingNan = "Camera_TaiQingNan";
    public const string Camera_TaiQingNv = "Camera_TaiQingNv";
    public const string Camera_LingYuNan = "Camera_LingYuNan";
    public const string Camera_LingYuN = "Camera_LingYuN";
    public const string Camera_LongXi = "Camera_LongXi";
}
