/*
 * Wraps function-button GameObjects with their click callbacks and with per-type settings loaded
 * from the FunctionButtonConfig XML. FunctionButtonData.Init has to finish before buttons are
 * built, since each constructor copies its index, lock type and spe flag from the loaded table
 * once. Buttons sort by that index through CompareTo. A click is routed by asking each button
 * whether the sender is its own GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

public class FunctionButtonObject : IComparable<FunctionButtonObject>
{
    private FunctionButtonType type;

    private int index;

    private OnFunctionButtonClick action;

    private GameObject go;

    private FunctionType lockType = FunctionType.Max;

    private bool spe;

    /// <summary>
    /// A type missing from the config logs a warning and keeps index 0, lockType Max and spe false.
    /// </summary>
    public FunctionButtonObject(FunctionButtonType _type, OnFunctionButtonClick _callback, GameObject _go)
    {
        type = _type;
        action = _callback;
        go = _go;
        FunctionButtonData fData = FunctionButtonData.GetFunctionButtonData(_type);
        if (fData == null)
        {
            LogSystem.LogWarning("FunctionButtonConfig.xml 没有配置该信息----->", _type.ToString());
        }
        else
        {
            index = fData.index;
            lockType = fData.lockType;
            spe = fData.spe;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
    }

    public FunctionType LockType
    {
        get
        { 
            return lockType;
        }
    }

    public bool Spe
    {
        get
        {
            return spe;
        }
    }

    public void SetActive(bool result)
    {
        if (go != null)
        {
            go.SetActive(result);
        }
    }

    public void SetLocalPosition(Vector3 position)
    {
        if (go != null)
        {
            go.transform.localPosition = position;
        }
    }

    /// <summary>
    /// Returns true whenever sender is this button's object, even with no callback, so a caller can
    /// stop at the first button that claims the click; after Dispose it returns false.
    /// </summary>
    public bool OnClick(GameObject sender)
    {
        if (go != null && go == sender)
        {
            if (action != null)
                action(type);
            return true;
        }
        return false;
    }

    public void Dispose()
    {
        action = null;
        go = null;
    }

    #region IComparable<FunctionButtonObject> Member

    /// <summary>
    /// Orders buttons by ascending configured index; equal indexes compare as equal, leaving their
    /// relative order to the sort.
    /// </summary>
    public int CompareTo(FunctionButtonObject data)
    {
        return index.CompareTo(data.Index);
    }

    #endregion
}
#region config
public class FunctionButtonData
{
    public int type;

    public int index;

    public FunctionType lockType = FunctionType.Max;

	
	 public bool spe;

    private static Dictionary<int, FunctionButtonData> FunctionButtonDatas = new Dictionary<int, FunctionButtonData>();

    /// <summary>
    /// Loads the config asynchronously and calls callback both on success and when the asset is
    /// missing; a missing asset leaves earlier entries, since the table is cleared only after a
    /// successful load.
    /// </summary>
    public static void Init(Action callback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath,"FunctionButtonConfig"), false, delegate(VarStore args)
        {
            TextAsset bytes = args[0] as TextAsset;
            if (bytes == null)
            {
                LogSystem.LogWarning("FunctionButtonData::FunctionButtonConfig data Error!!");
                if (callback != null)
                    callback();
                return;
            }
            FunctionButtonDatas.Clear();
            TbXmlDocument doc = TbXml.Load(bytes.bytes);

            var root = doc.docNode;
            var listNodes = root.GetNodes("Object/Property");
            if (listNodes != null)
            {
                // Each Property node under Object adds one entry keyed by ID; Dictionary.Add
                // throws on a repeated ID, ending the handler before the asset is unloaded and the
                // callback runs.
                foreach (var item in listNodes)
                {
                    FunctionButtonData data = new FunctionButtonData();
                    data.type = item.GetIntValue("ID");
                    data.index = item.GetIntValue("Index");
                    data.lockType = (FunctionType)item.GetIntValue("Lock");
					data.spe= item.GetBooleanValue("Spe");
                    FunctionButtonDatas.Add(data.type, data);
                }
            }
            ResourceManager.UnloadAsset(args);
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Returns null for any type with no config entry.
    /// </summary>
    public static FunctionButtonData GetFunctionButtonData(FunctionButtonType type)
    {
        if (FunctionButtonDatas == null)
            return null;
        FunctionButtonData data = null;
        FunctionButtonDatas.TryGetValue((int)type, out data);
        return data;
    }
}
#endregion
