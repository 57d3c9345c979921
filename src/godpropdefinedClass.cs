/*
 * Serializable pair of a key and a formula string; two records match by mKey.
 */
using System;

[Serializable]
public class godpropdefinedClass : IConfigCompare
{
    public string mKey;

    public string mFormula;

    public bool ConfigCompare(object obj)
    {
        godpropdefinedClass godpropdefinedClass = obj as godpropdefinedClass;

        if (godpropdefinedClass == null)
        {
            return false;
        }

        // Equals is called on this record's own mKey, so a null mKey here throws a
        // NullReferenceException.
        return mKey.Equals(godpropdefinedClass.mKey);
    }
}
