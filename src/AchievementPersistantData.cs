/*
 * Keeps each training achievement's progress count and tier, one Record per id listed by
 * TrainingDb, and stores them in PlayerPrefs under keys built by MakeKey, such as
 * "achievement_<id>_progress". Reset fills default records, Load reads the saved ones and Save
 * writes them back, so Save expects records to have been filled by one of the other two first.
 * When the running version is below 1.2.0, Load reads each record through ConvertSavedData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZenvaVio;

public class AchievementPersistantData : PersistantData< AchievementPersistantData > 
{
	const string RECORD_KEY = "achievement";
	const string PROGRESS_KEY = "progress";
	const string TIER_KEY = "tier";

	public struct Record
	{
		public int progress;
		public int tier;
	}

	public Dictionary< string, Record > records { get; private set; }

	public override void Reset ()
	{
		TrainingDb db = Singleton< TrainingDb >.instance;
		// If TrainingDb or its id list is missing, records is left as it was.
		if (null == db) { return; }

		string[] ids = db.ids;
		if (null == ids) { return; }

		records = new Dictionary< string, Record >();
		foreach (string id in ids)
		{
			Record record = new Record();
			record.progress = 0;
			record.tier = (int)Achievement.Tier.NONE;
			records.Add(id, record);
		}
	}

	public override void Load ()
	{
		TrainingDb db = Singleton< TrainingDb >.instance;
		if (null == db) { return; }

		string[] ids = db.ids;
		if (null == ids) { return; }

		records = new Dictionary< string, Record >();

		AppVersion version = SystemUtils.appVersion;
		// Only a 1.0 version is rewritten inside ConvertSavedData; any other version below 1.2.0
		// falls back to reading the current keys.
		bool convert = version.CompareTo(new AppVersion(1, 2, 0)) < 0;

		foreach(string id in ids)
		{
			// read save and convert
			Record record = convert ? ConvertSavedData(id, version) : LoadSavedRecord(id);
			records.Add(id, record);
		}
	}

	public override void Save ()
	{
		foreach (var pair in records)
		{
			string id = pair.Key;
			var record = pair.Value;

			PlayerPrefs.SetInt(MakeKey(id, PROGRESS_KEY), record.progress);
			PlayerPrefs.SetInt(MakeKey(id, TIER_KEY), record.tier);
		}

		// Flushes the values set above to storage.
		PlayerPrefs.Save();
	}

	private Record LoadSavedRecord(string _id)
	{
		return new Record()
		{
			progress = PlayerPrefs.GetInt( MakeKey(_id, PROGRESS_KEY) ),
			tier = PlayerPrefs.GetInt( MakeKey(_id, TIER_KEY), (int)Achievement.Tier.NONE ),
		};
	}

	private Record ConvertSavedData(string _id, AppVersion _version)
	{
		Record record = new Record();
		bool converted = false;

		if (_version.major == 1 && _version.minor == 0)
		{
			float[] progresses = PlayerPrefUtils.GetFloatArray(MakeKey(_id, "progresses"), 3);
			int tier = PlayerPrefs.GetInt(MakeKey(_id, "reward_index"));

			TrainingDb db = Singleton< TrainingDb >.instance;
			// Scans the three saved progress fractions from the last down and keeps the first one
			// above zero, scaled by that step's target: with fractions {1, 0.5, 0} and targets
			// {10, 20, 40}, index 1 gives 20 * 0.5 = 10.
			for (int i = 2; i >= 0; --i)
			{
				if (progresses[i] > 0.0f)
				{
					record.progress = (int)(db.GetTargets(_id)[i] * progresses[i]);
					break;
				}
			}
			// The saved reward index sits one above the tier value it becomes.
			record.tier = tier - 1;
			converted = true;
		}

		if (!converted)
		{
			record = LoadSavedRecord(_id);
		}

		return record;
	}

	private string MakeKey(string _recordId, string _key)
	{
		return string.Format("{0}_{1}_{2}", RECORD_KEY, _recordId, _key);
	}
}
