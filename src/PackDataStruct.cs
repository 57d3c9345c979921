/*
 * Item and its subclass PackItemInfo hold one inventory entry as plain public fields, which the
 * package data code fills from server view objects. Item carries identity, count and icon path.
 * PackItemInfo adds the pack the entry sits in, its slot index, equipment and rune values, and a
 * numeric type code. Both offer a field-by-field Clone, and PackItemInfo.Clear puts an entry back
 * to defaults so a slot can be refilled in place.
 */
using UnityEngine;

public class Item
{
    public string uniqueId = string.Empty;
    public string itemId = string.Empty;
    public int quality;
    public int stackNumber;
    public bool isSelected;
    public object additional;

    public string _iconPath = string.Empty;
    /// <summary>
    /// The setter writes the backing field only when the value differs, and the getter returns that
    /// field unchanged.
    /// </summary>
    public virtual string iconPath
    {
        get { return _iconPath; }
        set
        {
            if (_iconPath != value)
            {
                _iconPath = value;
            }
        }
    }

    public Item()
    {
    }

    /// <summary>
    /// Copies each field one by one. Because additional is an object reference, the clone and the
    /// source share the same attached info object.
    /// </summary>
    public Item Clone()
    {
        return new Item()
        {
            uniqueId = this.uniqueId,
            itemId = this.itemId,
            quality = this.quality,
            stackNumber = this.stackNumber,
            isSelected = this.isSelected,
            additional = this.additional,
            _iconPath = this._iconPath
        };
    }
}

public class PackItemInfo : Item
{
    public string itemType = string.Empty;
    /// <summary>
    /// Stays -1 until FetchPackData resolves the item, and is then set to the view ID of the pack
    /// holding it.
    /// </summary>
    public int itemTag = -1;
    public int viewid = -1;

    public int addPackage;
    public string modifyPackage = string.Empty;
    public int redPackage;
    public int redStageLevel;
    public int redStarLevel;
    public int battleAbility;
    public int itemCode;
    public int endTime;
    /// <summary>
    /// Slot key of this entry in its pack's item dictionary.
    /// </summary>
    public int index;

    public PackItemInfo()
    {
    }

    /// <summary>
    /// Declared with new, so it hides Item.Clone instead of overriding it. A PackItemInfo reached
    /// through an Item reference runs Item.Clone and gets back a plain Item.
    /// </summary>
    public new PackItemInfo Clone()
    {
        return new PackItemInfo()
        {
            uniqueId = this.uniqueId,
            itemId = this.itemId,
            quality = this.quality,
            stackNumber = this.stackNumber,
            isSelected = this.isSelected,
            additional = this.additional,
            _iconPath = this._iconPath,
            viewid = this.viewid,
            itemType = this.itemType,
            itemTag = this.itemTag,
            addPackage = this.addPackage,
            modifyPackage = this.modifyPackage,
            redPackage = this.redPackage,
            redStageLevel = this.redStageLevel,
            redStarLevel = this.redStarLevel,
            battleAbility = this.battleAbility,
            itemCode = this.itemCode,
            endTime = this.endTime,
            index = this.index,
        };
    }

    ~PackItemInfo()
    {
    }

    /// <summary>
    /// Resets fields to defaults, and that includes setting index to 0, so callers that reuse an
    /// entry must set index again afterwards.
    /// </summary>
    public void Clear()
    {
        uniqueId = string.Empty;
        itemId = string.Empty;
        itemType = string.Empty;
        quality = 0;
        stackNumber = 0;
        isSelected = false;
        additional = 0;
        _iconPath = string.Empty;
        itemTag = -1;

        addPackage = 0;
        modifyPackage = string.Empty;
        battleAbility = 0;
        itemCode = 0;
        endTime = 0;
        index = 0;
    }

    /// <summary>
    /// Only the setter is overridden, so reads still go through Item's getter.
    /// </summary>
    public override string iconPath
    {
        set
        {
            if (_iconPath != value)
            {

                base.iconPath = value;
            }
        }
    }

    public void Destroy()
    {
    }
}
