
/// <summary>
/// 容器视图号：主背包为10 (DataViewRecordNameDefine.PackDataViewId)
/// </summary>
public enum CacheFile
{
    Barrack = 10,
}
