/*
 * Minimap entry for a normal NPC that works like MapBufferData. While the NPC is dead its icon is
 * hidden and, when the record's countDown is positive, a cloned label counts down under a timer
 * keyed by class name and object ID. Init clones the shared label once and passes the record's
 * position and dead flag to the base with camp 0. Update replaces the record before calling the
 * base update, and Dispose destroys the label and stops the timer.
 */
using System;

using UnityEngine;

public class MapNormalNpcData : MapObjectData
{
    private MapData.NormalNpcData buff;

    private UILabel time;

    public MapNormalNpcData(MapData.MapConfigData _config, UISprite _sp)
        : base(_config, _sp)
    { }

    /// <summary>
    /// Returns the record's config, or empty before Init; MapData.GetMapObjectSpriteName does not
    /// read it for NORMALNPC, which gets a fixed name.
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
    /// The label is cloned only when none exists yet; a null record skips the base initialisation
    /// and leaves only the label clone.
    /// </summary>
    public void Init(UILabel _lbl, MapData.NormalNpcData _buff)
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
            base.Init(this.buff.x, this.buff.z, 0, this.buff.dead, this.buff.objectID, MapData.GVGObjTypes.GVG_OBJ_TYPE_NORMALNPC);
    }

    public bool Update(MapData.NormalNpcData _buff)
    {
        this.buff = _buff;
        return base.Update(this.buff.x, this.buff.z, 0, this.buff.dead);
    }

    /// <summary>
    /// Same state switch as in MapBufferData. A dead flag of 1 hides the icon and may start the
    /// countdown. Any other value restores the looked-up icon, hides the label and stops the timer.
    /// Always returns true.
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
                    // The label takes the icon's position, so the countdown appears where the icon
                    // was.
                    this.time.transform.localPosition = this.sp.transform.localPosition;
                    TimerManager.AddTimerCount("MapNormalNpcData->" + this.objectID, this.buff.countDown, this.RefreshCountDown);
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
                    TimerManager.DestroyTimer("MapNormalNpcData->" + this.objectID);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Timer callback: sets the text for a positive count and hides the label at zero or below.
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

    /// <summary>
    /// Base cleanup runs first, and the timer is stopped even when no label was ever cloned.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        if (this.time != null)
        {
            DestroyUtils.GameDestory(this.time.gameObject);
            this.time = null;
        }
        TimerManager.DestroyTimer("MapNormalNpcData->" + this.objectID);
    }
}
