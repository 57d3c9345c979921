/*
 * A popup view that shows an aura's name and description next to a world-space point.
 * OpenGloryAuraTips looks up the aura by id and creates the view if it is absent. It then passes
 * the data, position and up flag through CallViewFunc to OnCallGlory, which unpacks them and calls
 * RefreshData. The box is placed to the right of the point, above or below it, using a fixed
 * assumed size.
 */
using UnityEngine;

/// <summary>
/// 光环提示框
/// </summary>
public class GloryAuraTips : IView
{
    public GloryAuraTips()
        : base("GloryAuraTips")
    {
        this.isDefault = true;
        this.uiFlag = UIFlag.COMPLETE_HIDE;
    }

    public static void OpenGloryAuraTips(string id, Vector3 position, bool up = false)
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        GloryAuraUnit data = GuildCrossData.GetGloryAura(id);
        if (data == null)
        {
            return;
        }

        if (!GUIManager.HasView<GloryAuraTips>())
        {
            GUIManager.ShowView<GloryAuraTips>();
        }
        // The array must hold exactly these three values in this order, as OnCallGlory checks its
        // length and unboxes by index.
        GUIManager.CallViewFunc<GloryAuraTips>(OnCallGlory, new object[3] { data, position, up});
    }

    static void OnCallGlory(IView view, params object[] args)
    {
        if(args == null || args.Length != 3)
        {
            return;
        }

        GloryAuraUnit _data = args[0] as GloryAuraUnit;
        if(_data == null)
        {
            return;
        }
        Vector3 pos = (Vector3)args[1];
        bool bUp = (bool)args[2];

        GloryAuraTips gloryAuraTips = view as GloryAuraTips;
        if (gloryAuraTips != null)
        {
            gloryAuraTips.RefreshData(_data, pos, bUp);
        }
    }

    private UILabel name;
    private UILabel desc;

    private GloryAuraUnit data;

    private GameObject root;

    /// <summary>
    /// 宽度
    /// </summary>
    private float w = 300f;
    /// <summary>
    /// 高度
    /// </summary>
    private float h = 200f;

    public override void OnStart()
    {
        name = GetChild<UILabel>("offest/name");
        desc = GetChild<UILabel>("offest/desc");
        root = GetChild("offest");
    }

    public override void OnDestroy()
    {
        name = null;
        desc = null;
        data = null;
        root = null;
    }

    public void RefreshData(GloryAuraUnit _data, Vector3 position, bool up)
   {
        if(_data == null)
        {
            return;
        }
        data = _data;
        if(name != null)
        {
            name.text = TextManager.GetString(data.name);
        }
        if (desc != null)
        {
            desc.text = TextManager.GetString(data.desc);
        }
        RefreshPosition(position, up);
    }

    public override void OnHide()
    {
        data = null;
    }

    private void RefreshPosition(Vector3 position, bool up)
    {
        // For a local point of (0, 0), x becomes 175 (150 + 25), and y becomes -130 when up is
        // true or +130 otherwise.
        Vector3 pos = m_UIPrefab.transform.InverseTransformPoint(position);
        pos.x = pos.x + w / 2f + 25f;
        if (up)
        {
            pos.y = pos.y - h / 2f - 30f;
        }
        else
        {
            pos.y = pos.y + h / 2f + 30f;
        }
        if (root != null)
        {
            root.transform.localPosition = pos;
        }
    }
}
