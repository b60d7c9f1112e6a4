/*
 * Raises the game's time scale in steps as the player's distance grows. LateUpdate moves
 * speedIndex up at most one step per frame once the distance passes the next SpeedDb threshold,
 * then writes that step's speed to timeScale. The component runs only in PLAY. While a rocket item
 * is active it is switched off and timeScale is set to 1.
 */
using UnityEngine;
using ZenvaVio;

public class GamePlaySpeedUp : SingletonBehaviour<GamePlaySpeedUp>
{
	public delegate void SpeedChangeCallback(int _speed);
	public SpeedChangeCallback onSpeedChange;

	private GamePlayAttribute m_gameData;
	private PlayerScore m_playerScore;
	private SpeedDb m_speedDb;
	private int m_dbIndex;

	private GamePlayAttribute gameData
	{
		get
		{
			if ( null == m_gameData ) m_gameData = GamePlayAttribute.instance;
			return m_gameData;
		}
	}

	private PlayerScore playerScore
	{
		get
		{
			if ( null == m_playerScore )
			{
				m_playerScore = PlayerScore.instance;
			}
			return m_playerScore;
		}
	}

	private SpeedDb speedDb
	{
		get
		{
			if ( null == m_speedDb ) m_speedDb = Singleton<SpeedDb>.instance;
			return m_speedDb;
		}
	}

	public int speedIndex
	{
		get{ return m_dbIndex; }
		set
		{ 
			// Clamped to 0..maxSpeedIndex; subscribers get the clamped index even when it did not
			// change.
			m_dbIndex = Mathf.Clamp(value, 0, maxSpeedIndex); 
			if ( null != onSpeedChange ) onSpeedChange(m_dbIndex);
		}
	}

	public int maxSpeedIndex
	{
		// Last valid index into speeds. Distances is read at speedIndex+1 up to this index, so it
		// needs as many entries as speeds.
		get{ return speedDb.speeds.Count - 1; }
	}

	private void OnItemStart(ItemData item, float duration)
	{
		if ( ItemData.ItemType.ROCKET == item.itemType )
		{
			enabled = false;
			gameData.timeScale = 1.0f;
		}
	}

	private void OnItemStop(ItemData item)
	{
		if ( ItemData.ItemType.ROCKET == item.itemType )
		{
			enabled = true;
		}
	}

	private void Start()
	{
		if ( null != gameData )
		{
			gameData.onStateChange += OnGameStateChange;
		}
		Messenger<ItemData, float>.Register(PowerMeter.START, OnItemStart);
		Messenger<ItemData>.Register(PowerMeter.STOP, OnItemStop);
	}

	private void OnDestroy()
	{
		Messenger<ItemData, float>.Unregister(PowerMeter.START, OnItemStart);
		Messenger<ItemData>.Unregister(PowerMeter.STOP, OnItemStop);
	}

	private void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		if ( GamePlayAttribute.GameState.PLAY == _next )
		{
			enabled = true;
		}
		else if ( GamePlayAttribute.GameState.PLAY == _prev )
		{
			enabled = false;
		}
	}

	private void LateUpdate()
	{
		if ( speedIndex < maxSpeedIndex )
		{
			// With distances 0, 100, 300 and index 0, a distance of 150 exceeds distances[1] and
			// moves the index to 1; 300 must then be exceeded to reach index 2.
			if ( playerScore.distance > speedDb.distances[speedIndex+1]  )
			{
				speedIndex++;
			}
		}
		gameData.timeScale = speedDb.speeds[speedIndex];
	}
}
