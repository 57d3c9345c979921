// Stand-in for FXMaker's NcDuplicator, which spawns copies of an effect object. Callers only look
// for it (an effect that has one is not replayed); nothing is duplicated here.
using UnityEngine;

public class NcDuplicator : MonoBehaviour
{
}
