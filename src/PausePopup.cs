/*
 * Shows this popup only while the game state is PAUSE and hides it otherwise. Closing it sets the
 * state back to PLAY and restores the stored time scale.
 */
using UnityEngine;

public class PausePopup : GamePlayPopup
{
	void Start()
	{
		gameObject.SetActive(false);
	}

	protected override void OnGameStateChange (GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		switch(_next) {
		case GamePlayAttribute.GameState.PAUSE:
			gameObject.SetActive(true);
			break;
		default:
			gameObject.SetActive(false);
			break;
		}
	}

	protected override void OnClose (Popup.Result _result){
		base.OnClose (_result);
		
		gameData.gameState = GamePlayAttribute.GameState.PLAY;
		Time.timeScale = gameData.timeScale;
	}
}
