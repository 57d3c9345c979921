/// <summary>
/// Values of an object's CantMove property (CGameObject.mCantMove).
/// </summary>
public enum MoveType
{
    MT_CAN_NOT = 1,
}
