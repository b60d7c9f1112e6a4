/*
 * Places power-up items along the track and runs their effects. Awake maps each item type to its
 * ItemBehaviour component, makes one ItemData and one hidden pooled Item per upgradable type, and
 * picks the first spawn distance; Start then waits for PlayerPersistantData and fills each
 * ItemData's tier and effect duration from UpgradeDb. During play OnCoinPlace turns a coin spot
 * into a random item once the spot reaches m_nextItemPosition, but only while no item is out and
 * no effect runs. Collecting an item stashes it and Activate starts its behaviour, whose start,
 * warning and stop callbacks are relayed through Messenger and this class's own actions.
 */
using UnityEngine;
using System;
using System.Collections;
using ZenvaVio;

public class ItemManager : LevelObjectManager<ItemManager>
{
    /// <summary>
    /// To temporarily override the duration of item upgrade.
    /// </summary>
    [HideInInspector]
    public float overrideEffectDuration;

    // How long warning time we give before deactivating item effect
    [SerializeField] private float m_itemEffectWarningTime = 3.0f;

    // Reference to preloaded items.
    [SerializeField] private Item[] m_itemPrefabs;

    /// <summary>
    /// World z distance between automatic spawns; e.g. from z=1000 the next item may come anywhere
    /// between 1300 and 1400.
    /// </summary>
    [SerializeField] private float m_minItemDistance = 300.0f;
    [SerializeField] private float m_maxItemDistance = 400.0f;

    /// <summary>
    /// World z a coin spot must reach before OnCoinPlace may spawn the next item.
    /// </summary>
    private float m_nextItemPosition = 0.0f;
    /// <summary>
    /// The pooled item currently placed; cleared when it is stashed or when an effect stops.
    /// </summary>
    private Item    m_currentItem = null;

    /// <summary>
    /// Last created type, which CreateRandomItem avoids repeating; CreateItem resets it to NONE
    /// whenever it fails.
    /// </summary>
    private ItemData.ItemType m_prevItem = ItemData.ItemType.NONE;

    /// <summary>
    /// Raised after the matching Messenger broadcast; ItemSfxPlayer subscribes to these.
    /// </summary>
    public Action<ItemData> onEffectStart;
    public Action<ItemData> onEffectStop;
    public Action<ItemData, float> onEffectAlmostStop;

    /// <summary>
    /// Reflects current item state in the game.
    /// </summary>
    private bool m_itemEffectOn = false;

    /// <summary>
    /// One entry per upgradable type, in UpgradableTypes order; the same objects are handed to the
    /// pooled items and exposed through itemData.
    /// </summary>
    private ItemData[] m_itemData = new ItemData[ItemData.UpgradableTypes.Length];
    /// <summary>
    /// Indexed directly by the numeric ItemType value and sized to ItemType.MAX; types without a
    /// component stay null.
    /// </summary>
    private ItemBehaviour[] m_itemBehaviours = new ItemBehaviour[(int)ItemData.ItemType.MAX];

    private GameObject m_objectRoot;
    private Player m_player;

    // Item generation can be toggled by use-case.
    public bool enableAutoItemGeneration = true;

    #region Properties
    public Item currentItem
    {
        get
        {
            return m_currentItem;
        }
    }

    public ItemData[] itemData
    {
        get
        {
            return m_itemData;
        }
    }

    #endregion

    #region MonoBehaviour Events
    void Awake()
    {
        // Each behaviour must sit on this same GameObject; a missing one stays null and Activate
        // logs an error for that type.
        m_itemBehaviours[(int)ItemData.ItemType.GLIDER] = gameObject.GetComponent<GliderItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.MAGNET] = gameObject.GetComponent<MagnetItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.SOCKS] = gameObject.GetComponent<SocksItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.SHOES] = gameObject.GetComponent<ShoesItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.VEST] = gameObject.GetComponent<VestItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.MANGO_2X] = gameObject.GetComponent<Mango2XItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.HOURGLASS] = gameObject.GetComponent<HourglassItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.FIRECRACKER] = gameObject.GetComponent<FirecrackerItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.ROCKET] = gameObject.GetComponent<RocketItemBehaviour>();
        m_itemBehaviours[(int)ItemData.ItemType.EXTRA_TIME] = gameObject.GetComponent<ExtraTimeItemBehaviour>();

        for (int i = 0; i < m_itemData.Length; ++i)
        {
            ItemData.ItemType type = ItemData.UpgradableTypes[i];
            m_itemData[i] = new ItemData();
            m_itemData[i].itemType = type;
        }

        // Parent that holds pooled items while they are off the level.
        m_objectRoot = new GameObject("_Item");
        m_objectRoot.isStatic = true;

        // Prefab i is paired with m_itemData[i] and pool slot i, so m_itemPrefabs must follow
        // UpgradableTypes order.
        for (int i = 0; i < ItemData.UpgradableTypes.Length; ++i)
        {
            Item item = Instantiate(m_itemPrefabs[i]) as Item;
            item.data = m_itemData[i];
            item.playerCollisionCallback += OnPlayerCollectItem;
            item.cachedTransform.parent = m_objectRoot.transform;
            item.Hide();

            item.gameObject.SetActive(false);
            objectInstances.Add(item);
        }

        // The first item may appear between the min and max distance from z=0.
        RandomItemPosition(0.0f);
    }

    // Reload Item information.
    // Because multiple component may want to use this information (UI, Level, etc.),
    // so we turn it into an independently accessable class.
    IEnumerator Start()
    {
        // Waits one frame at a time until the persistent data exists.
        while (null == PlayerPersistantData.instance)
        {
            yield return null;
        }

        PlayerPersistantData playerInfo = PlayerPersistantData.instance;

        // Reloads when the upgrade tiers are missing or their count differs from the number of
        // upgradable types.
        if (playerInfo.data.itemUpgrades == null ||
            playerInfo.data.itemUpgrades.Length != ItemData.UpgradableTypes.Length)
        {
            playerInfo.Load();
        }

        UpgradeDb itemUpgradeDb = Singleton<UpgradeDb>.instance;
        
        for (int i = 0; i < m_itemData.Length; ++i)
        {
            ItemData.ItemType itemType = ItemData.UpgradableTypes[i];
            UpgradeInfo itemUpgradeInfo = itemUpgradeDb.GetUpgradeInfo(itemType);

            m_itemData[i].tier = playerInfo.data.itemUpgrades[i];
            // Tiers are 1-based, so tier 1 reads durations[0].
            m_itemData[i].effectDuration = itemUpgradeInfo.durations[m_itemData[i].tier - 1];
        }

        m_player = FindObjectOfType<Player>();
    }
    #endregion

    #region Item Action Callbacks
    /// <summary>
    /// Reuses the pooled instance whose slot equals the type's numeric value instead of
    /// instantiating. Returns null, leaving m_prevItem as NONE, when that slot is outside the pool
    /// or prefab array, when the data cannot generate, or when the data is not initialised.
    /// </summary>
    public Item CreateItem(ItemData.ItemType _itemType, Vector3 _position)
    {
        m_prevItem = ItemData.ItemType.NONE;

        int itemIndex = (int)_itemType;
        if (    itemIndex < 0
            ||  itemIndex >= objectInstances.Count
            ||  null == m_itemPrefabs
            ||  itemIndex >= m_itemPrefabs.Length)
        {
            return null;
        }

        if (!itemData[itemIndex].canGenerate)
        {
            return null;
        }

        if (null == m_itemData[itemIndex] || ItemData.ItemType.NONE == m_itemData[itemIndex].itemType)
        {
            Debug.LogWarning("m_itemData has not yet been initialised.");
            return null;
        }

        Item item = objectInstances[itemIndex] as Item;
        
        item.cachedTransform.position = _position;
        item.Show();
        item.gameObject.SetActive(true);

        m_prevItem = item.data.itemType;
        m_currentItem = item;

        return item;
    }

    /// <summary>
    /// Draws up to 10 random upgradable types and keeps the first that differs from the previous
    /// item; if all 10 repeat it, the repeat is used.
    /// </summary>
    public Item CreateRandomItem(Vector3 _position)
    {
        ItemData.ItemType upgradeType = ItemData.ItemType.NONE;

        const int maxAttempt = 10;

        for (int i = 0; i < maxAttempt; ++i)
        {
            int randomTypeIndex = UnityEngine.Random.Range(0, ItemData.UpgradableTypes.Length);
            upgradeType = ItemData.UpgradableTypes[randomTypeIndex];

            if (upgradeType != m_prevItem)
            {
                break;
            }
        }
        
        return CreateItem(upgradeType, _position);
    }

    private void RandomItemPosition(float _currentPos)
    {
        m_nextItemPosition = _currentPos + UnityEngine.Random.Range(m_minItemDistance, m_maxItemDistance);
    }
    #endregion Item Action Callbacks

    #region LevelObjectManager Overriden Methods
    /// <summary>
    /// Override base behaviour, since we need to perform specialised action on item
    /// that is currently active.
    /// </summary>
    protected override void OnCameraPass(LevelObject _object)
    {
        /// Re-randomise only when pass camera. Picking up item shouldn't trigger re-randomise.
        if (_object == m_currentItem)
        {
            // Only the current item reschedules, from its own z, so an item that scrolls past
            // uncollected sets the next spawn relative to where it stood.
            RandomItemPosition(_object.cachedTransform.position.z);
        }

        base.OnCameraPass(_object);
    }

    /// <summary>
    /// Beyond hiding, the current item goes back under the pool root, which detaches it from any
    /// moving parent, and is deactivated, freeing the slot for OnCoinPlace.
    /// </summary>
    public override void Stash(LevelObject _object)
    {
        base.Stash(_object);

        if (null != _object && _object == m_currentItem)
        {
            _object.cachedTransform.parent = m_objectRoot.transform;
            _object.gameObject.SetActive(false);

            m_currentItem = null;
        }
    }
    #endregion LevelObjectManager Overriden Methods

    #region LevelManager Callbacks
    /// <returns>Whether if new item has been generated.</returns>
    public bool OnCoinPlace(Coin _coin, CoinManager.CoinPos _coinPos)
    {
        if (!enableAutoItemGeneration)
        {
            return false;
        }

        // No spawn while an effect runs, an item is already out, the coin rides a moving object,
        // or the coin is still short of m_nextItemPosition.
        if (m_itemEffectOn || null != m_currentItem || null != _coinPos.movingObject || _coinPos.pos.z < m_nextItemPosition)
        {
            return false;
        }

        Item item = CreateRandomItem(_coinPos.pos);
        
        if (   null != _coinPos.movingObject)
        {
            item.cachedTransform.parent = _coinPos.movingObject.cachedTransform;
        }

        if (null != item)
        {
            item.Show();
            return true;
        }

        return false;
    }
    #endregion LevelManager Callbacks

    #region ItemBehaviour Events

    /// <summary>
    /// Indexes m_itemBehaviours by the type value, logging and returning if the slot is out of
    /// range or empty.
    /// </summary>
    public void Activate(ItemData data)
    {
        int curIndex = (int)data.itemType;

        if (curIndex >= m_itemBehaviours.Length)
        {
            Debug.LogError("Behaviour with type=" + data.itemType + " is missing.");
            return;
        }

        ItemBehaviour behaviour = m_itemBehaviours[curIndex];

        if (null == behaviour)
        {
            Debug.LogError("Behaviour with type=" + data.itemType + " is missing.");
            return;
        }

        SoundManager._PlaySfx(SoundFx.PICKUP_ITEM);

        // A positive override is written into the ItemData itself, so it stays on that data after
        // this effect.
        if (overrideEffectDuration > 0.0f)
        {
            data.effectDuration = overrideEffectDuration;
        }

        // Removing before adding keeps repeated pickups of the same type from registering a
        // handler twice.
        behaviour.onEffectStart         -= OnItemEffectStart;
        behaviour.onEffectStop          -= OnItemEffectStop;
        behaviour.onEffectAlmostStop    -= OnItemEffectAlmostStop;

        behaviour.onEffectStart         += OnItemEffectStart;
        behaviour.onEffectStop          += OnItemEffectStop;
        behaviour.onEffectAlmostStop    += OnItemEffectAlmostStop;

        behaviour.EnableEffect(data, m_player, m_itemEffectWarningTime);
    }

    #endregion ItemBehaviour Events

    #region Item Callback Events

    /// <summary>
    /// The player reference is refreshed from the collision in case Start found a different or no
    /// Player.
    /// </summary>
    private void OnPlayerCollectItem(LevelObject _object, Player _player)
    {
        if (m_player != _player)
        {
            m_player = _player;
        }

        Debug.Log(_player + " has picked up item: " + _object);

        Item item = _object as Item;

        ItemData data = item.data;

        // Stash runs before Activate, so the item is off the level and m_currentItem is cleared
        // before the effect starts.
        Stash(item);
        Activate(data);
    }
    #endregion Item Callback Events

    #region Item Event Receivers

    private void OnItemEffectStart(ItemData item, float duration)
    {
        // This flag blocks OnCoinPlace until the effect stops.
        m_itemEffectOn = true;

        Messenger<ItemData, float>.Invoke(PowerMeter.START, item, duration);

        if (null != onEffectStart)
        {
            onEffectStart(item);
        }
    }

    private void OnItemEffectStop(ItemData _item)
    {
        m_itemEffectOn = false;
        m_currentItem = null;
            
        // The next spawn is measured from the player's z when the effect ends, so it is at least
        // m_minItemDistance ahead of the player.
        RandomItemPosition(m_player.cachedTransform.position.z);

        Messenger<ItemData>.Invoke(PowerMeter.STOP, _item);

        if (null != onEffectStop)
        {
            onEffectStop(_item);
        }
    }

    /// <summary>
    /// Ignored when no effect is active; otherwise reports m_itemEffectWarningTime as the time
    /// left, 3 seconds by default.
    /// </summary>
    private void OnItemEffectAlmostStop(ItemData _item)
    {
        if (m_itemEffectOn)
        {
            Messenger<ItemData, float>.Invoke(PowerMeter.WARN, _item, m_itemEffectWarningTime);

            if (null != onEffectAlmostStop)
            {
                onEffectAlmostStop(_item, m_itemEffectWarningTime);
            }
        }
    }
    #endregion Item Event Receivers

    /// <summary>
    /// Places items from a level layout; only entries whose prefab is an Item are used, each mapped
    /// to the pooled instance by its type value and placed at its layout position transformed
    /// through levelRoot. With one instance per type, a second entry of the same type moves that
    /// same instance.
    /// </summary>
    public void AddObjectConfiguration(ObjectConfiguration config, Transform levelRoot)
    {
        for (int i = 0; i < config.ObjectCount; ++i)
        {
            if (!(config.m_obstacles[i].m_prefab is Item))
            {
                continue;
            }

            Item item = config.m_obstacles[i].m_prefab as Item;

            Item instance = objectInstances[(int)item.data.itemType] as Item;

            if (null == instance)
            {
                continue;
            }

            Vector3 position = levelRoot.TransformPoint(config.m_obstacles[i].m_position);
            CreateItem(instance.data.itemType, position);
        }
    }
}
