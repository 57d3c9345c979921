//------------------------------------------------------
//        文件： godpropdefinedList.cs (自动生成)
//        日期：17-04-2015 11:34
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/godpropdefined.xls 文件中godpropdefined表。
//-------------------------------------------------------


public class godpropdefinedList : BaseVoList
{
    /// <summary>
    /// Holds the godpropdefinedClass rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public godpropdefinedClass[] list;
    
    /// <summary>
    /// Replaces list with an empty array instead of null, so later loops over it run zero times.
    /// </summary>
    public override void Destroy()
    {
        list = new godpropdefinedClass[0];
    }
}
