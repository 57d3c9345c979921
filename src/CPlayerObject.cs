using System.IO;

/// <summary>
/// Another player in the scene (the own player is CRoleObject).
/// </summary>
public class CPlayerObject : CGameObject
{
    /// <summary>
    /// The dying sound of a player model: the model's name followed by "_die".
    /// </summary>
    public static string GetDieStr(string strModel)
    {
        if (string.IsNullOrEmpty(strModel))
        {
            return string.Empty;
        }
        return UtilTools.StringBuilder(Path.GetFileNameWithoutExtension(strModel), "_die");
    }

    /// <summary>
    /// The object as another player, or null.
    /// </summary>
    public static CPlayerObject CObjAsCPlayer(CGameObject obj)
    {
        return obj as CPlayerObject;
    }
}
