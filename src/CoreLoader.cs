using System.Reflection;

/// <summary>
/// Loads the game library that the update bundle carries as bytes.
/// </summary>
public class CoreLoader
{
    /// <summary>
    /// Returns null when the bytes are not a loadable assembly.
    /// </summary>
    public static Assembly LoadDllFile(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }
        try
        {
            return Assembly.Load(bytes);
        }
        catch (System.Exception e)
        {
            LogSystem.LogWarning("CoreLoader::LoadDllFile ", e.Message);
            return null;
        }
    }
}
