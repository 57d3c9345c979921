/*
 * Adds nothing to ItemInfo; it is a separately named serializable subtype.
 */
using System;


[Serializable]
public class ItemclientDataVo : ItemInfo
{
    public ItemclientDataVo()
    {  

    }


}
