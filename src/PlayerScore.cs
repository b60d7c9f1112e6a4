/*
 * Keeps the current run's score in one struct and rehashes it through DataValidation after every
 * change. Bonus setters also report each change to bonusCallback. currentScore adds distance,
 * dribble, kick-off, level-bonus and extra points. The object survives scene loads. Awake adds the
 * validation component before Reset, because Reset already uses it.
 */
using UnityEngine;
using ZenvaVio;

public class PlayerScore : SingletonBehaviour<PlayerScore>
{
	/// <summary>
	/// Raw score fields, written only by members that call UpdateHash afterwards.
	/// </summary>
	private struct Score
	{
		public float 	distance;
		public float 	levelBonus;
		public int 	kickOffBonus;
		public int 	extra;
		public int		dribbleBonus;
		public float	glideDistance;
	}
	private Score m_data;
	private DataValidation m_validation;
	public bool shouldPlayLevelBonusAnimation;

	public float distance
	{
		get{ return m_data.distance; }
		set{ m_data.distance = value; m_validation.UpdateHash(m_data); }
	}

	public float glideDistance
	{
		// Gliding distance is reported only while it does not exceed the total distance; otherwise
		// it is 0.
		get{ return m_data.distance >= m_data.glideDistance ? m_data.glideDistance : 0.0f; }
	}

	public float levelBonus
	{
		get{ return m_data.levelBonus; }
		set{ m_data.levelBonus = value; m_validation.UpdateHash(m_data); }
	}

	public int levelBonusScore
	{
		// Truncated toward zero: 1234.7 m at 0.1 gives 123.
		get{ return (int)(distance * levelBonus); }
	}

	public int currentScore
	{
		// Sums before truncating: 1234.7 + 50 + 100 + 123 + 15 = 1522.7, giving 1522.
		get{ return (int)(distance + dribbleBonus + kickOffBonus + levelBonusScore + extra); }
	}

	public int currentScoreCopy{ get; set; }
	public int levelBonusScoreCopy{ get; set; }

	public delegate void ScoreCallback(int _score);
	public ScoreCallback bonusCallback;

	public int kickOffBonus 
	{
		get{ return m_data.kickOffBonus; }
		set{ SetBonus(value, ref m_data.kickOffBonus); }
	}

	public int extra
	{
		get{ return m_data.extra; }
		set{ SetBonus(value, ref m_data.extra); }
	}

	public int dribbleBonus
	{
		get{ return m_data.dribbleBonus; }
		set{ SetBonus(value, ref m_data.dribbleBonus); }
	}

	public void AddDistance(float  distance, bool flying)
	{
		m_data.distance += distance ;
		if ( flying )
		{
			// Flying distance counts toward both totals.
			m_data.glideDistance += distance;
		}
		m_validation.UpdateHash(m_data);
	}

	private void SetBonus(int _value, ref int _bonus)
	{
		// Subscribers get the difference, not the new total: extra going from 15 to 30 reports 15.
		int bonusDiff = _value - _bonus;
		_bonus = _value;
		if ( null != bonusCallback ) bonusCallback(bonusDiff);
		m_validation.UpdateHash(m_data);
	}

	public void Reset()
	{
		m_data.distance = 0.0f;
		m_data.glideDistance = 0.0f;
		m_data.dribbleBonus = 0;
		m_data.kickOffBonus = 0;
		m_data.levelBonus = 0.0f;
		m_data.extra = 0;
		m_validation.UpdateHash(m_data);
	}

	public override string ToString ()
	{
		return string.Format 
		(
			"[PlayerScore: levelBonusScore={0}, currentScore={1}, distance={2}, dribbleBonus={3}, kickOffBonus={4}, levelBonus={5}, extra={6}]", 
		 	levelBonusScore, 
		 	currentScore, 
		 	distance, 
		 	dribbleBonus, 
		 	kickOffBonus, 
		 	levelBonus, 
		 	extra
		);
	}

	private void Awake()
	{
		m_validation = gameObject.AddComponent<DataValidation>();
		Reset();
		DontDestroyOnLoad(gameObject);

	}
}
