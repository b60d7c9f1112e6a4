/// <summary>
/// LevelManager
/// 
/// For generating floor for the game. It also handles object configuration assigning.
/// It is also responsible for recycling objects as well as telling other object managers about these.
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenvaVio;

/// <summary>
/// Builds the track ahead of the camera from repeated floor sets and connectors, and gives each
/// floor an obstacle and coin configuration chosen by the current difficulty.
/// </summary>
public class LevelManager : SingletonBehaviour<LevelManager>
{
    public delegate void FloorInstanitateCallback(Floor _floor);

    private const int MAX_DIFFICULTY = 3;
    /// <summary>
    /// The number of recent configurations kept so that they are not picked again right away.
    /// </summary>
    private const int MAX_CONFIG_QUEUE_SIZE = 2;
    
    [SerializeField]
    private int m_numFloorInstance = 5;	// for test only, should be replaced by a constant value while developing the actual game.
    
    [SerializeField]
    private bool m_emptyLevel = false; // for test only, will not have any level configuration if true.

    [SerializeField]
    private Floor m_debugFloorSet;

    [SerializeField]
    private Floor[] m_startFloorSetPrefabs;

    [SerializeField]
    private Floor[] m_floorPrefabs;

    [SerializeField]
    private Floor[] m_connectorPrefabs;
    
    // Level configurations available for dynamic creation.
    [SerializeField]
    private ObjectConfiguration[] m_easyLevelConfigurations;
    
    [SerializeField]
    private ObjectConfiguration[] m_normalLevelConfigurations;
    
    [SerializeField]
    private ObjectConfiguration[] m_hardLevelConfigurations;
    
    [SerializeField]
    private ObjectConfiguration[] m_flyingCoinConfigurations;
    
    [SerializeField]
    private ObjectConfiguration m_overrideConfiguration;

    [SerializeField]
    private int m_maxFloorRepeat = 5;
    
    [SerializeField]
    private int m_minFloorRepeat = 3;

    //z pos to put next generated level segment at
    private float m_zShift = 0f;

    //current difficulty - determines what level configuration to randomly choose from for the next level segment
    private int m_difficulty = 0;
    
    [SerializeField]
    private int[] m_numDifficultyRepeatitions = new int[MAX_DIFFICULTY];
    /// <summary>
    /// Floors placed at the current difficulty since it last changed.
    /// </summary>
    private int m_difficultyRepeatCount = 0;
    private int m_numSetRepeat;
    private int m_setRepeatCount;
    private Floor m_currentSetPrefab;

    //Valid Level Configurations to be chosen based on difficulty
    private ObjectConfiguration[][] m_configurations; 

    private GamePlayCamera m_gamePlayCamera;

    /// <summary>
    /// Current curveRadius value.
    /// </summary>
    public float m_curveRadius = 0;
    
    [SerializeField]
    private Vector3 m_maxCurveOffset = Vector3.zero; // debug purpose
    
    [SerializeField]
    private float m_maxCurveRadius = 100.0f; // debug purpose
    
    [SerializeField]
    private float m_minCurveRadius = 20.0f; // debug purpose
    
    [SerializeField]
    private bool m_enableCurve = true;
    
    /// <summary>
    /// Current curveOffset value.
    /// </summary>
    public Vector3 m_curveOffset = Vector3.zero;
    
    private Queue<ObjectConfiguration> m_prevConfigurations = new Queue<ObjectConfiguration>(MAX_CONFIG_QUEUE_SIZE);
    
    public FloorInstanitateCallback onFloorInstantiated;

    // Object Instances
    private Queue<Floor> m_floorInstances = new Queue<Floor>(); // Stores a list of floor segments in the scene
    private Queue<Floor> m_connectorInstances = new Queue<Floor>();
    private GameObject m_environmentRoot;
    
    public int numFloorInstance
    {
        get { return m_numFloorInstance; }
        set { m_numFloorInstance = value; }
    }
    
    public ObjectConfiguration overrideConfiguration
    {
        get { return m_overrideConfiguration; }
        set { m_overrideConfiguration = value; }
    }
    
    // Unity Lifecycle.
    void Awake()
    {
        // Index order gives the difficulty: 0 is easy, 1 is normal and 2 is hard.
        m_configurations = new ObjectConfiguration[MAX_DIFFICULTY][];
        m_configurations[0] = m_easyLevelConfigurations;
        m_configurations[1] = m_normalLevelConfigurations;
        m_configurations[2] = m_hardLevelConfigurations;
        
        m_environmentRoot = new GameObject("_Environment");
        m_environmentRoot.isStatic = true;
    }

    // Use this for initialization
    void Start ()
    {
        Debug.Log("LevelManager.Start");
        Reset();
	}

    public void Reset(bool _randomFloorSet = true)
    {
        m_difficulty = 0;
        m_difficultyRepeatCount = 0;
        m_setRepeatCount = 0;
        m_gamePlayCamera = GamePlayCamera.instance;
        
        if (null != CoinManager.instance)
        {
            CoinManager.instance.Reset();
            // These handlers are added on every Reset; whether repeated Resets register them more
            // than once depends on what CoinManager.Reset clears.
            CoinManager.instance.coinPlaceCallback += ItemManager.instance.OnCoinPlace;
            CoinManager.instance.coinPlaceCallback += KickOffBonusManager.instance.OnCoinPlace;
        }
        
        if (null != ObstacleManager.instance)
        {
            ObstacleManager.instance.Clear();
        }
        
        InitLevel(_randomFloorSet);
        RandomNextCurve(false);
    }
    
    /// <summary>
    /// Initialize all level records including configuration, floor instances, and etc.
    /// </summary>
    /// <param name="_randomFloorSet">If true, a random starting floor set is chosen.</param>
    private void InitLevel(bool _randomFloorSet)
    {
        m_zShift = 0;
		
        while (m_floorInstances.Count > 0)
        {
            // Destroys all existing segments so that the rebuilt level starts again at z = 0.
            DiscardFirstInstance(m_floorInstances);
        }
        while (m_connectorInstances.Count > 0)
        {
            DiscardFirstInstance(m_connectorInstances);
        }

        if (_randomFloorSet)
        {
            m_currentSetPrefab = m_startFloorSetPrefabs.GetRandomItem();
        }

        // Random.Range with int arguments excludes the maximum, so the repeat count is between min
        // and max - 1.
        m_numSetRepeat = Random.Range(m_minFloorRepeat, m_maxFloorRepeat);
        
        for (int _i = 0; _i < m_numFloorInstance; _i++)
        {
            InstantiateFloor(ref m_zShift);
        }
    }

    /// <summary>
    /// Instantiate next floor according to the given prefab and reposition it to assigned location.
    /// </summary>
    /// <param name="_prefab">Prefab to instantiate.</param>
    /// <param name="_startingPos">Starting position to put the floor, will be altered after positioning.</param>
    private Floor InstantiateFloor(Floor _prefab, ref float _startingPos) 
    {
		//if we're debugging one particular floor set, prefab arg is ignored and
		//the debug floorset gets instantiated
		if(null != m_debugFloorSet)
		{
			_prefab = m_debugFloorSet;
		}
        Floor _floorInstance = Instantiate(_prefab) as Floor;
        Vector3 _pos = _floorInstance.cachedTransform.position;
        _pos.z = _startingPos;
        _floorInstance.cachedTransform.position = _pos;
        // The root is created as static, but the floors are marked non-static because they are
        // created and destroyed at runtime.
        _floorInstance.cachedTransform.parent = m_environmentRoot.transform; // attach to level root
        _floorInstance.gameObject.isStatic = false;
        
        // Moves the cursor to the end of this floor so the next piece starts where this one ends.
        _startingPos += _floorInstance.totalLength;
        return _floorInstance;
    }
    
    private void InstantiateFloor(ref float _startingPos)
    {
        Floor _prefab = null;
        // Keeps the floor's own start position, because a connector placed below moves
        // _startingPos further along.
        float _tempStartingPos = _startingPos;
        // A null set prefab means the previous set ended with a connector, so a new random floor
        // set is chosen.
        if (null == m_currentSetPrefab)
        {
            // init the next prefab.
            _prefab = m_floorPrefabs.GetRandomItem();
            m_numSetRepeat = Random.Range(m_minFloorRepeat, m_maxFloorRepeat);
            m_setRepeatCount = 0;
            
            m_currentSetPrefab = _prefab;
        }
        else
        {
            _prefab = m_currentSetPrefab;
            ++m_setRepeatCount;
        }

        Floor _floorInstance = InstantiateFloor(_prefab, ref _startingPos);
		m_floorInstances.Enqueue(_floorInstance);
        
        // Spawn the connector after repeated floor segments.
        if (m_setRepeatCount >= m_numSetRepeat)
        {
            _prefab = m_connectorPrefabs.GetRandomItem();
            Floor _connectorInstance = InstantiateFloor(_prefab, ref _startingPos);
            m_connectorInstances.Enqueue(_connectorInstance);
            
            // Clearing the set makes the next call pick a new floor prefab.
            m_currentSetPrefab = null;
        }

        // Instantiate level objects.
        if (!m_emptyLevel)
        {
            // Configurations go only on floors, never on connectors.
            SetConfiguration(_floorInstance, _tempStartingPos);
        }

        if (null != onFloorInstantiated)
        {
            onFloorInstantiated(_floorInstance);
        }
    }
    
    /// <summary>
    /// Randomly choose an object configuration for the level and pass it to the obstacle, coin and item managers.
    /// </summary>
    /// <param name="_floorInstance">The floor segment to set the configuration on.</param>
    /// <param name="_startingPos">Starting position of the floor.</param>
    void SetConfiguration(Floor _floorInstance, float _startingPos)
    {
        // Add object configurations.
        ObjectConfiguration[] _configurations = m_configurations[m_difficulty];
        if (_configurations != null && 0 < _configurations.Length)
        {
            ObjectConfiguration _flyingCoinConfiguration = m_flyingCoinConfigurations.GetRandomItem();
                
            ObjectConfiguration _configuration = null;
            // Try to prevent duplication of configurations in a row.
            int _tryCount = 0;
            do
            {
                _configuration = _configurations.GetRandomItem();
                ++_tryCount;
            }
            while (_tryCount < 10 && (_configurations.Length > 1 && m_prevConfigurations.Contains(_configuration)));
                
            while (m_prevConfigurations.Count >= MAX_CONFIG_QUEUE_SIZE)
            {
                m_prevConfigurations.Dequeue();
            }
            m_prevConfigurations.Enqueue(_configuration);
            
            // The override replaces the chosen configuration, but the random pick has already gone
            // into the recent-history queue.
            if (null != m_overrideConfiguration)
            {
                Debug.Log("[LevelManager.SetConfiguration] Init level using custom configuration.");
                _configuration = m_overrideConfiguration;
            }
            else
            {
                Debug.Log("[LevelManager.SetConfiguration] Init level using random configuration.");
            }
                
            if (null == _configuration)
            {
                Debug.LogWarning("[LevelManager.InstaintiateFloor] Cannot find suitable configuration.");
            }

            MovingObject[] _movingObjects = _configuration.CreateMovingObjects(_floorInstance.transform);
            
            // Add configuration to obstacle manager.
            if (null != ObstacleManager.instance)
            {
                ObstacleManager.instance.AddObjectConfiguration(_configuration, _floorInstance.transform, _movingObjects);
            }
            
            // Add configuration to coin manager.
            if (null != CoinManager.instance)
            {
                CoinManager.instance.AddCoinConfiguration(_configuration, _startingPos, _floorInstance.totalLength, _movingObjects);
                CoinManager.instance.AddFlyingCoinConfiguration(_flyingCoinConfiguration, _startingPos, _floorInstance.totalLength);
            }
            
            if (null != ItemManager.instance)
            {
                ItemManager.instance.AddObjectConfiguration(_configuration, _floorInstance.transform);
            }

            // Repeat the difficulty for a couple floors.
            if (m_numDifficultyRepeatitions[m_difficulty] >= 0)
            {
                if (++m_difficultyRepeatCount >= m_numDifficultyRepeatitions[m_difficulty])
                {
                    // Difficulty rises one step at a time and stays at hard once reached.
                    m_difficulty = Mathf.Clamp(m_difficulty + 1, 0, MAX_DIFFICULTY - 1);// Go harder, but don't make it too hard.
                    m_difficultyRepeatCount = 0;
                }
            }
        }
    }

    // Randomly choose a curved path.
    void RandomNextCurve(bool _forceStraight)
    {
        // The y component of the upper bound is zero, so the random vertical offset is between
        // -max.y and 0.
        Vector3 _upperCurveOffset = new Vector3(m_maxCurveOffset.x, 0, m_maxCurveOffset.z);
        m_curveOffset = RandomExtension.Range(-m_maxCurveOffset, _upperCurveOffset);
        m_curveRadius = Random.Range(m_minCurveRadius, m_maxCurveRadius);

        if (m_enableCurve && m_gamePlayCamera != null)
        {
            Matrix4x4 _projectionMatrix = m_gamePlayCamera.camera.projectionMatrix;
            // Scales the shader bend by the projection's perspective term, so a larger radius
            // gives a gentler curve.
            float _invDist = 1.0f / (_projectionMatrix.m32 * m_curveRadius);
            Vector4 _qOffset = m_curveOffset; _qOffset.w = 0;
            _qOffset = _projectionMatrix * _qOffset;

            Shader.SetGlobalFloat("_InvDist", _invDist);
            Shader.SetGlobalVector("_QOffset", _qOffset);
        }
        else
        {
            // Curving is turned off by passing neutral values instead of using a separate shader.
            Shader.SetGlobalFloat("_InvDist", 1);
            Shader.SetGlobalVector("_QOffset", Vector4.zero);
        }
    }
    
    /// <summary>
    /// Determine whether the player has passed the floor segment.
    /// </summary>
    bool IsPlayerOutsideFloor(Floor _floor)
    {
        float _threshold = 2f;
        // A segment counts as passed once the camera is more than 2 units beyond its far end.
        return null != m_gamePlayCamera && m_gamePlayCamera.transform.position.z - (_floor.cachedTransform.position.z + _floor.totalLength) > _threshold;
    }
    
    void DiscardFirstInstance(Queue<Floor> _instances)
    {
        Destroy(_instances.Dequeue().gameObject);
    }

    // Unity game loop
    void Update()
    {
        if (m_floorInstances.Count == 0)
        {
            // Rebuilds the level if every floor has been discarded.
            InitLevel(true);
        }
        Debug.Assert(m_floorInstances.Count > 0);

        // Get first floor segment.
        Floor _first = m_floorInstances.Peek();
        if (IsPlayerOutsideFloor(_first))
        {
            // At most one floor and one connector are removed each frame.
            DiscardFirstInstance(m_floorInstances);
        }
        if (m_connectorInstances.Count > 0)
        {
            Floor _firstConnector = m_connectorInstances.Peek();
            if (IsPlayerOutsideFloor(_firstConnector))
            {
                DiscardFirstInstance(m_connectorInstances);
            }
        }
    
        // New floors are added until the target count is reached again, extending the track ahead.
        while (m_floorInstances.Count < m_numFloorInstance)
        {
            InstantiateFloor(ref m_zShift);
        }
    }
}
