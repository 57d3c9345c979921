/*
 * Holds feature on/off flags read from an XML resource tree for the current language version and
 * answers whether each feature is enabled. SetFunctionSwitchInfo fills a shared static dictionary,
 * and each Enable method except EnableRandomName reads one entry from it. Those readers treat a
 * missing entry, or any value other than the exact string "false", as enabled.
 */
using System;
using System.Collections.Generic;

public class FunctionSwitch
{
    private enum FUNCTION_SWITCH_ID : byte
    {
        NONE = 0,
        RIDE_DE_GENERATE = 1,
        CHANGE_NEW_JOB = 2,
        FA_BAO_STRENGTH = 3,        
        GUILD_DEVIL_DEMON_POOL = 5,
        RANK = 6
    }

    private static Dictionary<FUNCTION_SWITCH_ID, string> s_DicFunctionSwitch = new Dictionary<FUNCTION_SWITCH_ID, string>();
    public static bool EnableRank()
    {
        string value = string.Empty;
        if (s_DicFunctionSwitch.TryGetValue(FUNCTION_SWITCH_ID.RANK, out value))
        {
            // The comparison is case-sensitive, so "False" or "0" still leave the feature enabled.
            if (value == "false")
            {
                return false;
            }
        }
        return true;
    }
    public static bool EnableDevilDemonPool()
    {
        string value = string.Empty;
        if (s_DicFunctionSwitch.TryGetValue(FUNCTION_SWITCH_ID.GUILD_DEVIL_DEMON_POOL, out value))
        {
            if (value == "false")
            {
                return false;
            }
        }
        return true;
    }
    public const int NEW_JOB_ID = 4;
    public static bool EnableChangeNewJob()
    {
        string value = string.Empty;
        if (s_DicFunctionSwitch.TryGetValue(FUNCTION_SWITCH_ID.CHANGE_NEW_JOB, out value))
        {
            if (value == "false")
            {
                return false;
            }
        }
        return true;
    }
    public static bool EnableRideDegenerate()
    {
        string value = string.Empty;
        if (s_DicFunctionSwitch.TryGetValue(FUNCTION_SWITCH_ID.RIDE_DE_GENERATE, out value))
        {
            if (value == "false")
            {
                return false;
            }
        }
        return true;
    }
    public static bool EnableStrengthenFabao()
    {
        string value = string.Empty;
        if (s_DicFunctionSwitch.TryGetValue(FUNCTION_SWITCH_ID.FA_BAO_STRENGTH, out value))
        {
            if (value == "false")
            {
                return false;
            }
        }
        return true;
    }
    public static void SetFunctionSwitchInfo(XMLNode rootnode)
    {
        if (rootnode == null)
            return;

        string strNodePath = "Resources>0>FunctionSwitch>0>Language";
        XMLNodeList CountryNodeList = rootnode.GetNodeList(strNodePath);
        if (CountryNodeList == null)
            return;

        // Clearing happens only once the Language list exists, so a null root or a missing path
        // keeps the earlier switches. If no Language node matches the current version, the
        // dictionary stays empty and every switch reads as enabled.
        s_DicFunctionSwitch.Clear();
        string CountryType = string.Empty;
        string strFunctionSwtichState = string.Empty;
        string FunctionSwitchID = string.Empty;
        int nFunctionSwitchID = 0;
        string strCurLanguageVersion = Language.LanguageVersion.ToString();

        foreach (XMLNode CountryNode in CountryNodeList)
        {
            CountryType = CountryNode.GetValue("@Type");
            if (CountryType == strCurLanguageVersion)
            {
                XMLNodeList FunctionSwitchList = CountryNode.GetNodeList("Switch");
                // Returning here leaves the dictionary already cleared.
                if (FunctionSwitchList == null)
                    return;
                foreach (XMLNode FunctionNode in FunctionSwitchList)
                {
                    FunctionSwitchID = FunctionNode.GetValue("@ID");
                    // Non-numeric IDs are skipped. The byte cast keeps only the low byte in an
                    // unchecked context, so ID 262 is stored as 6 (RANK). A repeated ID overwrites
                    // the earlier value.
                    if (int.TryParse(FunctionSwitchID, out nFunctionSwitchID) == true)
                    {
                        strFunctionSwtichState = FunctionNode.GetValue("@Value");
                        s_DicFunctionSwitch[(FUNCTION_SWITCH_ID)(byte)nFunctionSwitchID] = strFunctionSwtichState;
                    }
                }
                // Only the first Language node whose Type matches is read.
                break;
            }
        }
    }

    /// <summary>
    /// Decided by the language version alone; the XML switches play no part.
    /// </summary>
    public static bool EnableRandomName()
    {
        if (Language.LanguageVersion == Language.LanguageType.China ||
         Language.LanguageVersion == Language.LanguageType.Taiwan)
        {
            return true;
        }
        return false;
    }
}
