using UnityEngine;

/// <summary>
/// The platform SDK's Unity calls.
/// </summary>
public class DorbeBex
{
    private static DorbeBex mInstance = null;

    public static DorbeBex getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new DorbeBex();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Opens a web page (the anti-addiction page of the settings).
    /// </summary>
    public void U3DOpenURL(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
}
