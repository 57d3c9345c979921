/*
 * Reads order fields from a billing text file. Init must run first to cache every line after the
 * first, and GetAppBillInfo then parses those cached lines by position.
 */
using System.IO;
using System.Collections.Generic;

public class FillOrderUtils 
{
    static List<string> mStringList = new List<string>();

    public struct AppBillInfo
    {
        public string account;
        public string playerName;
        public string serverId;
        public string productId;
        public string orderId;
        public string serial;
    }

    public static bool Init(string filePath)
    {
        mStringList.Clear();
        if (!File.Exists(filePath))
        {
            return false;
        }

        string[] arrLines = File.ReadAllLines(filePath);
        // Starts at 1, so the file's first line is skipped; mStringList is cleared even when the
        // file is missing.
        for (int i = 1; i < arrLines.Length; ++i)
        {
            mStringList.Add(arrLines[i]);
        }
        return true;
    }

    public static AppBillInfo GetAppBillInfo()
    {
        if (mStringList == null || mStringList.Count < 1)
        {
            return default(AppBillInfo);
        }

        AppBillInfo info = new AppBillInfo();

        // Lines are read as key=value in a fixed order, and Split('=')[1] keeps only the text
        // between the first and second '='.
        info.account = mStringList[0].Split('=')[1];
        info.playerName = mStringList[1].Split('=')[1];
        info.serverId = mStringList[2].Split('=')[1];
        info.productId = mStringList[3].Split('=')[1];
        info.orderId = mStringList[4].Split('=')[1];
        info.serial = mStringList[5].Split('=')[1];

        // Further lines continue the serial: "serial=AB CD" followed by "\tEF" gives "ABCDEF" once
        // spaces are removed.
        for (int i = 6; i < mStringList.Count; ++i)
        {
            info.serial += mStringList[i].Trim('\t');
        }

        info.serial = info.serial.Replace(" ", string.Empty);

        return info;
    }

   

}
