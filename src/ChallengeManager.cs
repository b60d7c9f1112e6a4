using System;
using UnityEngine;
using ZenvaVio;

/// <summary>
/// Picks the day's challenge among the ChallengeLogic components on this object, the same one all
/// day. Its progress (saved at the end of each run) and claim are kept in PlayerPrefs and start over
/// on a new day. The reward is paid by the view that claims it (DailyView).
/// </summary>
public class ChallengeManager : SingletonBehaviour<ChallengeManager>
{
	const string KEY = "challenge.";

	ChallengeLogic m_activeItem;
	/// <summary>
	/// The day as yyyymmdd that m_activeItem was picked for; 0 before the first pick.
	/// </summary>
	int m_day;

	public ChallengeLogic ActiveItem
	{
		get {
			if (Today() != m_day) {
				PickChallenge();
			}
			return m_activeItem;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Picked now, so that only today's challenge counts from the first run on.
		PickChallenge();
		Messenger<Challenge>.Register(ChallengeLogic.COMPLETED, OnChallengeChanged);
		Messenger<Challenge>.Register(ChallengeLogic.CLAIMED, OnChallengeChanged);
		Messenger.Register(GameController.END_GAME, Save);
	}

	void OnDestroy()
	{
		Save();
		Messenger<Challenge>.Unregister(ChallengeLogic.COMPLETED, OnChallengeChanged);
		Messenger<Challenge>.Unregister(ChallengeLogic.CLAIMED, OnChallengeChanged);
		Messenger.Unregister(GameController.END_GAME, Save);
	}

	static int Today()
	{
		DateTime today = DateTime.Today;
		return today.Year * 10000 + today.Month * 100 + today.Day;
	}

	/// <summary>
	/// The date picks the component; the saved state is kept only if it is today's and the same challenge's.
	/// </summary>
	void PickChallenge()
	{
		m_day = Today();
		ChallengeLogic[] logics = GetComponents<ChallengeLogic>();
		m_activeItem = null;
		if (0 == logics.Length) {
			return;
		}
		m_activeItem = logics[(int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay % logics.Length)];

		Challenge data = m_activeItem.data;
		bool saved = m_day == PlayerPrefs.GetInt(KEY + "day") && data.id == PlayerPrefs.GetString(KEY + "id");
		data.current = saved ? PlayerPrefs.GetInt(KEY + "current") : 0;
		data.status = saved ? (Challenge.Status)PlayerPrefs.GetInt(KEY + "status") : Challenge.Status.NONE;
		data.timestamp = DateTime.Today;

		// Only the active one reports completion; a claimed one turns itself off again in OnEnable.
		foreach (ChallengeLogic logic in logics) {
			logic.enabled = (logic == m_activeItem);
		}
		Save();
	}

	void Save()
	{
		if (null == m_activeItem) {
			return;
		}
		Challenge data = m_activeItem.data;
		PlayerPrefs.SetInt(KEY + "day", m_day);
		PlayerPrefs.SetString(KEY + "id", data.id);
		PlayerPrefs.SetInt(KEY + "current", data.current);
		PlayerPrefs.SetInt(KEY + "status", (int)data.status);
		PlayerPrefs.Save();
	}

	void OnChallengeChanged(Challenge _challenge)
	{
		Save();
	}
}
