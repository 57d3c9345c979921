using UnityEngine;

/// <summary>
/// Plays a sound of the sounds table from a scene object when it starts. SoundControl sets
/// PlayObjectAudio to its own player when it wakes.
/// </summary>
public class SceneSoundPlay : MonoBehaviour
{
    public delegate bool PlayObjectAudioFunc(GameObject oSource, string strAudioId);

    public static PlayObjectAudioFunc PlayObjectAudio;

    public string strAudioId;

    void Start()
    {
        if (PlayObjectAudio != null && !string.IsNullOrEmpty(strAudioId))
        {
            PlayObjectAudio(gameObject, strAudioId);
        }
    }
}
