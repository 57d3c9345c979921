/// <summary>
/// Constants of the task dialogue: the panels' uiFlag depth band, the jobs and the sex.
/// </summary>
public class DefineConst
{
    //uiFlag
    public const int UI_TYPE_NONE = 0;
    public const int UI_TYPE_BLACK = 2;
    public const int UI_TYPE_TASK_FINISH = 3;

    //职业
    public const int CONST_SOLDIER = 1;     //枪
    public const int CONST_TAOIST = 2;      //剑
    public const int CONST_MAGE = 3;        //杖
    public const int CONST_SHAMEN = 4;      //弓
    public const int CONST_LONGXIAODAO = 5; //刀

    //性别
    public const int CONST_MALE = 1;
}
