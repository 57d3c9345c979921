
/// <summary>
/// 特效配置的跟踪方式 (EffectControlEffectInfo.TrackType)
/// </summary>
public enum EffectControlEffectType
{
    Flying = 1,
    Attach = 2,
}
