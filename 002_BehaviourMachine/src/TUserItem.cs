/*
 * Wraps an item record with a lazily kept master item and a display count capped at 999,999,999.
 * Its icon loaders and path getters forward to the master item.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserItem : BaseTUserItem
{
    public static readonly int maxDisplayItemNum = 999999999;

    public MItem Item
    {
        get
        {
            if ( _item == null )
            {
                // Looked up once and kept; every icon method goes through this property.
                _item = DatabaseHelper.GetMItem( item_id );
            }
            return _item;
        }
    }

    public int displayItenNum
    {
        get
        {
            // Counts at or below the cap pass through unchanged, and larger ones show the cap.
            if ( num <= maxDisplayItemNum )
            {
                return num;
            }
            return maxDisplayItemNum;
        }
    }

    public Texture2D LoadIconImage128()
    {
        return this.Item.LoadIconImage128();
    }

    public Texture2D LoadIconImage256()
    {
        return this.Item.LoadIconImage256();
    }

    public string GetPathLoadIconImage128()
    {
        return this.Item.GetPathLoadIconImage128();
    }

    public string GetPathLoadIconImage256()
    {
        return this.Item.GetPathLoadIconImage256();
    }

    private MItem _item = null;
}
