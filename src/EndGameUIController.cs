/*
 * Drives the end-of-game popups: entering RESULT shows a result popup for a new high score, or a
 * level-up popup if a level is available, and each popup close opens another level-up popup while
 * levelling is possible. When no popup is created the state moves to OVER. An extra-time purchase
 * disables the component until extra time starts, so RESULT is ignored in between.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

public class EndGameUIController : CustomBehaviour 
{
	[SerializeField]
	private ResultPopup m_resultPopupPrefab;
	[SerializeField]
	private LevelUpPopup m_levelUpPopupPrefab;
	
	private GamePlayAttribute m_gameData;
    
	private void Awake()
	{
		Messenger.Register(ExtraTimeItemBehaviour.EXTRA_TIME_PURCHASED, OnExtraTimePurchased);
		Messenger.Register(ExtraTimeItemBehaviour.EXTRA_TIME_STARTED, OnExtraTimeStarted);
	}
	
    private IEnumerator Start()
    {
		// Polls each frame until the game data singleton exists before subscribing.
		while (null == GamePlayAttribute.instance)
        {
			yield return null;
		}
		
		m_gameData = GamePlayAttribute.instance;
		m_gameData.onStateChange += OnGameStateChange;
    }
	
	private void OnDestroy()
	{
		Messenger.Unregister(ExtraTimeItemBehaviour.EXTRA_TIME_PURCHASED, OnExtraTimePurchased);
		Messenger.Unregister(ExtraTimeItemBehaviour.EXTRA_TIME_STARTED, OnExtraTimeStarted);
		if (null != m_gameData)
		{
			m_gameData.onStateChange -= OnGameStateChange;
		}
	}

	private void OnExtraTimePurchased()
	{
		if (null != this)
		{
			enabled = false;
		}
	}

	private void OnExtraTimeStarted()
	{
		if (null != this)
		{
			enabled = true;
		}
	}

	private bool InstantiatePopup(Popup _popupPrefab)
	{
		Popup popup = null;
		if (null != _popupPrefab)
		{
			popup = GameObject.Instantiate(_popupPrefab) as Popup;
			popup.onCloseCallback += OnPopupClose;
			OnPopupShow(popup);
		}

		// True only when a prefab was given and instantiated.
		return null != popup;
	}

	private void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		bool popupInstantiated = false;

		if (null == this || !enabled)
		{
			return;
		}

		switch (_next)
		{
		    case GamePlayAttribute.GameState.RESULT:
		        if (null != LevellingSystem.instance && null != ScoringSystem.instance)
				{
					if (ScoringSystem.instance.isNewHighScore)
					{
						popupInstantiated = InstantiatePopup(m_resultPopupPrefab);
					}
					else if (LevellingSystem.instance.canLevelUp)
					{
						popupInstantiated = InstantiatePopup(m_levelUpPopupPrefab);
					}
				}

				if (!popupInstantiated)
				{
					// Setting OVER here raises another state change, which the switch ignores
					// since it handles only RESULT.
					m_gameData.gameState = GamePlayAttribute.GameState.OVER;
				}
		        break;
		}
	}
	
	private void OnPopupShow(Popup _popup)
	{
		if (_popup is LevelUpPopup)
		{
			LevellingSystem levelSys = LevellingSystem.instance;
			if (null == levelSys)
			{
				_popup.Hide();
				m_gameData.gameState = GamePlayAttribute.GameState.OVER;
			}
			else
			{
				// Each level-up popup applies exactly one level up when it appears.
				levelSys.LevelUp();
			}
		}
	}
	
	private void OnPopupClose(Popup _popup, Popup.Result _result)
	{
		LevellingSystem levelSys = LevellingSystem.instance;
		bool popupInstantiated = false;

		if (null != levelSys && levelSys.canLevelUp)
		{
			// Popups chain: every close checks for a further level before finishing the game.
			popupInstantiated = InstantiatePopup(m_levelUpPopupPrefab);
		}

		if (!popupInstantiated)
		{
			m_gameData.gameState = GamePlayAttribute.GameState.OVER;
		}
	}
}
