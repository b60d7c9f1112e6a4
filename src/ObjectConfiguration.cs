/*
 * Describes one level pattern as a ScriptableObject: coin grids, obstacle placements and moving
 * object definitions. Each coin lane holds one value per row: -1 means no coin, and any other
 * value is a location index resolved through m_coinHeight. Intermediate lanes sit between
 * neighbouring lanes, so there is one fewer of them. CreateCoinLanes and
 * CreateMovingIndicesIfNotExist resize or repair these arrays. CoinEnumerator walks the grid row
 * by row, turning each coin into a position and tracking per-lane jump progress in packed bits so
 * that consecutive coins follow a jump arc.
 */
using UnityEngine;

public class ObjectConfiguration : ScriptableObject {
	public const float FLY_HEIGHT = 8.5f;
	/// <summary>
	/// The whole array gives the per-step heights of the Jump location, and its first entry doubles
	/// as the Ground height.
	/// </summary>
	public static readonly float[] JUMP_HEIGHT = new float[4] { 0.5f, 1.25f, 1.5f, 1.25f };
	public static CoinHeight CreateDefaultCoinHeight() {
		CoinHeight c = ScriptableObject.CreateInstance<CoinHeight>();
		// Three locations are defined, and coin values refer to them by index: 0 Ground, 1 Jump, 2
		// Fly.
		c.SetLocationNum(3);
		c.SetLocationHeight(0, "Ground", JUMP_HEIGHT[0]);
		c.SetLocationHeight(1, "Jump", JUMP_HEIGHT);
		c.SetLocationHeight(2, "Fly", FLY_HEIGHT);
		return c;
	}

	[System.Serializable]
	public class CoinLane {
		public int[] m_coins;
		// 0 or greater: to moving object
		// -1: to the ground
		public int[] m_movingIndices;
		// It means whether the entraince of the lane is closed.
		// ex) if the entrance is [X][X][X] [][][], the last
		// entrance of neighbour lane [][][],
		// and the lane [][][], and next neighbour lane [][][]
		// then m_isEnteranceClosed should be true.
		// unless that the first row is sparse like in this case,
		// chances are the player cannnot jump into the lane.
		public bool m_isEnteranceClosed;
		// same with m_isEnteranceClosed;
		public bool m_isExitClosed;
	};
	[System.Serializable]
	public class IntermediateCoinLane {
		public int[] m_coins;
	}

	[System.Serializable]
	public class ObstacleLocation {
		public int m_movingParentIndex = -1;
		public LevelObject m_prefab;
		public Vector3 m_position;
		public Quaternion m_rotation;
	};
	[System.Serializable]
	public class MovingObjectLocation {
		public string m_name;
		public Vector3 m_position;
		public Quaternion m_rotation;
		public float m_speed;
		public float m_startDistance = 0.0f;
	}
	public CoinHeight m_coinHeight;
	public GameObject[] m_unavaliableLevelPatternPrefabs;
	public CoinLane[] m_coinLanes;
	public ObstacleLocation[] m_obstacles;
	public MovingObjectLocation[] m_movingObjects = null;
	public IntermediateCoinLane[] m_intermediateCoinLanes;

	public int CoinRowCount {
		get {
			// The row count is read from the first lane only, relying on every lane having equal
			// length as CreateCoinLanes produces.
			if (m_coinLanes == null || m_coinLanes.Length == 0) {
				return 0;
			}
			return m_coinLanes[0].m_coins.Length;
		}
	}
	public void CreateCoinLanes(int numRows, int numLanes = 3) {
		CoinLane[] newLanesArray = new CoinLane[numLanes];
		// One intermediate lane sits between each neighbouring pair of lanes, so 3 lanes give 2.
		IntermediateCoinLane[] newILanesArray = new IntermediateCoinLane[numLanes - 1];
		for (int l = 0; l < numLanes; ++l) {
			newLanesArray[l] = new CoinLane();
			newLanesArray[l].m_coins = new int[numRows];
			newLanesArray[l].m_movingIndices = new int[numRows];
			for (int r = 0; r < numRows; ++r) {
				// New cells start empty (-1), with no moving-object parent.
				newLanesArray[l].m_coins[r] = -1;
				newLanesArray[l].m_movingIndices[r] = -1;
			}
			newLanesArray[l].m_isEnteranceClosed = false;
			newLanesArray[l].m_isExitClosed = false;
		}
		for (int l = 0; l < numLanes - 1; ++l) {
			newILanesArray[l] = new IntermediateCoinLane();
			newILanesArray[l].m_coins = new int[numRows];
			for (int r = 0; r < numRows; ++r) {
				newILanesArray[l].m_coins[r] = -1;
			}
		}
		// Old data is copied into the overlapping region. Shrinking 10 rows to 6 keeps rows 0 to
		// 5; growing to 12 rows leaves rows 10 and 11 at -1.
		if (m_coinLanes != null && m_coinLanes.Length > 0) {
			int minNumLanes = Mathf.Min(m_coinLanes.Length, newLanesArray.Length);
			for (int l = 0; l < minNumLanes; ++l) {
				int minNumRows = Mathf.Min(m_coinLanes[l].m_coins.Length, numRows);

				for (int r = 0; r < minNumRows; ++r) {
					newLanesArray[l].m_coins[r] = m_coinLanes[l].m_coins[r];
					if (null != m_coinLanes[l].m_movingIndices) {
						// Moving indices are copied only when the old array covers all copied
						// rows; otherwise they stay -1.
						if (minNumRows <= m_coinLanes[l].m_movingIndices.Length) {
							newLanesArray[l].m_movingIndices[r] = m_coinLanes[l].m_movingIndices[r];
						}
					}
				}
				newLanesArray[l].m_isEnteranceClosed = m_coinLanes[l].m_isEnteranceClosed;
				newLanesArray[l].m_isExitClosed = m_coinLanes[l].m_isExitClosed;
			}
		}
		if (m_intermediateCoinLanes != null && m_intermediateCoinLanes.Length > 0) {
			int minNumILanes = Mathf.Min(m_intermediateCoinLanes.Length, newILanesArray.Length);
			for (int l = 0; l < minNumILanes; ++l) {
				int minNumILaneRows = Mathf.Min(m_coinLanes[l].m_coins.Length, numRows);
				for (int r = 0; r < minNumILaneRows; ++r) {
					newILanesArray[l].m_coins[r] = m_intermediateCoinLanes[l].m_coins[r];
				}
			}
		}
		// Both arrays are replaced together, so lanes and intermediate lanes keep the same row
		// count.
		m_coinLanes = newLanesArray;
		m_intermediateCoinLanes = newILanesArray;
	}
	/// <summary>
	/// Repairs loaded data in place. A missing or short moving-index array is replaced with -1
	/// entries, discarding any short data. Intermediate lanes are forced to count lanes minus one,
	/// and each intermediate lane l gets one entry per row of lane l.
	/// </summary>
	public void CreateMovingIndicesIfNotExist() {
		if (null != m_coinLanes) {
			for (int l = 0; l < m_coinLanes.Length; ++l) {
				int numRows = m_coinLanes[l].m_coins.Length;
				if (null == m_coinLanes[l].m_movingIndices || m_coinLanes[l].m_movingIndices.Length < numRows) {
					m_coinLanes[l].m_movingIndices = new int[numRows];
					for (int r = 0; r < numRows; ++r) {
						m_coinLanes[l].m_movingIndices[r] = -1;
					}
				}
			}
			if (null == m_intermediateCoinLanes || m_intermediateCoinLanes.Length != m_coinLanes.Length - 1) {
				// A wrong count replaces the whole array, dropping its existing contents; the loop
				// below then fills the null slots.
				m_intermediateCoinLanes = new IntermediateCoinLane[m_coinLanes.Length - 1];
			}
			for (int l = 0; l < m_intermediateCoinLanes.Length; ++l) {
				if (null == m_intermediateCoinLanes[l]) {
					m_intermediateCoinLanes[l] = new IntermediateCoinLane();
				}
				int ilaneLength = m_coinLanes[l].m_coins.Length;
				if (null == m_intermediateCoinLanes[l].m_coins || m_intermediateCoinLanes[l].m_coins.Length != ilaneLength) {
					m_intermediateCoinLanes[l].m_coins = new int[ilaneLength];
					for (int i = 0; i < ilaneLength; ++i) {
						m_intermediateCoinLanes[l].m_coins[i] = -1;
					}
				}
			}
		}
	}
	/// <summary>
	/// The floor length is split into CoinRowCount + 1 intervals starting at startZ.
	/// </summary>
	public CoinEnumerator EnumerateCoinPosition(float startZ, float floorLength) {
		return new CoinEnumerator(this, startZ, floorLength);
	}
	public int ObjectCount {
		get {
			return m_obstacles.Length;
		}
	}
	/// <summary>
	/// Without trans, the stored pose is applied as a local pose. With trans, it is treated as
	/// relative to trans and converted to world space.
	/// </summary>
	public LevelObject SetInstancePosition(LevelObject instance, int index, Transform trans = null) {
		ObstacleLocation location = m_obstacles[index];
		if (null == trans) {
			instance.cachedTransform.localPosition = location.m_position;
			instance.cachedTransform.localRotation = location.m_rotation;
		} else {
			instance.cachedTransform.position = trans.TransformPoint(location.m_position);
			instance.cachedTransform.rotation = trans.rotation * location.m_rotation;
		}
		return instance;
	}
	/// <summary>
	/// Returns null, not an empty array, when none are defined. Each object is a new named
	/// GameObject placed relative to levelRoot.
	/// </summary>
	public MovingObject[] CreateMovingObjects(Transform levelRoot) {
		if (null == m_movingObjects || 0 == m_movingObjects.Length) {
			return null;
		}
		MovingObject[] movingObjects = new MovingObject[m_movingObjects.Length];
		for (int i = 0; i < movingObjects.Length; ++i) {
			MovingObjectLocation location = m_movingObjects[i];
			GameObject go = new GameObject(location.m_name);
			MovingObject movingObject = go.AddComponent<MovingObject>();
			movingObject.cachedTransform.position = levelRoot.TransformPoint(location.m_position);
			movingObject.cachedTransform.rotation = levelRoot.rotation * location.m_rotation;
			movingObject.m_speed = location.m_speed;
			movingObject.m_startDistance = location.m_startDistance;
			movingObjects[i] = movingObject;
		}
		return movingObjects;
	}


	public struct CoinEnumerator {
		/// <summary>
		/// Each normal lane owns 10 bits of m_jumpFlags starting at bit 10 × lane: the low 6 bits
		/// hold the jump index and the next 4 hold the jump location. Lane 1, for example, uses
		/// bits 10 to 15 and 16 to 19, so three lanes fill bits 0 to 29.
		/// </summary>
		const int JUMP_INDEX_SHIFT = 10;
		const uint JUMP_INDEX_MASK = 0x3fu;
		/// <summary>
		/// Jump location settings that should start to jump from
		/// this currentJumpLocation == -1 --> not jumping now
		/// If jumpLocation starts from 0, it treated as if the current jump location is -1
		/// So that the jump should start from 1. If a jump become reached to the end,
		/// calculate the CurrentJumpLocation with Location that start with the jump.
		/// That means the MovingNext does not make the JumpLocation to start from 0.
		/// </summary>
		const int JUMP_LOC_SHIFT = 6;
		const uint JUMP_LOC_MASK = 0xfu;
		ObjectConfiguration m_config;
		int m_currentRow;
		int m_currentLane;
		Vector3 m_curPos;
		float m_interval;
		float m_startZ;
		uint m_jumpFlags;
		/// <summary>
		/// A null intermediate array is replaced on the config itself so that MoveNext can read its
		/// Length. Starting at lane -1 makes the first MoveNext land on lane 0.
		/// </summary>
		public CoinEnumerator(ObjectConfiguration config, float startZ, float length) {
			if (null == config.m_intermediateCoinLanes) {
				config.m_intermediateCoinLanes = new IntermediateCoinLane[0];
			}
			m_config = config;
			m_currentRow = 0;
			m_currentLane = -1;
			m_curPos = Vector3.zero;
			// A length of 30 with 5 rows gives an interval of 5.
			m_interval = length / (config.CoinRowCount + 1);
			m_startZ = startZ;
			m_jumpFlags = 0;
		}
		public bool MoveNext() {
			int coin;
			// find next coin
			do {
				++m_currentLane;
				// Within a row, normal lanes are visited first and then intermediate lanes; after
				// the last of them the walk moves to the next row.
				if (m_currentLane == m_config.m_coinLanes.Length + m_config.m_intermediateCoinLanes.Length) {
					m_currentLane = 0;
					++m_currentRow;
					if (m_config.CoinRowCount <= m_currentRow) {
						return false;
					}
				}
				if (m_currentLane < m_config.m_coinLanes.Length) {
					coin = m_config.m_coinLanes[m_currentLane].m_coins[m_currentRow];
				} else {
					coin = m_config.m_intermediateCoinLanes[m_currentLane - m_config.m_coinLanes.Length].m_coins[m_currentRow];
				}
			} while (coin == -1);
			UpdateCurPos();
			return true;
		}
		public Vector3 Current {
			get {
				return m_curPos;
			}
		}
		/// <summary>
		/// if returns 'normal lane' -->  < m_config.m_coinLanes.Length
		/// else -- 'intermediate lane'
		/// </summary>
		public int CurrentLane {
			get {
				return m_currentLane;
			}
		}
		public int CurrentRow {
			get {
				return m_currentRow;
			}
		}
		public int MovingObjectIndex {
			get {
				// Intermediate lanes have no moving indices, so they report -1, as do lanes with a
				// missing or empty array.
				if (m_config.m_coinLanes.Length <= m_currentLane || null == m_config.m_coinLanes[m_currentLane].m_movingIndices || 0 == m_config.m_coinLanes[m_currentLane].m_movingIndices.Length) {
					return -1;
				}
				return  m_config.m_coinLanes[m_currentLane].m_movingIndices[m_currentRow];
			}
		}
		public int CurrentJumpIndex {
			// Multiplication binds tighter than the shift, so this reads the lane's 6-bit field;
			// intermediate lanes always give 0.
			get { return m_currentLane < m_config.m_coinLanes.Length ? (int)(m_jumpFlags >> JUMP_INDEX_SHIFT * m_currentLane) & (int)JUMP_INDEX_MASK : 0; }
			private set {
				// The shift amount is (10 × lane) & 31, and the field is cleared before the new
				// value is OR-ed in.
				m_jumpFlags &= ~(JUMP_INDEX_MASK << (JUMP_INDEX_SHIFT * m_currentLane & 31));
				m_jumpFlags |= (uint)(value << (JUMP_INDEX_SHIFT * m_currentLane & 31));
			}
		}
		public int CurrentJumpLocation {
			get {
				// For an intermediate lane, the coin value itself is returned instead of a packed
				// field.
				return m_currentLane < m_config.m_coinLanes.Length
					? (int)(m_jumpFlags >> (JUMP_INDEX_SHIFT * m_currentLane + JUMP_LOC_SHIFT)) & (int)JUMP_LOC_MASK
					: m_config.m_intermediateCoinLanes[m_currentLane - m_config.m_coinLanes.Length].m_coins[m_currentRow];
			}
			private set {
				m_jumpFlags &= ~(JUMP_LOC_MASK << (JUMP_INDEX_SHIFT * m_currentLane + JUMP_LOC_SHIFT & 31));
				m_jumpFlags |= (uint)(value << (JUMP_INDEX_SHIFT * m_currentLane + JUMP_LOC_SHIFT & 31));
			}
		}
		void UpdateCurPos() {
			Vector3 pos;
			if (m_currentLane < m_config.m_coinLanes.Length) {
				int line = m_config.m_coinLanes[m_currentLane].m_coins[m_currentRow];
				// Normal-lane coins sit at the centre of their row band and intermediate coins on
				// the band boundary. With startZ 0 and interval 5, row 0 gives z 2.5 and 5
				// respectively.
				pos.z = m_startZ + (m_currentRow + 0.5f) * m_interval;
				const float LANE_INTERVAL = 2.0f;
				// Lanes are centred on x = 0 at 2-unit spacing, so 3 lanes give x -2, 0 and 2; the
				// two intermediate lanes fall at -1 and 1.
				pos.x = (-0.5f * (m_config.m_coinLanes.Length - 1) + m_currentLane) * LANE_INTERVAL;
				pos.y = 0.0f;
				int jumpIndex = CurrentJumpIndex;
				int curJumpLocation = CurrentJumpLocation;
				// The arc advances one step. It continues only if this coin's location matches the
				// stored location or that location's jump start; otherwise it restarts at step 0
				// of the coin's own location.
				++ jumpIndex;
				if (curJumpLocation != line && m_config.m_coinHeight.GetJumpStartLocation(curJumpLocation) != line) {
					curJumpLocation = line;
					jumpIndex = 0;
				}
				// Reaching the jump length restarts the arc; for example, step 3 of a 4-step jump
				// increments to 4 and resets to 0.
				if (m_config.m_coinHeight.GetJumpLength(curJumpLocation) <= jumpIndex) {
					jumpIndex = 0;
					curJumpLocation = line;
				}
				pos.y = m_config.m_coinHeight.GetHeight(curJumpLocation, jumpIndex);
				// Saved per lane so that the next coin in this lane continues from this step.
				CurrentJumpIndex = jumpIndex;
				CurrentJumpLocation = curJumpLocation;
			} else {
				int ilane = m_currentLane - m_config.m_coinLanes.Length;
				int line = m_config.m_intermediateCoinLanes[ilane].m_coins[m_currentRow];
				pos.z = m_startZ + (m_currentRow + 1.0f) * m_interval;
				const float LANE_INTERVAL = 2.0f;
				pos.x = (-0.5f * (m_config.m_coinLanes.Length - 2) + ilane) * LANE_INTERVAL;
				// Intermediate coins always use step 0 of their location and do not touch the jump
				// flags.
				pos.y = m_config.m_coinHeight.GetHeight(line, 0);
			}
			m_curPos = pos;
		}
	}
}
