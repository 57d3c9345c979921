//------------------------------------------------------
//        文件： AutoBroadcastInfoDataVo.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/AutoBroadcastInfoData.xls 文件中AutoBroadcastInfoData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class AutoBroadcastInfoDataVo : IConfigCompare
{
    /// <summary>
    /// This is the only key that ConfigCompare reads.
    /// </summary>
    public int mSceneMode;
    
    public int mMsgNums;
    
    public string[] mMsgArr;
    
    /// <summary>
    /// Two rows match when both are AutoBroadcastInfoDataVo with equal mSceneMode. mMsgNums and
    /// mMsgArr play no part, and null or another type returns false.
    /// </summary>
    public bool ConfigCompare(object other)
    {
        AutoBroadcastInfoDataVo vo = other as AutoBroadcastInfoDataVo;
        if (vo==null || vo.mSceneMode != mSceneMode)
        {
            return false;
        }
        
        return true;
    }
}
