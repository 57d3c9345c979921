using UnityEngine;

/// <summary>
/// The animation config of a model ("Config/AnimationInfos/..."): each action's name and the path
/// of its clip.
/// </summary>
public class AnimationProxyInfo : ScriptableObject
{
    public AnimationProxy.AnimationInfo[] mAnimations;
}
