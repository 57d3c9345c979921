/*
 * Minimap entry for a buff pickup. While the buff is dead it hides its icon and shows a countdown
 * label driven by a named timer. Init keeps the BufferData, clones the shared label once and
 * passes position and dead flag to the base. Each later Update swaps in the new BufferData before
 * the base update, so OnlySetSurvivr reads the current countDown. Dispose destroys the cloned
 * label and stops the timer.
 */
using System;

using UnityEngine;

public class MapBufferData : MapObjectData
{
    private MapData.BufferData buff;

    private UILabel time;

    public MapBufferData(MapData.MapConfigData _config, UISprite _sp)
        : base(_config, _sp)
    { }

    /// <summary>
    /// Config string of the current BufferData, which MapData.GetMapObjectSpriteName hands to
    /// NPCManager to get the icon; empty before Init.
    /// </summary>
    public string BuffID
    {
        get
        {
            if (this.buff == null)
                return string.Empty;
            return this.buff.config;
        }
    }

    /// <summary>
    /// The label is cloned only on the first call with a non-null label. Camp is passed as 0 and
    /// the type is always BUFF, and a null record skips the base Init.
    /// </summary>
    public void Init(UILabel _lbl, MapData.BufferData _buff)
    {
        this.buff = _buff;
        if (_lbl != null && this.time == null)
        {
            this.time = UnityEngine.Object.Instantiate(_lbl) as UILabel;
            this.time.transform.parent = _lbl.transform.parent;
            this.time.transform.localScale = Vector3.one;
            this.time.gameObject.SetActive(false);
        }
        if (this.buff != null)
            base.Init(this.buff.x, this.buff.z, 0, this.buff.dead, this.buff.objectID, MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF);
    }

    public bool Update(MapData.BufferData _buff)
    {
        this.buff = _buff;
        return base.Update(this.buff.x, this.buff.z, 0, this.buff.dead);
    }

    /// <summary>
    /// A dead flag of 1 hides the icon and, if a label exists and countDown is positive, puts the
    /// label on the icon and starts a count timer of countDown ticks. Any other value sets the icon
    /// from the sprite-name lookup, hiding it when the name is empty, then hides the label and
    /// stops the timer. Returns true in every case.
    /// </summary>
    protected override bool OnlySetSurvivr(int _dead)
    {
        this.dead = _dead;
        if (this.sp != null)
        {
            if (this.dead == 1)
            {
                if (this.sp.gameObject.activeSelf)
                    this.sp.gameObject.SetActive(false);
                if (this.time != null && this.buff.countDown > 0)
                {
                    if (!this.time.gameObject.activeSelf)
                        this.time.gameObject.SetActive(true);
                    this.time.transform.localPosition = this.sp.transform.localPosition;
                    // The key is the class name plus the object ID, the same key used to stop the
                    // timer here and in Dispose.
                    TimerManager.AddTimerCount("MapBufferData->" + this.objectID, this.buff.countDown, this.RefreshCountDown);
                }
            }
            else
            {
                string spriteName = MapData.GetMapObjectSpriteName(this);
                if (!string.IsNullOrEmpty(spriteName))
                {
                    this.sp.spriteName = spriteName;
                    this.sp.MakePixelPerfect();
                    if (!this.sp.gameObject.activeSelf)
                        this.sp.gameObject.SetActive(true);
                }
                else
                {
                    if (this.sp.gameObject.activeSelf)
                        this.sp.gameObject.SetActive(false);
                }
                if (this.time != null)
                {
                    if (this.time.gameObject.activeSelf)
                        this.time.gameObject.SetActive(false);
                    TimerManager.DestroyTimer("MapBufferData->" + this.objectID);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Timer callback: shows the remaining count as text through GameDefine.ConvertSecsToMinute and
    /// hides the label once the count is zero or below.
    /// </summary>
    private void RefreshCountDown(int count, params object[] args)
    {
        if (this.time != null)
        {
            if (count > 0)
            {
                this.time.text = GameDefine.ConvertSecsToMinute(count);
            }
            else
                this.time.gameObject.SetActive(false);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        if (this.time != null)
        {
            DestroyUtils.GameDestory(this.time.gameObject);
            this.time = null;
        }
        TimerManager.DestroyTimer("MapBufferData->" + this.objectID);
    }
}
