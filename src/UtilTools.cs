using System;
using System.Collections.Generic;
using System.Globalization;
using com.dorlemex.chosen.structs;
using UnityEngine;

/// <summary>
/// The game's common helpers: text building and parsing, time and number formats, server
/// message values, model and effect set-up for the interface, small geometry.
/// </summary>
public class UtilTools
{
    static System.Random mRandom = new System.Random();

    #region text
    /// <summary>
    /// The arguments joined as they are; null adds nothing.
    /// </summary>
    public static string StringBuilder(params object[] args)
    {
        if (args == null)
        {
            return string.Empty;
        }
        string[] parts = new string[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            parts[i] = args[i] != null ? args[i].ToString() : null;
        }
        return string.Concat(parts);
    }

    public static bool isEmpty(string str)
    {
        return string.IsNullOrEmpty(str);
    }

    /// <summary>
    /// The pieces of the text between separators; no pieces for a null or empty text.
    /// </summary>
    public static string[] Split(string str, char separator, StringSplitOptions options = StringSplitOptions.None)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new string[0];
        }
        return str.Split(new char[] { separator }, options);
    }

    /// <summary>
    /// A grid of whole numbers, e.g. a map collision "1,1,1;0,1,0": rows split by ';', numbers
    /// by ','; short rows are padded with 0, unreadable pieces are 0.
    /// </summary>
    public static int[,] ParseInts(string str)
    {
        string[] rows = Split(str, ';', StringSplitOptions.RemoveEmptyEntries);
        string[][] parts = new string[rows.Length][];
        int cols = 0;
        for (int i = 0; i < rows.Length; i++)
        {
            parts[i] = Split(rows[i], ',');
            cols = Math.Max(cols, parts[i].Length);
        }
        int[,] values = new int[rows.Length, cols];
        for (int i = 0; i < rows.Length; i++)
        {
            for (int j = 0; j < parts[i].Length; j++)
            {
                values[i, j] = IntParse(parts[i][j].Trim(), 0);
            }
        }
        return values;
    }

    /// <summary>
    /// The pieces of a comma list, e.g. "60,120,180".
    /// </summary>
    public static string[] FormatStringDot(string str)
    {
        return Split(str, ',');
    }

    /// <summary>
    /// "key:number;key:number" into a table; pieces that are not "key:number" are skipped, a later
    /// key replaces an earlier one.
    /// </summary>
    public static Dictionary<string, int> FormatKeyNumber(string str)
    {
        return KeyNumbers(str, ';', false);
    }

    /// <summary>
    /// "key:number,key:number" into a table; a later key replaces an earlier one.
    /// </summary>
    public static Dictionary<string, int> FormatKeyNumberDot(string str)
    {
        return KeyNumbers(str, ',', false);
    }

    /// <summary>
    /// "key:number,key:number" into a table; the numbers of a repeated key add up.
    /// </summary>
    public static Dictionary<string, int> FormatKeyNumberDot2(string str)
    {
        return KeyNumbers(str, ',', true);
    }

    /// <summary>
    /// "scene:star,scene:star" into scene ids and their stars.
    /// </summary>
    public static Dictionary<int, int> FormatSceneKey(string str)
    {
        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (KeyValuePair<string, int> pair in KeyNumbers(str, ',', false))
        {
            int scene;
            if (int.TryParse(pair.Key, out scene))
            {
                result[scene] = pair.Value;
            }
        }
        return result;
    }

    static Dictionary<string, int> KeyNumbers(string str, char separator, bool bAdd)
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        string[] entries = Split(str, separator);
        for (int i = 0; i < entries.Length; i++)
        {
            string[] pair = entries[i].Split(':');
            int value;
            if (pair.Length != 2 || pair[0].Length == 0 || !int.TryParse(pair[1], out value))
            {
                continue;
            }
            int old;
            if (bAdd && result.TryGetValue(pair[0], out old))
            {
                value += old;
            }
            result[pair[0]] = value;
        }
        return result;
    }

    /// <summary>
    /// The value of the first link of a text, "[url=value]...[/url]"; empty when there is none.
    /// </summary>
    public static string GetUrlValue(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        int iStart = str.IndexOf("[url=", StringComparison.Ordinal);
        if (iStart < 0)
        {
            return string.Empty;
        }
        iStart += 5;
        int iEnd = str.IndexOf(']', iStart);
        return iEnd < 0 ? string.Empty : str.Substring(iStart, iEnd - iStart);
    }

    /// <summary>
    /// The part of a server text written for the language, "&lt;Language&gt;text&lt;/Language&gt;"; empty
    /// when the text has no part for it.
    /// </summary>
    public static string ResolveMoreLanguage(Language.LanguageType language, string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        string open = "<" + language.ToString() + ">";
        string close = "</" + language.ToString() + ">";
        int iStart = str.IndexOf(open, StringComparison.Ordinal);
        if (iStart < 0)
        {
            return string.Empty;
        }
        iStart += open.Length;
        int iEnd = str.IndexOf(close, iStart, StringComparison.Ordinal);
        return iEnd < 0 ? str.Substring(iStart) : str.Substring(iStart, iEnd - iStart);
    }

    /// <summary>
    /// The "ext" value of a sign-in token ("ext":"..."); empty when it has none.
    /// </summary>
    public static string ResolveToken(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            return string.Empty;
        }
        int iKey = token.IndexOf("\"ext\"", StringComparison.Ordinal);
        if (iKey < 0)
        {
            return string.Empty;
        }
        int iStart = token.IndexOf('"', token.IndexOf(':', iKey) + 1);
        int iEnd = iStart < 0 ? -1 : token.IndexOf('"', iStart + 1);
        return iEnd < 0 ? string.Empty : token.Substring(iStart + 1, iEnd - iStart - 1);
    }

    /// <summary>
    /// The file name of a path, without its folders.
    /// </summary>
    public static string SplictDirPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }
        int i = path.LastIndexOfAny(new char[] { '/', '\\' });
        return i < 0 ? path : path.Substring(i + 1);
    }
    #endregion

    #region numbers
    public static int IntParse(string str, int iDefault = 0)
    {
        int value;
        return int.TryParse(str, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value) ? value : iDefault;
    }

    /// <summary>
    /// A configuration number that may have decimals, made whole as type says.
    /// </summary>
    public static int IntParse(string str, LIST_CONST.IntParseType type)
    {
        double value;
        if (!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return 0;
        }
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    public static int StrToInt(string str)
    {
        return IntParse(str, 0);
    }

    public static long LongParse(string str, long lDefault = 0)
    {
        long value;
        return long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : lDefault;
    }

    public static float FloatParse(string str, float fDefault = 0f)
    {
        float value;
        return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fDefault;
    }

    /// <summary>
    /// "true"/"false" in any case, or "1"/"0".
    /// </summary>
    public static bool BoolParse(string str, bool bDefault = false)
    {
        if (str == "1") return true;
        if (str == "0") return false;
        bool value;
        return bool.TryParse(str, out value) ? value : bDefault;
    }

    /// <summary>
    /// Keeps one decimal, cutting the rest (12.34 gives 12.3).
    /// </summary>
    public static float GetFloatOneLast(float value)
    {
        return (float)(Math.Truncate((decimal)value * 10m) / 10m);
    }

    /// <summary>
    /// A number with its thousands grouped, "1,234,567".
    /// </summary>
    public static string ConvertNumber(long number)
    {
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A length of seconds as "HH:mm:ss".
    /// </summary>
    public static string TimeFormat(long seconds)
    {
        if (seconds < 0) seconds = 0;
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / GameDefine.Number.SECOND_FOR_1_HOUR, seconds % GameDefine.Number.SECOND_FOR_1_HOUR / GameDefine.Number.SECOND_FOR_1_MIN, seconds % GameDefine.Number.SECOND_FOR_1_MIN);
    }

    /// <summary>
    /// A length of seconds as "mm:ss" (minutes may pass 59).
    /// </summary>
    public static string TimeShortFormat(long seconds)
    {
        if (seconds < 0) seconds = 0;
        return string.Format("{0:00}:{1:00}", seconds / GameDefine.Number.SECOND_FOR_1_MIN, seconds % GameDefine.Number.SECOND_FOR_1_MIN);
    }

    /// <summary>
    /// A whole number from min up to, not including, max.
    /// </summary>
    public static int GetRandomIndex(int min, int max)
    {
        return max <= min ? min : mRandom.Next(min, max);
    }

    /// <summary>
    /// The same entries in a random order.
    /// </summary>
    public static List<T> GetRandomList<T>(List<T> list)
    {
        if (list == null)
        {
            return null;
        }
        List<T> result = new List<T>(list);
        for (int i = result.Count - 1; i > 0; i--)
        {
            int j = mRandom.Next(i + 1);
            T t = result[i];
            result[i] = result[j];
            result[j] = t;
        }
        return result;
    }
    #endregion

    #region vectors
    /// <summary>
    /// "x,y,z" as a vector; missing or unreadable parts are 0.
    /// </summary>
    public static Vector3 ParseVector3(string str)
    {
        Vector3 v;
        TryParseVector3(str, out v);
        return v;
    }

    /// <summary>
    /// True when the text is three numbers "x,y,z".
    /// </summary>
    public static bool TryParseVector3(string str, out Vector3 v)
    {
        v = Vector3.zero;
        string[] parts = Split(str, ',');
        float[] f = new float[3];
        bool ok = parts.Length == 3;
        for (int i = 0; i < parts.Length && i < 3; i++)
        {
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f[i]))
            {
                ok = false;
            }
        }
        v = new Vector3(f[0], f[1], f[2]);
        return ok;
    }

    /// <summary>
    /// "x,y,z,w" as a vector; missing or unreadable parts are 0.
    /// </summary>
    public static Vector4 ParseVector4(string str)
    {
        string[] parts = Split(str, ',');
        float[] f = new float[4];
        for (int i = 0; i < parts.Length && i < 4; i++)
        {
            f[i] = FloatParse(parts[i], 0f);
        }
        return new Vector4(f[0], f[1], f[2], f[3]);
    }

    /// <summary>
    /// The points of "x,y,z;x,y,z;..."; pieces that are not three numbers are skipped.
    /// </summary>
    public static List<Vector3> FormatStringVector3(string str)
    {
        List<Vector3> list = new List<Vector3>();
        string[] parts = Split(str, ';');
        for (int i = 0; i < parts.Length; i++)
        {
            Vector3 v;
            if (TryParseVector3(parts[i], out v))
            {
                list.Add(v);
            }
        }
        return list;
    }

    /// <summary>
    /// A ground rectangle: its centre "x,z", its turn in degrees (from +z toward +x) and its size
    /// "width,height"; missing or unreadable parts are 0.
    /// </summary>
    public static Rectangle2D ParseRect(string strPos, float fRot, string strSize)
    {
        string[] pos = Split(strPos, ',');
        string[] size = Split(strSize, ',');
        float x = pos.Length > 0 ? FloatParse(pos[0], 0f) : 0f;
        float z = pos.Length > 1 ? FloatParse(pos[pos.Length - 1], 0f) : 0f;
        float w = size.Length > 0 ? FloatParse(size[0], 0f) : 0f;
        float h = size.Length > 1 ? FloatParse(size[size.Length - 1], 0f) : 0f;
        return new Rectangle2D(new Vector2(x, z), fRot * Mathf.Deg2Rad, w, h);
    }

    /// <summary>
    /// The angle in degrees from from to to, counter-clockwise positive, in -180..180.
    /// </summary>
    public static float TwoVector2Angle(Vector2 from, Vector2 to)
    {
        float angle = Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x);
        angle *= Mathf.Rad2Deg;
        if (angle > 180f) angle -= 360f;
        if (angle < -180f) angle += 360f;
        return angle;
    }

    /// <summary>
    /// The point mirrored through the centre.
    /// </summary>
    public static Vector3 GetOppositePos(Vector3 pos, Vector3 center)
    {
        return center * 2f - pos;
    }

    /// <summary>
    /// The point on the ground from start toward target, as far from start as distanceTo is.
    /// </summary>
    public static Vector3 GetMapDestPos(Vector3 start, Vector3 target, Vector3 distanceTo)
    {
        Vector3 dir = target - start;
        dir.y = 0;
        if (dir.sqrMagnitude < 0.0001f)
        {
            return start;
        }
        float distance = MathUtils.Distance2D(start, distanceTo);
        return start + dir.normalized * distance;
    }

    /// <summary>
    /// A point on the ground around center, between min and max away.
    /// </summary>
    public static Vector3 GetRandomPos(Vector3 center, float min, float max)
    {
        float angle = (float)(mRandom.NextDouble() * Math.PI * 2);
        float radius = min + (float)mRandom.NextDouble() * (max - min);
        return new Vector3(center.x + Mathf.Cos(angle) * radius, center.y, center.z + Mathf.Sin(angle) * radius);
    }

    /// <summary>
    /// As GetRandomPos, on a spot the scene lets one stand on; the centre when none of a few
    /// tries is.
    /// </summary>
    public static Vector3 GetRandomPosAndCanStand(Vector3 center, float min, float max)
    {
        for (int i = 0; i < 10; i++)
        {
            Vector3 pos = GetRandomPos(center, min, max);
            if (GameScene.mainScene == null || GameScene.mainScene.IsValidForWalk(pos, 1))
            {
                return pos;
            }
        }
        return center;
    }

    /// <summary>
    /// The spot of a dropped box: column units to the side and row units ahead of center, turned
    /// with the dropper.
    /// </summary>
    public static Vector3 GetBoxObjectPos(Vector3 center, Quaternion rotation, int row, int column)
    {
        return center + rotation * new Vector3(column, 0f, row);
    }

    /// <summary>
    /// The position of the given scene in a config of ';'-separated entries "scene,..,..,..,x,z":
    /// true with (x, 0, z) when the scene has one.
    /// </summary>
    public static bool GetWorship(string strSceneId, string strConfig, out Vector3 pos)
    {
        pos = Vector3.zero;
        string[] entries = Split(strConfig, ';');
        for (int i = 0; i < entries.Length; i++)
        {
            string[] fields = entries[i].Split(',');
            if (fields.Length >= 6 && fields[0] == strSceneId)
            {
                pos = new Vector3(FloatParse(fields[4], 0f), 0f, FloatParse(fields[5], 0f));
                return true;
            }
        }
        return false;
    }
    #endregion

    #region server messages
    /// <summary>
    /// The value at index of a message as text, whatever its type (a format argument).
    /// </summary>
    public static string GetVarList(VarList args, int index)
    {
        Var v = args.GetVar(index);
        switch ((Var.VType)v.Type)
        {
            case Var.VType.VTYPE_BOOL: return v.GetBool().ToString();
            case Var.VType.VTYPE_INT: return v.GetInt().ToString();
            case Var.VType.VTYPE_INT64: return v.GetInt64().ToString();
            case Var.VType.VTYPE_FLOAT: return v.GetFloat().ToString(CultureInfo.InvariantCulture);
            case Var.VType.VTYPE_DOUBLE: return v.GetDouble().ToString(CultureInfo.InvariantCulture);
            case Var.VType.VTYPE_WIDESTR: return v.GetWideStr();
            case Var.VType.VTYPE_OBJECT: return v.GetObject().ToString();
        }
        return v.GetString();
    }

    /// <summary>
    /// Appends count values of src from start to dest.
    /// </summary>
    public static void CopyVarList(ref VarList src, ref VarList dest, int start, int count)
    {
        for (int i = start; i < start + count && i < src.GetCount(); i++)
        {
            dest.AddVar(src.GetVar(i).Clone());
        }
    }

    public static void PrintVarlist(string strTag, VarList args)
    {
        LogSystem.Log(strTag, " ", args != null ? args.ToString() : "null");
    }
    #endregion

    #region awards
    /// <summary>
    /// The entries of an award: with bValue first its experience (type Exp) and its capitals
    /// (type PropertyValue), both value awards; then its items, "id:count,id:count" (equipment:
    /// "id:quality", one piece).
    /// </summary>
    public static List<AwardItem> AwardVoToList(AwardVo vo, bool bValue)
    {
        List<AwardItem> list = new List<AwardItem>();
        if (vo == null)
        {
            return list;
        }
        if (bValue)
        {
            if (vo.Exp > 0)
            {
                list.Add(ValueAward(AwardItem.AwardType.Exp, "Exp", vo.Exp));
            }
            if (vo.CapitalValues != null)
            {
                foreach (KeyValuePair<string, int> pair in vo.CapitalValues)
                {
                    if (pair.Value > 0)
                    {
                        list.Add(ValueAward(AwardItem.AwardType.PropertyValue, pair.Key, pair.Value));
                    }
                }
            }
        }
        string[] entries = Split(vo.ItemList, ',');
        for (int i = 0; i < entries.Length; i++)
        {
            string[] pair = entries[i].Split(':');
            if (pair.Length < 1 || pair[0].Length == 0)
            {
                continue;
            }
            int amount = pair.Length > 1 ? IntParse(pair[1], 1) : 1;
            AwardItem item = new AwardItem();
            item.itemId = pair[0];
            item.name = pair[0];
            if (UtilsProp.GetTypeByItemId(pair[0]) == ItemInfo.Type.Equip)
            {
                item.type = AwardItem.AwardType.Equip;
                item.quality = amount;
                item.num = 1;
            }
            else
            {
                item.type = AwardItem.AwardType.Item;
                item.num = amount;
            }
            list.Add(item);
        }
        return list;
    }

    static AwardItem ValueAward(AwardItem.AwardType type, string id, int num)
    {
        AwardItem item = new AwardItem();
        item.type = type;
        item.isValue = true;
        item.itemId = id;
        item.name = id;
        item.num = num;
        return item;
    }
    #endregion

    #region loading
    /// <summary>
    /// Calls complete once every flag of loadStatus is set; the loaders call it after each file,
    /// so the last one to finish sets it off.
    /// </summary>
    public static void OnStringFileLoaded(Action complete, int iFileCount, bool[] loadStatus)
    {
        if (loadStatus == null)
        {
            return;
        }
        for (int i = 0; i < loadStatus.Length; i++)
        {
            if (!loadStatus[i])
            {
                return;
            }
        }
        if (complete != null)
        {
            complete();
        }
    }

    public static void QuitGame()
    {
        Application.Quit();
    }
    #endregion

    #region textures, models and effects of the interface
    /// <summary>
    /// Loads the texture (or material) at path into the widget.
    /// </summary>
    public static void SetMainTexture(UITexture tex, string path)
    {
        if (tex == null || string.IsNullOrEmpty(path))
        {
            return;
        }
        ResourceManager.LoadAsset(path, (VarStore args) =>
        {
            if (tex != null && args != null)
            {
                Texture t = args[0] as Texture;
                Material m = args[0] as Material;
                if (t != null)
                {
                    tex.mainTexture = t;
                }
                else if (m != null)
                {
                    tex.material = m;
                }
            }
        });
    }

    /// <summary>
    /// Loads the icon of the item into the widget.
    /// </summary>
    public static void SetItemTexture(UITexture tex, string itemId)
    {
        ItemInfo info = ItemManager.GetItemInfo(itemId);
        if (info != null)
        {
            SetMainTexture(tex, StringBuilder(ResourceDefine.IconItemPath, info.strPhoto));
        }
    }

    /// <summary>
    /// Puts the object and all below it on the layer.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Gives the materials of the model and its effects the interface's render queue (3000 and
    /// up) plus offset, so they draw among the widgets.
    /// </summary>
    public static void SetModelEffectRenderQueneByUI(GameObject go, int offset)
    {
        if (go == null)
        {
            return;
        }
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] != null)
                {
                    materials[j].renderQueue = UI_RENDER_QUEUE + offset;
                }
            }
        }
    }

    const int UI_RENDER_QUEUE = 3000;

    /// <summary>
    /// The highest depth of the widgets under the object, plus one.
    /// </summary>
    public static int CalculateMaxDepth(GameObject go)
    {
        int depth = 0;
        if (go != null)
        {
            UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
            for (int i = 0; i < widgets.Length; i++)
            {
                depth = Math.Max(depth, widgets[i].depth);
            }
        }
        return depth + 1;
    }

    /// <summary>
    /// Swaps the model's point-light shaders for their interface versions
    /// (ConstShaderDefine.ToChangeShaders to TargetChangeShaders, or to the given targets).
    /// </summary>
    public static void ChangeShader(GameObject go, string[] targets = null)
    {
        List<string> from = ConstShaderDefine.ToChangeShaders;
        IList<string> to = targets != null ? targets : ConstShaderDefine.TargetChangeShaders;
        SwapShaders(go, from, to);
    }

    /// <summary>
    /// Puts the interface versions of the shaders back to the scene ones.
    /// </summary>
    public static void RevertShader(GameObject go)
    {
        SwapShaders(go, ConstShaderDefine.TargetChangeShaders, ConstShaderDefine.ToChangeShaders);
    }

    static void SwapShaders(GameObject go, IList<string> from, IList<string> to)
    {
        if (go == null)
        {
            return;
        }
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                Material m = materials[j];
                if (m == null || m.shader == null)
                {
                    continue;
                }
                int index = from.IndexOf(m.shader.name);
                if (index >= 0 && index < to.Count)
                {
                    Shader shader = Shader.Find(to[index]);
                    if (shader != null)
                    {
                        m.shader = shader;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives every material of the model the shader and the colour.
    /// </summary>
    public static void ChangeShaderAndColor(GameObject go, string shaderName, Color color)
    {
        if (go == null)
        {
            return;
        }
        Shader shader = Shader.Find(shaderName);
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] == null)
                {
                    continue;
                }
                if (shader != null)
                {
                    materials[j].shader = shader;
                }
                materials[j].color = color;
            }
        }
    }

    /// <summary>
    /// Plays the effect again from its start.
    /// </summary>
    public static void ResetEffect(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Clear();
            particles[i].Play();
        }
        Animation[] animations = go.GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].Rewind();
            animations[i].Play();
        }
    }

    /// <summary>
    /// Hands an effect back to the pool it came from.
    /// </summary>
    public static void DestroyEffect(GameObject go)
    {
        CacheObjects.DestoryPoolObject(go);
    }

    /// <summary>
    /// Loads the effect (ResourceDefine.UIEffectPath + name) under parent with the scale and
    /// position, on the parent's layer, in the interface's render queue plus offset.
    /// </summary>
    public static void InstantiateUIEffect(Transform parent, string name, Vector3 scale, Vector3 pos, int offset = 1, Action<GameObject> callback = null)
    {
        if (parent == null || string.IsNullOrEmpty(name))
        {
            return;
        }
        LoadEffect(StringBuilder(ResourceDefine.UIEffectPath, name), parent, scale, pos, parent.gameObject.layer, offset, callback);
    }

    /// <summary>
    /// As InstantiateUIEffect on the given layer (-1: the parent's); false when there is nothing to
    /// load. The effect arrives through callback.
    /// </summary>
    public static bool InstantiateUIEffectLayer(Transform parent, string name, Vector3 scale, Vector3 pos = default(Vector3), Action<GameObject> callback = null, int layer = -1, int offset = 1)
    {
        if (parent == null || string.IsNullOrEmpty(name))
        {
            return false;
        }
        LoadEffect(StringBuilder(ResourceDefine.UIEffectPath, name), parent, scale, pos, layer < 0 ? parent.gameObject.layer : layer, offset, callback);
        return true;
    }

    /// <summary>
    /// An effect drawn over a widget (an item frame): as InstantiateUIEffectLayer, its render
    /// queue above the widget's depth.
    /// </summary>
    public static void InstantiateUIPanelEffect(Transform parent, UIWidget widget, string name, Vector3 scale, Vector3 pos, Action<GameObject> callback,
        int layer = -1, int offset = 1, int depthOffset = 1, bool bKeep = false)
    {
        if (parent == null || string.IsNullOrEmpty(name))
        {
            return;
        }
        int queue = offset + (widget != null ? widget.depth + depthOffset : 0);
        LoadEffect(StringBuilder(ResourceDefine.UIEffectPath, name), parent, scale, pos, layer < 0 ? parent.gameObject.layer : layer, queue, callback);
    }

    /// <summary>
    /// Loads the effect at its full path under parent, on the layer, in the scene's render queue.
    /// </summary>
    public static void InstantiateEffect(Transform parent, string path, Vector3 scale, Vector3 pos, int layer, Action<GameObject> callback = null)
    {
        if (parent == null || string.IsNullOrEmpty(path))
        {
            return;
        }
        LoadEffect(path, parent, scale, pos, layer, -1, callback);
    }

    static void LoadEffect(string path, Transform parent, Vector3 scale, Vector3 pos, int layer, int queueOffset, Action<GameObject> callback)
    {
        ResourceManager.LoadAsset(path, (VarStore args) =>
        {
            GameObject go = null;
            UnityEngine.Object prefab = args != null ? args[0] as UnityEngine.Object : null;
            // The parent may be gone by the time the effect arrives.
            if (prefab != null && parent != null)
            {
                go = CacheObjects.Instantiate(prefab) as GameObject;
                if (go != null)
                {
                    go.name = prefab.name;
                    go.transform.parent = parent;
                    go.transform.localPosition = pos;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = scale;
                    SetLayer(go, layer);
                    if (queueOffset >= 0)
                    {
                        SetModelEffectRenderQueneByUI(go, queueOffset);
                    }
                    go.SetActive(true);
                }
            }
            else if (prefab == null)
            {
                LogSystem.LogWarning("UtilTools::LoadEffect not found ", path);
            }
            ResourceManager.UnloadAsset(args);
            if (callback != null)
            {
                callback(go);
            }
        });
    }
    #endregion
}
