//------------------------------------------------------
//        文件： legend_god_matrix_orderList.cs (自动生成)
//        日期：17-04-2015 11:34
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/legend_god_matrix_order.xls 文件中legend_god_matrix_order表。
//-------------------------------------------------------


public class legend_god_matrix_orderList : BaseVoList
{
    /// <summary>
    /// Holds the legend_god_matrix_orderClass rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public legend_god_matrix_orderClass[] list;
    
    /// <summary>
    /// Swaps in a fresh empty array rather than null, so list stays non-null and any later loop
    /// over it does nothing.
    /// </summary>
    public override void Destroy()
    {
        list = new legend_god_matrix_orderClass[0];
    }
}
