/*
 * Holds one sound row: a resource path plus AudioSource-style settings such as priority, volume,
 * pitch, distances, rolloff, loop and bypass flags, matched by strID.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundsDataVo : IConfigCompare
{
    /// <summary>
    /// HideInInspector only hides the field in the editor; it is still serialized.
    /// </summary>
    [HideInInspector]
    public string strID = string.Empty;
    public string strResPath = string.Empty;
    /// <summary>
    /// These initial values hold unless loaded data overwrites them; 128 matches Unity's default
    /// AudioSource priority.
    /// </summary>
    public int Priority = 128;
    public float Volume = 1f;
	public float Pitch = 1  ;
	public float DopplerLevel = 1;
	public int MinDistance = 10;
	public int MaxDistance = 500;
	public int Type;
	public int index;
	public bool Mute ;
	public bool ByPassEffects = false;
	public bool ByPassListenerEffects = false;
	public bool ByReverbZones = false;
	public bool Loop = false;
	public AudioRolloffMode RolloffModel = AudioRolloffMode.Logarithmic;
	public int PanLevel;
	public float Spread = 0;
	public float Pan2d = 0;
    public bool ConfigCompare(object obj)
    {
        SoundsDataVo vo = obj as SoundsDataVo;
        if (vo == null)
        {
            return false;
        }
        return this.strID.Equals(vo.strID);
    }
}
