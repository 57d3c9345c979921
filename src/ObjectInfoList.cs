/// <summary>
/// An NPC table (npc, function npc, trap npc) of ObjectInfo rows.
/// </summary>
public class ObjectInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public ObjectInfo[] list;

    public override void Destroy()
    {
        list = new ObjectInfo[0];
    }
}
