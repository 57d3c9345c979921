//------------------------------------------------------
//        文件： legend_god_matrix_lockList.cs (自动生成)
//        日期：17-04-2015 11:34
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/legend_god_matrix_lock.xls 文件中legend_god_matrix_lock表。
//-------------------------------------------------------


public class legend_god_matrix_lockList : BaseVoList
{
    /// <summary>
    /// Holds the legend_god_matrix_lockClass rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public legend_god_matrix_lockClass[] list;
    
    /// <summary>
    /// Assigns a new empty array, so code iterating list afterwards sees zero rows rather than a
    /// null reference.
    /// </summary>
    public override void Destroy()
    {
        list = new legend_god_matrix_lockClass[0];
    }
}
