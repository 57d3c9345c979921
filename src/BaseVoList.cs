using UnityEngine;

/// <summary>
/// Base of the generated config tables (*List) that ConfigManager caches by path. Each GetVoList
/// calls Reset; TimerCheckClear drops a table that Check finds unused for LIFE_TIME seconds.
/// </summary>
public class BaseVoList : ScriptableObject
{
    // 表格闲置多久后释放（秒）
    public const float LIFE_TIME = 300f;

    // Last use; below zero until the first Reset or Check starts the clock.
    private float mLastUseTime = -1f;

    public void Reset()
    {
        mLastUseTime = Time.realtimeSinceStartup;
    }

    public bool Check(float curtime)
    {
        if (mLastUseTime < 0f)
        {
            mLastUseTime = curtime;
            return false;
        }
        return curtime - mLastUseTime > LIFE_TIME;
    }

    public virtual void Destroy()
    {
    }
}
