/*
 * Awards a growing dribble bonus for chains of coin pickups made while not flying. Each such
 * pickup raises currentCombo and restarts a timer of m_comboTime seconds. When that timer
 * finishes, OnComboFinish runs and the combo returns to zero. When the combo reaches m_maxCombo,
 * OnComboFinish runs at once instead. A full combo extends the run of consecutive full combos and
 * pays into PlayerScore, while a shorter one breaks that run.
 */
using UnityEngine;
using ZenvaVio;

public class DribbleBonusManager : SingletonBehaviour<DribbleBonusManager>
{
	private Timer m_comboTimer;
	private PlayerScore m_playerScore;
	private bool m_playerFlying;

	public int currentCombo;
	public int numConsecutiveCombo;

	[SerializeField] private int m_bonus = 5;
	[SerializeField] private float m_comboTime = 0.4f;
	[SerializeField] private int m_maxCombo = 20;
	
	private	PlayerScore playerScore
	{
		get
		{
			if (null == m_playerScore)
			{
				m_playerScore = PlayerScore.instance;
			}
			
			return m_playerScore;
		}
	}

	private void Awake()
	{
		m_comboTimer = gameObject.AddComponent<Timer>();
		m_comboTimer.onFinishCallback += OnComboFinish;
		
		Messenger.Register(Coin.MANGO_COLLECTED_EVENT, OnPlayerCollectCoin);
		Messenger.Register(GamePlayMessage.PLAYER_FLYING, OnPlayerFly);
		Messenger.Register(GamePlayMessage.PLAYER_LANDING, OnPlayerLand);
	}

	private void OnDestroy()
	{
		Messenger.Unregister(Coin.MANGO_COLLECTED_EVENT, OnPlayerCollectCoin);
		Messenger.Unregister(GamePlayMessage.PLAYER_FLYING, OnPlayerFly);
		Messenger.Unregister(GamePlayMessage.PLAYER_LANDING, OnPlayerLand);
	}

	private void OnPlayerFly()
	{
		m_playerFlying = true;
	}

	private void OnPlayerLand()
	{
		m_playerFlying = false;
	}

	private void OnPlayerCollectCoin()
	{
		if (m_playerFlying) return;

		if (null != m_comboTimer)
		{
			currentCombo++;
			if (currentCombo >= m_maxCombo)
			{
				OnComboFinish();
				m_comboTimer.Stop();
			}
			else
			{
				m_comboTimer.CountDown(m_comboTime);
			}
		}
	}
	
	private void OnComboFinish()
	{
		if (currentCombo >= m_maxCombo)
		{
			// Example: with m_bonus 5, the first full combo adds 5, a second in a row adds 10 and
			// a third 15; a combo that ends short resets numConsecutiveCombo to 0.
			numConsecutiveCombo++;

			if (null == playerScore)
			{
				Debug.LogWarning("PlayerScore.instance is null.");
			}
			else
			{
				playerScore.dribbleBonus += m_bonus * numConsecutiveCombo;
			}
		}
		else
		{
			numConsecutiveCombo = 0;
		}

		currentCombo = 0;
	}
}
