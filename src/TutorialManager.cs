/*
 * Runs the tutorial: Start decides from a saved flag whether to play and waits for the level and
 * item managers. It then hands the level manager one override configuration per instantiated floor
 * until the list is used up. Triggers call it to show or hide the arrow and to finish, which saves
 * the flag and destroys the manager.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

/// <summary>
/// Manager class for tutorial.
/// </summary>
public class TutorialManager : SingletonBehaviour<TutorialManager>
{
	private const string		TUTORIAL_KEY = "tutorial";

	[SerializeField]
	private ObjectConfiguration[]	m_tutorialConfigs;
	[SerializeField]
	private TutorialUI				m_tutorialUIPrefab;

	private int						m_configIndex;
	private TutorialUI				m_tutorialUI;

	public bool alwaysPlayTutorial = false;

	/// <summary>
	/// Created lazily from the prefab and kept inactive until an arrow is shown; null when no
	/// prefab is set.
	/// </summary>
	private TutorialUI tutorialUI
	{
		get
		{
			if(null == m_tutorialUI && null != m_tutorialUIPrefab)
			{
				m_tutorialUI = Instantiate(m_tutorialUIPrefab) as TutorialUI;
				m_tutorialUI.gameObject.SetActive(false);
			}

			return m_tutorialUI;
		}
	}

	private IEnumerator Start()
	{
		UnityEngine.Debug.Log("TutorialManager.Start");

		// A missing key reads as 0, so a fresh install counts as not played.
		bool tutorialIsPlayed = PlayerPrefs.GetInt(TUTORIAL_KEY) > 0;
		bool playTutorial = false;

		if(tutorialIsPlayed && !alwaysPlayTutorial)
		{
			playTutorial = alwaysPlayTutorial;
		}
		else
		{
			while(null == LevelManager.instance || null == ItemManager.instance)
			{
				UnityEngine.Debug.LogWarning(string.Format("Either LevelManager or ItemManager instances are null. LevelManager={0}, ItemManager={1}",
					LevelManager.instance, ItemManager.instance));
				yield return null;	
			}

			if(null == m_tutorialConfigs || 0 == m_tutorialConfigs.Length)
			{
				UnityEngine.Debug.LogWarning("m_tutorialConfig is null.");
			}
			else
			{
				// wait one frame due to SystemInitializer's destory.
				yield return null;

				LevelManager lm = LevelManager.instance;

				// The first configuration is set before the level reset; later floors advance
				// through OnFloorInstantiate.
				m_configIndex = 0;
				lm.overrideConfiguration = m_tutorialConfigs[m_configIndex];
				lm.onFloorInstantiated += OnFloorInstantiate;
				lm.Reset(false);

				ItemManager im = ItemManager.instance;
				im.enableAutoItemGeneration = false;

				playTutorial = true;
			}
		}

		// For a played tutorial or an empty configuration list, the manager removes itself at
		// once.
		if(!playTutorial)
			DestroyImmediate(gameObject);
	}

	private void OnDestroy ()
	{
		UnityEngine.Debug.Log("[TutorialManager.OnDestroy]");
	}

	private void OnFloorInstantiate(Floor _floor)
	{
		LevelManager lm = LevelManager.instance;
		// With three configurations, Start applies index 0, the first two floors move to 1 and 2,
		// and the third reaches 3, clearing the override and unsubscribing.
		if(++m_configIndex >= m_tutorialConfigs.Length)
		{
			lm.overrideConfiguration = null;
			lm.onFloorInstantiated -= OnFloorInstantiate;
		}
		else
		{
			lm.overrideConfiguration = m_tutorialConfigs[m_configIndex];
		}
	}

	public void ShowTutorialArrow(InputHandler.InputDirection _direction)
	{
		if(null == tutorialUI)
		{
			Debug.LogWarning("m_tutorialUI is null.");
			return;
		}

		tutorialUI.gameObject.SetActive(true);
		tutorialUI.arrowDirection = _direction;
	}

	public void HideTutorialArrow()
	{
		if(null != tutorialUI)
			tutorialUI.gameObject.SetActive(false);
	}

	public void FinishTutorial()
	{
		UnityEngine.Debug.Log("PLayer finished playing tutorial.");

		// The flag makes the next Start skip the tutorial unless alwaysPlayTutorial is set.
		PlayerPrefs.SetInt(TUTORIAL_KEY, 1);

		if(null != tutorialUI)
			Destroy(tutorialUI.gameObject);
			
		Destroy(gameObject);
	}
}
