/*
 * A collectible that carries an ItemData record, which can be read or replaced through data.
 */
using UnityEngine;
[RequireComponent (typeof(BoxCollider))]
public class Item : Collectible {
    [SerializeField]
    protected ItemData m_itemData;

    public ItemData data
    {
        get { return m_itemData; }
        set { m_itemData = value; }
    }
}
