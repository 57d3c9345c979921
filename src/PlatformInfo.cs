public class PlatformInfo
{

    /// <summary>
    /// 客户端的系统类型
    /// </summary>
    public enum OsType
    {
        Default = 0,
        ios,
        android,
        wp,
        Pc
    }

    public PlatformInfo()
    {
    }

   


    public static int GetCurPlatform()
    {
        int result = 0;

#if UNITY_ANDROID

            result = (int)OsType.android;
#elif UNITY_IPHONE
        result = (int)OsType.ios;
#elif UNITY_WP
        result = (int)OsType.wp;
#else
        result = (int)OsType.Pc;
#endif

        return result;
    }

    public static string GetPlatformSprite(int osType)
    {
        string sprite = string.Empty;
        if (osType == (int)OsType.ios)
        {
            sprite = "ios";
        }
        else if (osType == (int)OsType.android)
        {
            sprite = "anzhuo";
        }
        else if (osType == (int)OsType.wp)
        {
            sprite = "wp";
        }

        return sprite;
    }
}
