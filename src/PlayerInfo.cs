/*
 * Parse-backed player record: each stored field goes through GetProperty/SetProperty under its C#
 * property name, and ParseFieldName gives its backend name, such as fbid for FBID. Setters return
 * early on an unchanged value, and SetScore can force the write. Clone and the copy constructor
 * copy every field, ObjectId included.
 */
using System;
using Parse;

[ParseClassNameAttribute("PlayerInfo")]
public class PlayerInfo : ParseObject
{
	[ParseFieldName("fbid")]
	public string FBID
	{
		get { return GetProperty<string>("FBID"); }
		set
		{
			// An equal value returns early, so assigning the same FBID again never calls
			// SetProperty; the other setters follow the same rule.
			if (string.Equals(FBID, value))
			{
				return;
			}

			SetProperty<string>(value, "FBID");
		}
	}

	[ParseFieldName("name")]
	public string Name
	{
		get { return GetProperty<string>("Name"); }
		set
		{
			if (string.Equals(Name, value))
			{
				return;
			}

			SetProperty<string>(value, "Name");
		}
	}

	[ParseFieldName("score")]
	public int Score
	{
		get { return GetProperty<int>("Score"); }
		set
		{
			if (value == Score)
			{
				return;
			}

			SetProperty<int>(value, "Score");
		}
	}

	/// <summary>
	/// With forceDirty the score is written through SetProperty even when unchanged; otherwise the
	/// Score setter's equality check applies.
	/// </summary>
	public void SetScore(int value, bool forceDirty = false)
	{
		if (forceDirty) {
			SetProperty<int>(value, "Score");
		} else {
			Score = value;
		}
	}

	[ParseFieldName("pic_url")]
	public string PictureURL
	{
		get { return GetProperty<string>("PictureURL"); }
		set
		{
			if (string.Equals(PictureURL, value))
			{
				return;
			}
			
			SetProperty<string>(value, "PictureURL");
		}
	}

	[ParseFieldName("hide_opt")]
	public bool HideFromGlobal
	{
		get { return GetProperty<bool>("HideFromGlobal"); }
		set
		{
			if (value == HideFromGlobal)
			{
				return;
			}
			
			SetProperty<bool>(value, "HideFromGlobal");
		}
	}

	// Rank is only used for local info
	public int Rank {
		get;
		set;
	}

	public PlayerInfo() {
	}

	public PlayerInfo(PlayerInfo other) : this() {
		ObjectId = other.ObjectId;
		FBID = other.FBID;
		Name = other.Name;
		Score = other.Score;
		PictureURL = other.PictureURL;
		Rank = other.Rank;
		HideFromGlobal = other.HideFromGlobal;
	}

	/// <summary>
	/// False whenever this ObjectId is null or empty, so two unsaved records never match.
	/// </summary>
	public bool HasSameId(PlayerInfo other) { return !string.IsNullOrEmpty(ObjectId) && ObjectId == other.ObjectId; }

	public PlayerInfo Clone() {
		return new PlayerInfo()
		{
			ObjectId = ObjectId,
			FBID = FBID,
			Name = Name,
			Score = Score,
			PictureURL = PictureURL,
			Rank = Rank,
			HideFromGlobal = HideFromGlobal
		};
	}

	public override string ToString()
	{
		// Rank and HideFromGlobal are omitted from the text.
		return string.Format("[PlayerInfo: FBID={0}, Name={1}, Score={2}, PictureURL={3}]", FBID, Name, Score, PictureURL);
	}
}
