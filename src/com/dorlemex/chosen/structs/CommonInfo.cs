/*
 * A serializable record holding one string, mstrCommonBundle, for Unity and .NET serialization.
 */
using System;

namespace com.dorlemex.chosen.structs
{
  [Serializable]
  public class CommonInfo
  {
    [UnityEngine.SerializeField]
    public string mstrCommonBundle;
  }
}
