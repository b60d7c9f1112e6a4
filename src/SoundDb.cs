using UnityEngine;
using System.Collections.Generic;

using ZenvaVio;

/// <summary>
/// Database for retriving sound information based on %table_sfx.
/// </summary>
public class SoundDb : Singleton<SoundDb> {

	#region constants

	/// <summary>
	/// Table name within the csv file (ignore the extension)
	/// </summary>
	private const string TABLE_NAME = "sfx";

	/// <summary>
	/// Database column name to retrieve sound file name
	/// </summary>
	private const string FILENAME_COLUMN = "FILE_NAME";

	/// <summary>
	/// Database column name to retrieve default volume level
	/// </summary>
	private const string VOLUME_COLUMN = "VOLUME";

	/// <summary>
	/// Database column name to determine whether the sound is looping or not
	/// </summary>
	private const string IS_LOOP_COLUMN = "IS_LOOP";

	/// <summary>
	/// Database column name to determine whether the sound is a background music
	/// </summary>
	private const string SOUND_TYPE_COLUMN = "SOUND_TYPE";

	/// <summary>
	/// Database column name to determine which AudioSource to play the sound
	/// </summary>
	private const string CHANNEL_COLUMN = "CHANNEL";

	/// <summary>
	/// Name of type used by %SOUND_TYPE_COLUMN to specify if the sound is a background music
	/// </summary>
	private const string BGM_TYPE = "BGM";
	
	/// <summary>
	/// These paths are relative to a Resources folder and carry no file extension, as
	/// Resources.Load expects.
	/// </summary>
	private const string RESOURCE_PATH	= "Audio/";
	private const string BGM_FOLDER 	= "BGM/";
	private const string SFX_FOLDER 	= "SFX/";
	#endregion

	#region member variables

	/// <summary>
	/// Reference to table
	/// </summary>
	private CsvTable m_table;

	/// <summary>
	/// Sound cache to save used sounds
	/// </summary>
	Dictionary<string, AudioData> m_sounds = new Dictionary<string, AudioData>();
	#endregion

	#region member functions

	/// <summary>
	/// Instantiate the object and load from database
	/// </summary>
	public SoundDb()
	{
		// table "SFX"
		m_table = Database.instance[TABLE_NAME];

		// check if successfully retrieved the database
		if (m_table != null)
		{
			// adding each descriptions to the list
			foreach (string rowId in m_table.rows)
			{
				// preparing the object
				AudioData resource = new AudioData();
				// Row ids become dictionary keys, and Add throws on a duplicate, so every row id
				// must be unique.
				resource.id			= rowId;
				// Any SOUND_TYPE other than "BGM", including an empty one, is treated as SFX.
				resource.type		= m_table[rowId, SOUND_TYPE_COLUMN] == BGM_TYPE ? AudioData.SoundType.BGM : AudioData.SoundType.SFX;
				resource.loop		= m_table.GetBool(rowId, IS_LOOP_COLUMN);
				resource.channel	= m_table.GetInt(rowId, CHANNEL_COLUMN);
				resource.volume		= m_table.GetFloat(rowId, VOLUME_COLUMN);
				
				string soundPath	= RESOURCE_PATH;
				// For example, a BGM row with FILE_NAME "theme" loads "Audio/BGM/theme".
				soundPath		   += resource.type == AudioData.SoundType.BGM ? BGM_FOLDER : SFX_FOLDER;
				soundPath		   += m_table[rowId, FILENAME_COLUMN];
				
				resource.clip = Resources.Load(soundPath) as AudioClip;
				
				// A missing clip only logs a warning. The entry is still cached with no clip.
				if (null == resource.clip)
				{
					Debug.LogWarning(soundPath + " not found.");
				}

				// caching the sound
				m_sounds.Add(rowId, resource);
			}
		}
	}


	/// <summary>
	/// Get audio specification based on sound alias.
	/// </summary>
	/// <param name="_soundId">Id of the sound row to look up</param>
	/// <returns>AudioData object</returns>
	public AudioData GetAudioData(string _soundId)
	{
		// An unknown id returns a new default AudioData, never null. That result is not cached.
		if (m_sounds.ContainsKey(_soundId))
		{
			return m_sounds[_soundId];
		}
		else
		{
			Debug.LogWarning("Audio not found: " + _soundId);
			return new AudioData();
		}
	}

	#endregion
}
