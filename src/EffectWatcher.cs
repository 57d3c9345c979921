using UnityEngine;

/// <summary>
/// Put on an effect that is shown again and again: ResetEffect replays its particle systems from
/// the start.
/// </summary>
public class EffectWatcher : MonoBehaviour
{
    public void ResetEffect()
    {
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Stop();
            systems[i].Clear();
            systems[i].time = 0f;
            systems[i].Play();
        }
    }
}
