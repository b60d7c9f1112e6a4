/*
 * Pools a fixed set of coins and places them along the level as the player advances. Level setup
 * code pushes world positions into one of two queues, one for running and one for flying, and the
 * player's flying state picks which queue is read. Each Update, FlushCoinPool takes coins from the
 * front of the pool and places them at queued positions until the next position is too far ahead
 * or either queue runs dry. Collected coins return to the pool through the collision callback
 * wired in InstantiateCoins. Clear and Reset return coins and drop stale positions.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenvaVio;

public class CoinManager : LevelObjectManager<CoinManager>
{
    /// <summary>
    /// A listener returns true to veto a placement; the position is then used up and the coin stays
    /// in the pool.
    /// </summary>
    public delegate bool CoinPlaceCallback(Coin _coin, CoinPos _pos);
    /// <summary>
    /// A queued spawn point: a world position plus the moving object the coin should ride on, or
    /// null.
    /// </summary>
    public struct CoinPos
    {
        public Vector3      pos;
        public MovingObject movingObject;
    }

    [SerializeField]
    private Coin            m_coinPrefab;
    [SerializeField]
    private int             m_coinPoolSize = 50;
    [SerializeField]
    private float           m_coinRotationRate = 3.0f;
    [SerializeField]
    private float           m_coinClipDistance = 40.0f;
    [SerializeField]
    private Vector3         m_coinStartPos = new Vector3(0, -1000.0f, 0);

    private Player          m_player;
    /// <summary>
    /// Coins ready for placement; a coin leaves this queue only after PlaceCoin succeeds.
    /// </summary>
    private Queue<Coin>     m_coinPool = new Queue<Coin>();
    private Queue<CoinPos>  m_coinPositions = new Queue<CoinPos>();
    private Queue<CoinPos>  m_flyingCoinPositions = new Queue<CoinPos>();
    private GameObject      m_coinRoot;
    private CoinPlaceCallback m_coinPlaceCallback;
    /// <summary>
    /// The cached invocation list lets PlaceCoin stop at the first listener that returns true,
    /// instead of seeing only the last listener's result from a multicast call.
    /// </summary>
    private System.Delegate[] m_coinCallbackListeners;

    public CoinPlaceCallback coinPlaceCallback
    {
        get
        {
            return m_coinPlaceCallback;
        }
        set
        {
            m_coinPlaceCallback = value;
            // The list is cached only for a non-null value; PlaceCoin checks the delegate itself
            // before it reads the list.
            if (null != value)
            {
                m_coinCallbackListeners = value.GetInvocationList();
            }
        }
    }

    private Queue<CoinPos> coinPositions
    {
        get
        {
            // The player's flying state picks which queue PlaceCoin, FlushCoinPool and Clear work
            // on.
            return player.isFlying ? m_flyingCoinPositions : m_coinPositions;
        }
    }

    private Player player
    {
        get
        {
            // Fetched on first use and cached after that.
            if (null == m_player)
            {
                m_player = GameController.instance.player;
            }
            return m_player;
        }
    }

    void Awake()
    {
        InstantiateCoins();

        Messenger.Register(GamePlayMessage.PLAYER_FLYING, OnPlayerFly);
        Messenger.Register(GamePlayMessage.PLAYER_LANDING, OnPlayerLand);
    }

    void OnDestroy()
    {
        Messenger.Unregister(GamePlayMessage.PLAYER_FLYING, OnPlayerFly);
        Messenger.Unregister(GamePlayMessage.PLAYER_LANDING, OnPlayerLand);
    }

    /// <summary>
    /// When flight starts, this drops flying positions closer than m_coinClipDistance ahead of the
    /// player. For example, with the player at z 200 and a distance of 40, every leading position
    /// below 240 goes. The loop stops at the first position past that point, so only a leading run
    /// is removed.
    /// </summary>
    void OnPlayerFly()
    {
        float clearDistance = player.cachedTransform.position.z + m_coinClipDistance;
        while (m_flyingCoinPositions.Count > 0)
        {
            CoinPos coinPos = m_flyingCoinPositions.Peek();
            if (coinPos.pos.z < clearDistance)
            {
                m_flyingCoinPositions.Dequeue();
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Does the same to the running queue when the player lands.
    /// </summary>
    void OnPlayerLand()
    {
        float clearDistance = player.cachedTransform.position.z + m_coinClipDistance;
        while (m_coinPositions.Count > 0)
        {
            CoinPos coinPos = m_coinPositions.Peek();
            if (coinPos.pos.z < clearDistance)
            {
                m_coinPositions.Dequeue();
            }
            else
            {
                break;
            }
        }
    }

    void InstantiateCoins()
    {
        if( null == m_coinPrefab ) 
        {
            return ;
        }
        
        m_coinRoot = new GameObject("_Coin");
        
        for( int i = 0 ; i < m_coinPoolSize; i++ ) 
        {
            Coin coin = (Coin)Instantiate(m_coinPrefab, m_coinStartPos, Quaternion.identity);
            // Names follow the instance count, so they run Coin0, Coin1 and so on when the list
            // starts empty.
            coin.name = "Coin" + objectInstances.Count;
            // A player touching this coin sends it back to the pool through OnPlayerCollectCoin.
            coin.playerCollisionCallback += OnPlayerCollectCoin;
            coin.cachedTransform.parent = m_coinRoot.transform;
            objectInstances.Add(coin);
            m_coinPool.Enqueue(coin);
        }
    }
    
    bool PlaceCoin(Coin _coin)
    {
        // FlushCoinPool only calls this while the current queue is non-empty.
        CoinPos coinPos = coinPositions.Peek();
        // Positions more than 80 units ahead of the player stay queued, and the false return ends
        // this frame's flush.
        float addZDistance = player.cachedTransform.position.z + 80;
        if (coinPos.pos.z > addZDistance)
        {
            return false;
        }

        // The position is dequeued before the listeners run, so a vetoed position is discarded
        // rather than retried.
        coinPositions.Dequeue();

        if ( null != coinPlaceCallback )
        {
            for (int i = 0 ; i < m_coinCallbackListeners.Length ; ++i )
            {
                CoinPlaceCallback callback = m_coinCallbackListeners[i] as CoinPlaceCallback;
                if (callback(_coin, coinPos))
                {
                    return false;
                }

            }
        }

        if (null != coinPos.movingObject)
        {
            _coin.cachedTransform.parent = coinPos.movingObject.transform;
            // The world position is turned into the moving object's local space so the coin moves
            // with it.
            _coin.cachedTransform.localPosition = coinPos.movingObject.cachedTransform.InverseTransformPoint(coinPos.pos);
        }
        else
        {
            _coin.cachedTransform.position = coinPos.pos;
            // The position is set in world space first, then the coin is moved under the root.
            _coin.transform.parent = m_coinRoot.transform;
        }
        _coin.gameObject.SetActive(true);
        _coin.Show();

        // Homing is switched off on each placement; the coin prefab must carry a Homing component,
        // or this line throws.
        _coin.GetComponent<Homing>().enabled = false;
        ObjectRotation rotation = _coin.GetComponentInChildren<ObjectRotation>();
        if( null != rotation ) 
        {
            // The start angle depends only on z: at z 130 with a rate of 3, 390 wraps to 30
            // degrees, so coins at equal depth spin in phase.
            float rotationAngle = Mathf.Repeat(_coin.cachedTransform.position.z * m_coinRotationRate, 360.0f);
            rotation.BeginRotate(rotationAngle);
        }

        return true;
    }
    
    void OnPlayerCollectCoin(LevelObject _coin, Player _player)
    {
        Stash(_coin);
    }

    /// <summary>
    /// Stashes through the base class, then requeues the coin unless it is already pooled, so a
    /// coin stashed twice is not placed twice.
    /// </summary>
    public override void Stash(LevelObject _object)
    {
        base.Stash (_object);
        Coin coin = _object as Coin;
        if (!m_coinPool.Contains(coin))
        {
            m_coinPool.Enqueue(coin);
        }
    }
    
    /// <summary>
    /// Stashes every coin at or behind the given z, then drops queued positions up to it.
    /// </summary>
    public void Clear(float _clearDistance)
    {
        foreach (Coin coin in objectInstances)
        {
            if ( coin.cachedTransform.position.z <= _clearDistance)
            {
                Stash(coin);
            }
        }

        // Only the queue picked by the current flying state is trimmed, and only its leading run.
        while(coinPositions.Count > 0)
        {
            CoinPos coinPos = coinPositions.Peek();
            if (coinPos.pos.z <= _clearDistance)
            {
                coinPositions.Dequeue();
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Empties both position queues, drops all placement listeners and puts every coin instance
    /// back in the pool.
    /// </summary>
    public void Reset()
    {
        m_coinPool.Clear();
        m_coinPositions.Clear();
        m_flyingCoinPositions.Clear();
        coinPlaceCallback = null;
        foreach (LevelObject levelObj in objectInstances)
        {
            // Coins riding a moving object go back under the coin root, so that the obstacle
            // manager's Clear, which destroys the moving objects, leaves them in the pool.
            levelObj.cachedTransform.parent = m_coinRoot.transform;
            m_coinPool.Enqueue(levelObj as Coin);
        }
    }

    void FlushCoinPool()
    {
        // Peeks rather than dequeues, so a coin that fails to place stays first in line for the
        // next frame.
        while (m_coinPool.Count > 0 && coinPositions.Count > 0)
        {
            Coin coin = m_coinPool.Peek();
            if (!PlaceCoin(coin))
            {
                break;
            }
            m_coinPool.Dequeue();
        }
    }

    public void AddCoinConfiguration(ObjectConfiguration config, float startZ, float length, MovingObject[] movingObjects)
    {
        // Each enumerated position goes to the running queue, in enumeration order.
        ObjectConfiguration.CoinEnumerator iter = config.EnumerateCoinPosition(startZ, length);
        while(iter.MoveNext())
        {
            CoinPos coinPos;
            coinPos.pos = iter.Current;
            coinPos.movingObject = null;
            if( 0 <= iter.MovingObjectIndex ) 
            {
                // A non-negative index selects the moving object this coin rides on. The position
                // stays in world space, as the queue's z is compared with the player's.
                coinPos.movingObject = movingObjects[iter.MovingObjectIndex];
            }
            m_coinPositions.Enqueue(coinPos);
        }
    }

    /// <summary>
    /// Flying positions never ride a moving object; a null config is logged and ignored.
    /// </summary>
    public void AddFlyingCoinConfiguration(ObjectConfiguration config, float startZ, float length)
    {
        if( null == config ) 
        {
            Debug.LogWarning("[CoingManager.AddFlyingCoinConfiguration] Cannot add null configuration.");
            return;
        }

        ObjectConfiguration.CoinEnumerator iter = config.EnumerateCoinPosition(startZ, length);
        while (iter.MoveNext())
        {
            CoinPos coinPos;
            coinPos.pos = iter.Current;
            coinPos.movingObject = null;
            m_flyingCoinPositions.Enqueue(coinPos);
        }
    }
    
    protected override void Update() 
    {
        base.Update();
        // Runs after the base update, so coins are placed every frame.
        FlushCoinPool();
    }
}
