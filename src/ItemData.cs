/*
 * A serializable record of an item's type, effect length, cost and upgrade tier, with the lists of
 * upgradable and booster item types.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemData 
{
    public enum ItemType : int
    {
        NONE = -1,
        GLIDER = 0,
        MAGNET,
        SHOES,
        SOCKS,
        VEST,
        MANGO_2X,
        HOURGLASS,
        /// <summary>
        /// The values count up from GLIDER at 0, so this is 7; the integer is used elsewhere as an
        /// index into the item data array.
        /// </summary>
        FIRECRACKER,
        ROCKET,
        EXTRA_TIME,
        MAX,
    }
    
    public const int MIN_UPGRADE_TIER = 1;
    public const int MAX_UPGRADE_TIER = 7;
    
    public static readonly ItemType[] UpgradableTypes = new ItemType[]
    {
        ItemType.GLIDER,
        ItemType.MAGNET,
        ItemType.SHOES,
        ItemType.SOCKS,
        ItemType.VEST,
        ItemType.MANGO_2X,
        ItemType.HOURGLASS,
        ItemType.FIRECRACKER
    };
    
    public static readonly ItemType[] BoosterTypes = new ItemType[]
    {
        ItemType.ROCKET,
        ItemType.EXTRA_TIME
    };

    private int m_tier;    
    public ItemType itemType;
    public float effectDuration = 0.0f;
    public int cost = 0;
    public bool ignoreTimeScale = false;
	public bool canGenerate = true;

    public int tier {
        get 
        {
            return m_tier;
        }
        set
        {
            // Out-of-range tiers are clamped: 9 becomes 7 and 0 becomes 1. The tier reads 0 until
            // it is first assigned.
            m_tier = Mathf.Clamp(value, MIN_UPGRADE_TIER, MAX_UPGRADE_TIER);
        }
    }
}
