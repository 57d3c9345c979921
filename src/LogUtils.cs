using UnityEngine;

/// <summary>
/// The on-screen log view that StartGuide adds when the log switch (NGUIDebug.miOpenLog) is 1 to
/// 3. The log itself goes through LogSystem; this object only marks that the view is on.
/// </summary>
public class LogUtils : MonoBehaviour
{
}
