/*
 * Holds the run's movement tuning, current speed and step distance, the masked life and mango
 * counters, and the game state. Setting gameState logs the change and calls every onStateChange
 * subscriber with the previous and new state. Reset restores the starter values through the masked
 * setters. Update counts consecutive PLAY frames in which stepDistance falls short of the expected
 * movement.
 */
using UnityEngine;
using ZenvaVio;

public class GamePlayAttribute : ZenvaVio.SingletonBehaviour <GamePlayAttribute>
{
	/// <summary>
	/// Raw storage for the three counters; each field holds the real value XORed with the
	/// validation mask.
	/// </summary>
	private struct ImportantData
	{
		public int life;
		public int mango;
		public int mangoMultiplier;
	}

	private const int MAX_STUCK_FRAME = 5;
	private int m_stuckFrame;

	public float starterSpeed = 5.0f;
	public int starterLife = 1;

	public float strafeSpeed = 6.0f;
	public float bounceSpeed = 2.5f;
	public float gravity = 20.0f;
	public float jumpSpeed = 6.0f;
	public float quickLandingSpeed = 20.0f;
	public float knockbackSpeed = 3.0f;

	public float ascendHeight = 5.0f;
	public float ascendingSpeed = 5.0f;

	public float playerSafeDistance = 20.0f;

	public float distanceMultiplier = 1.0f;

	public float timeScale = 1.0f;

	public float speed;
	public float stepDistance;

	public bool isPlayerStuck
	{
		get{ return m_stuckFrame >= MAX_STUCK_FRAME; }
	}

	public bool canDoubleJump;

	private DataValidation m_validation;
	/// <summary>
	/// Adds a DataValidation component on first use and reuses it afterwards.
	/// </summary>
	private DataValidation validation
	{
		get
		{
			if (null == m_validation) m_validation = gameObject.AddComponent<DataValidation>();
			return m_validation;
		}
	}

	private ImportantData m_data;

	public int life
	{
		// XOR with the same mask undoes the stored XOR, so a set of 3 reads back as 3; every
		// setter then passes the whole struct to UpdateHash.
		get{ return m_data.life ^ validation.scoreHash.bitMask; }
		set{ m_data.life = value ^ validation.scoreHash.bitMask; validation.UpdateHash(m_data); }
	}

	public int mango
	{
		get{ return m_data.mango ^ validation.scoreHash.bitMask; }
		set{ m_data.mango = value ^ validation.scoreHash.bitMask; validation.UpdateHash(m_data); }
	}

	public int mangoMultiplier
	{
		get{ return m_data.mangoMultiplier ^ validation.scoreHash.bitMask; }
		set{ m_data.mangoMultiplier = value ^ validation.scoreHash.bitMask; validation.UpdateHash(m_data); }
	}

	public enum GameState
	{
		NONE = -1,
		PLAY,
		PAUSE,
		RETRY,
		RESULT,
		OVER,
		MAX
	}

	public System.Action<GameState, GameState> onStateChange;

	private GameState m_state = GameState.NONE;

	public GameState gameState
	{
		get{ return m_state; }
		// Subscribers are notified even when the new state equals the current one.
		set
		{
			GameState prevState = m_state;
			m_state = value;
			Debug.LogWarning("GameState is changing from " + prevState + " to " + value);
			if ( null != onStateChange ) onStateChange(prevState, value);
		}
	}

	public void Reset()
	{
		speed = starterSpeed;
		life = starterLife;
		mango = 0;
		mangoMultiplier = 1;
		m_stuckFrame = 0;
		canDoubleJump = false;
	}

	private void Update()
	{
		if ( GameState.PLAY == gameState )
		{
			// Expected movement this frame: at speed 5 and 0.02 s per frame it is 0.01, and a
			// stepDistance below that for five frames in a row makes isPlayerStuck true.
			float distance = speed * Time.deltaTime * 0.1f;
			if ( stepDistance < distance ) m_stuckFrame++;
			else m_stuckFrame = 0;
			if ( isPlayerStuck ) Debug.LogWarning("Player getting stuck!");
		}
	}
}
