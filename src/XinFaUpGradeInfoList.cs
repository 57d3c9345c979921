//------------------------------------------------------
//        文件： XinFaUpGradeInfoList.cs (自动生成)
//        日期：17-04-2015 11:40
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/XinFaUpGradeInfo.xls 文件中XinFaUpGradeInfo表。
//-------------------------------------------------------


public class XinFaUpGradeInfoList : BaseVoList
{
    /// <summary>
    /// Holds the XinFaUpGradeInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public XinFaUpGradeInfo[] list;
    
    /// <summary>
    /// Clears the rows by assigning an empty array, so list is never left null by this call.
    /// </summary>
    public override void Destroy()
    {
        list = new XinFaUpGradeInfo[0];
    }
}
