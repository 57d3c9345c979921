/*
 * Looks up inscription configuration tables loaded through ConfigManager and keeps two fixed name
 * tables for effects and equipment slots. Each lookup casts the loaded list to its concrete type
 * and scans it in order for the first match. When the list is missing, has the wrong type or holds
 * no match, the lookup logs a warning and returns null, or -1 for the pack id. The class is
 * stateless apart from the shared equipNames array, whose slot 1 depends on the role's job.
 */
using UnityEngine;
using System;

public class InscriptionDataManager
{
    /// <summary>
    /// Index 0 is "None", so meaningful entries start at index 1.
    /// </summary>
    public static readonly string[] effectNames = new string[] { "None", "UI_fenghun1(Clone)", "UI_fenghun2(Clone)", "UI_fenghun3(Clone)", "UI_fenghun4(Clone)" };
    /// <summary>
    /// Slot 0 is "None". Slot 1 is rewritten by GetEquipNamesByJob, and slots 2 through 10 stay
    /// fixed.
    /// </summary>
    private static readonly string[] equipNames = new string[] { "None","jian_1" , "xianglian_1" , "jiezhi_1" , "huwan_1" , "pifeng_1" , "toukui_1" , "shangyi_1" , "yaodai_1" , "kuzi_1" , "xiezi_1" };

    public InscriptionDataManager()
    {
    }

    public static string[] GetEquipNamesByJob()
    {
        // The shared static array is changed in place and returned as is, so every caller holding
        // it sees the latest job's value in slot 1. With no role, or a job outside 1 to 4, slot 1
        // keeps whatever was written last; at first that is the initial value, which job 2 also
        // writes.
        if (ObjectManager.mRole != null)
        {
            switch (ObjectManager.mRole.job)
            {
                case 1:
                    {
                        equipNames[1] = "qiang_1";
                        break;
                    }
                case 2:
                    {
                        equipNames[1] = "jian_1";
                        break;
                    }
                case 3:
                    {
                        equipNames[1] = "zhang_1";
                        break;
                    }
                case 4:
                    {
                        equipNames[1] = "nu_1";
                        break;
                    }
            }
        }
        return equipNames;
    }

    public static Open_suit_consumeDataVo GetOpenSuitConsumeDataVoByID(string id)
    {
        // The `as` cast yields null when the loaded list has a different type, and that case falls
        // through to the warning.
        Open_suit_consumeDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_INSCRIPTION_SUIT_OPEN) as Open_suit_consumeDataList;
        if (list != null)
        {
            Open_suit_consumeDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int i = 0; i < vos.Length; i++)
                {
                    // IDs are compared exactly with string Equals. The first matching row wins if
                    // an ID is repeated.
                    if (vos[i].ID.Equals(id))
                        return vos[i];
                }
            }
        }
        LogSystem.LogWarning("InscriptionDataManager::GetOpenSuitConsumeDataVoByID Error : id = ", id);
        return null;
    }

    public static InscriptionDataVo GetInscriptionConfigByID(string Id)
    {
        InscriptionDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_INSCRIPTION) as InscriptionDataList;
        if (list != null)
        {
            InscriptionDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int i = 0; i < vos.Length; i++)
                {
                    if (vos[i].ID.Equals(Id))
                        return vos[i];
                }
            }
        }
        LogSystem.LogWarning("InscriptionDataManager::GetInscriptionConfigByID Error : id = ", Id);
        return null;
    }

    /// <summary>
    /// A row matches only when suit type, piece count and level all match. Its PackId is returned,
    /// or -1 when no row matches.
    /// </summary>
    public static int GetInscriptionSuitPackID(int SuitType, int SuitNum, int lv)
    {
        Inscription_suitDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_INSCRIPTION_SUIT) as Inscription_suitDataList;
        if (list != null)
        {
            Inscription_suitDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int i = 0; i < vos.Length; i++)
                {
                    if (vos[i].SuitType.Equals(SuitType) && vos[i].SuitNum.Equals(SuitNum) && vos[i].SuitLevel.Equals(lv))
                        return vos[i].PackId;
                }
            }
        }
        LogSystem.LogWarning("InscriptionDataManager::GetInscriptionConfigByID Error : id = ", SuitType);
        return -1;
    }

    public static Strength_configDataVo GetInscriptionStrengthenInfo(string ID)
    {
        Strength_configDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_INSCRIPTION_STRENGTHEN) as Strength_configDataList;
        if (list != null)
        {
            Strength_configDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int i = 0; i < vos.Length; i++)
                {
                    if (vos[i].ID.Equals(ID))
                        return vos[i];
                }
            }
        }
        LogSystem.LogWarning("InscriptionDataManager::GetInscriptionConfigByID Error : id = ", ID);
        return null;
    }

    /// <summary>
    /// Rows are matched on BasePack, not on an ID. The first row whose BasePack equals val is
    /// returned.
    /// </summary>
    public static Add_grow_packDataVo GetInscriptionpack(int val)
    {
        Add_grow_packDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_INSCRIPTION_ADDGROWPACK) as Add_grow_packDataList;
        if (list != null)
        {
            Add_grow_packDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int i = 0; i < vos.Length; i++)
                {
                    if(vos[i].BasePack .Equals(val))
                      return vos[i];
                }
            }
        }
        LogSystem.LogWarning("InscriptionDataManager::GetInscriptionConfigByID Error : id = ", val);
        return null;
    }
}
