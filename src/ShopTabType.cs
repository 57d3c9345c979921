/// <summary>
/// The tabs ShopUIPanel is opened at (its argument names one), in the order of its tab buttons.
/// </summary>
public enum ShopTabType
{
    Item_Rechage = 0,       //充值
    Item_GiftPackage = 1,   //礼包
    Item_Consumption = 2,   //消耗品
    Item_Material = 3,      //材料
    Item_Ride = 4,          //坐骑
}
