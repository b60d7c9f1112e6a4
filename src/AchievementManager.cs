/*
 * Keeps the runtime achievement list and its saved state in step. RefreshProgress builds one
 * Achievement for each AchievementLogic component on this GameObject that has a saved record,
 * fills it from TrainingDb and that record, hooks its unlock and claim events, and hands it to the
 * component. Unlocks and claims save that one achievement at once, while game end and destruction
 * save all of them. Both events go on to the public callbacks after saving.
 */
using System;
using ZenvaVio;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : SingletonBehaviour<AchievementManager>
{
	[SerializeField] string m_achievementUnlockSoundEffect = "PC_ACHIEVEMENT";

	public Achievement.ProgressionCompleteCallback achievementUnlockCallback;
	public Action<Achievement, int> achievementClaimCallback;

	/// <summary>
	/// Set only in OnDestroy, so SaveAllProgresses can tell a shutdown save from a game-end save.
	/// </summary>
	bool m_isApplicationQuitting;

	void Awake()
	{
		// The manager outlives scene loads, so the END_GAME registration and the achievement list
		// persist across scenes.
		DontDestroyOnLoad(gameObject);
		RefreshProgress();

		Messenger.Register( GameController.END_GAME, OnGameEnd );
	}

	void OnDestroy()
	{
		// The flag must be set before SaveAllProgresses, so that a save object created only for
		// this save is destroyed again.
		m_isApplicationQuitting = true;
		SaveAllProgresses();

		Messenger.Unregister( GameController.END_GAME, OnGameEnd );
	}

	public Achievement[] achievements
	{
		get;
		private set;
	}

	public int unclaimedCount
	{
		get 
		{
			var count = 0;
			foreach ( var achievement in achievements ) {
				if ( achievement.canClaim ) {
					count ++;
				}
			}
			return count;
		}
	}

	public static string GetLocalizedAchievementDescription( Achievement _achievement, Achievement.Tier _tier )
	{
		// Without Localization, the description string is returned as it is, with no target filled
		// in.
		if ( null == SingletonBehaviour<Localization>.instance ) {
			return (_achievement.description);
		}

		//get target progress
		string description = SingletonBehaviour<Localization>.instance.Get(_achievement.description);
		// The localized text gets the next tier's target in its {0}, e.g. 50 when tier is BRONZE
		// and targets are {10,50,100}.
		description = string.Format(description, _achievement.currentTarget.ToString());
		return description;
	}

	public void RefreshProgress()
	{
		//get Achievement record from the persistent data/file
		AchievementPersistantData saveFile = SingletonBehaviour<AchievementPersistantData>.GetInstanceOrCreate("AchievementInfo");
		// On this early return and the one below, achievements keeps its previous value, which is
		// null before the first complete refresh.
		if (null == saveFile) { 
			Debug.LogWarning("AchievementPersistantData is null");
			return; 
		}

		Dictionary<string, AchievementPersistantData.Record> savedRecords = saveFile.records; 
		if (null == savedRecords) {
			return; 
		}

		AchievementLogic[] achievementComponents = gameObject.GetComponents<AchievementLogic>();

		List<Achievement> achievementList = new List<Achievement>();
		TrainingDb database = Singleton<TrainingDb>.instance;
		for (int i=0; i<achievementComponents.Length; i++) 
		{
			Achievement achievementInfo = new Achievement();
			string achievementId = achievementComponents[i].achievementData.id;

			//find achievement's record in persistent file and update progress and level
			AchievementPersistantData.Record record;
			// Components without a saved record are left out of achievements and keep their own
			// achievementData.
			if( !savedRecords.TryGetValue(achievementId, out record) ) {
				continue; 
			}

			achievementInfo.id = achievementId;
			achievementInfo.description = database.GetDescription( achievementId );
			achievementInfo.targets = database.GetTargets( achievementId );
			achievementInfo.rewards = database.GetRewards( achievementId );
			achievementInfo.gamecenterId = database.GetGameCenterAchievementID( achievementId );
			// Progress and tier are set before the handlers are attached, so loading a record
			// fires no unlock, save or sound.
			achievementInfo.progress = record.progress;
			achievementInfo.tier = (Achievement.Tier)record.tier;
			achievementInfo.onProgressionComplete += OnAchievementUnlock;
			achievementInfo.onClaimed += OnAchievementClaimed;

			achievementList.Add(achievementInfo);

			//synchronize with achievement component
			achievementComponents[i].achievementData = achievementInfo;
		}

		achievements = achievementList.ToArray();
	}

	void SetAchievementProgress (Dictionary<string, AchievementPersistantData.Record> _savedRecords, Achievement _achievement)
	{
		if ((_savedRecords == null) || (_achievement == null)) {
			return;
		}

		string achievementId = _achievement.id;

		AchievementPersistantData.Record record;
		if ( !_savedRecords.TryGetValue(achievementId, out record) ) {
			// A missing record is created and added, so the first save of an achievement makes its
			// entry.
			record = new AchievementPersistantData.Record();
			_savedRecords.Add(achievementId, record);
		}
		
		record.progress = _achievement.progress;
		record.tier = (int)_achievement.tier;
		
		// Writing the record back keeps the change whether Record is a class or a struct.
		_savedRecords[achievementId] = record;
	}

	/// <summary>
	/// Saves the progress in the persistent file.
	/// </summary>
	/// <param name="_achievement">Achievement.</param>
	public void SaveProgress(Achievement _achievement)
	{
		//Get persistant data/file
		AchievementPersistantData saveFile = SingletonBehaviour<AchievementPersistantData>.GetInstanceOrCreate("AchievementInfo"); 
		if (null == saveFile) { return; }

		//Get achievement record from the persistant file or create one if it's not existed.
		Dictionary<string, AchievementPersistantData.Record> savedRecords = saveFile.records; 

		//Set the record progress with the _achievement's progress
		SetAchievementProgress(savedRecords, _achievement);
		saveFile.Save();
	}

	/// <summary>
	/// Saves all progresses in the persistent file.
	/// </summary>
	public void SaveAllProgresses()
	{
		bool wasCreated = false;
		// wasCreated tells whether this call made the save object rather than finding an existing
		// one.
		AchievementPersistantData saveFile = SingletonBehaviour<AchievementPersistantData>.GetInstanceOrCreate("AchievementInfo", out wasCreated); 
		if (null == saveFile) { return; }
		Dictionary<string, AchievementPersistantData.Record> savedRecords = saveFile.records; 

		for ( int i=0; i<achievements.Length; i++ ) 
		{
			Achievement achievement = achievements[i];
			SetAchievementProgress(savedRecords, achievement);
		}
		saveFile.Save();

		// Only on shutdown is a save object created by this call destroyed right away; during play
		// it is kept.
		if (m_isApplicationQuitting && wasCreated) {
			DestroyImmediate(saveFile.gameObject);
		}
	}

	/// <summary>
	/// Reports to each online service of achievements progression
	/// </summary>
	public void ReportAllProgresses()
	{
		for (int i=0; i<achievements.Length; i++) 
		{
			Achievement achievement = achievements[i];
			achievement.ReportProgress();	
		}
	}

	/// <summary>
	/// Raised by Achievement.progress when a new value crosses one or more targets, e.g. prev NONE
	/// and next SILVER when progress jumps past two targets at once.
	/// </summary>
	void OnAchievementUnlock(Achievement _achievement, Achievement.Tier _prevTier, Achievement.Tier _nextTier)
	{
		//save progress
		SaveProgress(_achievement);

		//... then call back
		if ( null != achievementUnlockCallback ) {
			achievementUnlockCallback(_achievement, _prevTier, _nextTier);
		}

		//Play sound
		SoundPlayer.PlaySfx(m_achievementUnlockSoundEffect);
	}

	/// <summary>
	/// Raised by Achievement.Claim after the tier has already moved up, so SaveProgress below
	/// stores the new tier, with the reward already added to currency.
	/// </summary>
	void OnAchievementClaimed(Achievement _achievement, int _reward)
	{
		//get player's currency
		PlayerPersistantData saveFile = SingletonBehaviour<PlayerPersistantData>.GetInstanceOrCreate("PlayerInfo");

		//receive a reward to player
		saveFile.data.currency += _reward;
		saveFile.Save();

		SaveProgress(_achievement);

		//call back...
		if ( null != achievementClaimCallback ) {
			achievementClaimCallback(_achievement, _reward);
		}
	}

	void OnGameEnd()
	{
		SaveAllProgresses();
	}
}
