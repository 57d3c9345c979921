/*
 * Holds one skill preview effect row: scale, radius, subtype, resource path, a 3D offset, and a UI
 * position and radius.
 */
using System;

[Serializable]
public class PreskilleffectDataVo : IConfigCompare
{
    public string mID;
    public float mPreScale;
    public float mPreRadius;
    public int mPreSubType;

    public string mResourcePath;

	public float mOffsetX;
	public float mOffsetY;
	public float mOffsetZ;

    public float mUiX;
    public float mUiY;

    public int mUiRadius;

    public bool ConfigCompare(object obj)
    {
        var info = obj as PreskilleffectDataVo;

        if (info == null)
        {
            return false;
        }

        // Matching is ordinal string equality on mID, so IDs that differ only in case count as
        // different rows.
        return this.mID.Equals(info.mID);
    }
}
