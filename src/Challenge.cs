/*
 * Holds one challenge's serialized state: id, description, progress toward a target, reward,
 * timestamp and claim status. The setters clamp values so current stays between 0 and target. A
 * challenge can be claimed once its progress reaches the target while its status is still NONE.
 */
using System;
using UnityEngine;

[Serializable]
public class Challenge
{
	public enum Status { NONE = 0, CLAIMED }

	[SerializeField] string m_id;
	[SerializeField] int m_current;
	[SerializeField] int m_target;
	[SerializeField] int m_reward;
	[SerializeField] Status m_status;
	[SerializeField] string m_description = string.Empty;
	/// <summary>
	/// Defaults to the local time at which the object is created.
	/// </summary>
	[SerializeField] DateTime m_timestamp = DateTime.Now;

	public Challenge ( string id )
	{
		this.id = id;
	}

	#region properties
	public string id
	{
		get 
		{ 
			return m_id; 
		}
		set 
		{ 
			m_id = value;
		}
	}

	public string description
	{
		get 
		{ 
			return m_description; 
		}
		set 
		{ 
			m_description = value; 
		}
	}

	public int current 
	{ 
		get
		{
			return m_current;
		}
		// Clamping uses the current target, so target must be set first; e.g. with target 10,
		// assigning 15 stores 10.
		set 
		{
			//clamp current progress within 0 and target
			m_current = Mathf.Clamp(value, 0, target); 
		}
	}

	public int target 
	{ 
		get
		{
			return m_target; 
		}
		set 
		{ 
			// A negative target is raised to 0, because Mathf.Clamp checks the lower bound before
			// the upper one.
			m_target = Mathf.Clamp(value, 0, value);
		}
	}

	public int reward 
	{ 
		get
		{
			return m_reward; 
		}
		set 
		{ 
			// Same rule as target: a negative reward becomes 0.
			m_reward = Mathf.Clamp(value, 0, value);
		}
	}

	public DateTime timestamp 
	{ 
		get
		{
			return m_timestamp; 
		}
		set 
		{ 
			m_timestamp = value;
		}
	}

	public Status status 
	{ 
		get
		{
			return m_status; 
		}
		set 
		{
			Debug.Log(value);
			m_status = value;
		}
	}

	public float progressPercent
	{
		get 
		{
			// A zero target reads as 0 percent, so an unset challenge never counts as complete.
			if ( 0 == target ) {
				return 0f;
			}
			
			float percent = ((float)current) / target;
			return Mathf.Clamp01(percent);
		}
	}
	#endregion

	#region Public member functions
	public void Copy(Challenge from)
	{
		if ( null == from ) { return; }

		id = from.id;
		description = from.description;
		// target is copied before current so that current is clamped against the new target; e.g.
		// copying current 8 with target 10 after the target changed would otherwise be cut to the
		// old target.
		target = from.target;
		current = from.current;
		reward = from.reward;
		timestamp = from.timestamp;
		status = from.status;
	}

	/// <summary>
	/// Determine whether the challenge has completed.
	/// </summary>
	/// <returns><c>true</c> if this instance has completed; otherwise, <c>false</c>.</returns>
	public bool HasCompleted ()
	{
		return (1f <= progressPercent);
	}

	/// <summary>
	/// Determine whether the challenge has been completed.
	/// </summary>
	/// <returns><c>true</c> if this instance has completed; otherwise, <c>false</c>.</returns>
	public bool CanClaim ()
	{
		// Once claimed, status is CLAIMED and this returns false.
		return (HasCompleted() && Challenge.Status.NONE == status);
	}

	public void Claim() 
	{
		status = Status.CLAIMED;
	}

	/// <summary>
	/// Gets the localized description.
	/// </summary>
	/// <returns>The localized description.</returns>
	public string GetLocalizedDescription()
	{
		string localizedStr = Localization.TryGet(description);
		// The target is wrapped in NGUI orange colour tags and put in place of {0} in the
		// localized text.
		string targetText = Global.NGUIColorTag.ORANGE + target + Global.NGUIColorTag.END;
		return string.Format(localizedStr, targetText);
	}

	public override string ToString ()
	{
		return string.Format ("[Challenge: id={0}, description={1}, current={2}, target={3}, reward={4}, timestamp={5}, status={6}, progressPercent={7}]", id, description, current, target, reward, timestamp, status, progressPercent);
	}
	#endregion
}
