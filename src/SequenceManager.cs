
/// <summary>
/// Plays the scripted scenes (CG): whether one is playing, stopping it, and the action player the
/// scenes use for the characters.
/// </summary>
public class SequenceManager
{
    private static SequenceManager mInstance;

    public delegate void PlayAction(CGameObject obj, string strAnimation, string strNextAnimation);

    public PlayAction PlayActionFunc;
    public bool isEditor = true;
    public bool isPlaying = false;

    public static SequenceManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SequenceManager();
        }
        return mInstance;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}
