/// <summary>
/// Who says a line of a task dialogue (the dialogue config's Type): an NPC or the player.
/// </summary>
public enum TASK_DIALOG_TYPE
{
    TDT_NPC = 0,
    TDT_PLAYER = 1,
}
