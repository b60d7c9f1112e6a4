/*
 * Component that owns one Challenge and turns game events, passed in by subclasses through
 * IncreaseProgress, into progress. Completion broadcasts COMPLETED once and disables the
 * component, after which IncreaseProgress ignores further input. Claim broadcasts CLAIMED.
 */
using UnityEngine;
using ZenvaVio;
using System.Collections;
using System.Collections.Generic;

public class ChallengeLogic : MonoBehaviour
{ 
	public const string COMPLETED = "challenge_completed";
	public const string CLAIMED = "challenge_claimed";

	[SerializeField] string[] m_ids;
	[SerializeField] Challenge m_data = new Challenge(string.Empty);

	public IEnumerable ids {
		get { return m_ids; }
	}
	
	public Challenge data {
		get 
		{
			return m_data;
		}
		set 
		{
			m_data = value;
		}
	}

	protected virtual void OnEnable() 
	{
		if ( null == m_data ) {
			Debug.LogWarning("Challenge's data is null.");
			enabled = false;
			return;
		}

		// A claimed challenge starts disabled, so it takes no more progress.
		if ( Challenge.Status.CLAIMED == m_data.status ) {
			Debug.LogWarning("This challenge was finished: " + m_data);
			enabled = false;
		}
	}

	#region Public member functions
	public virtual void Copy(Challenge from)
	{
		if ( null == m_data ) {
			return;
		}

		m_data.Copy(from);
	}

	public bool HasCompleted() 
	{
		if ( null == m_data ) {
			return false;
		}

		return m_data.HasCompleted();
	}

	public bool Claim()
	{
		if ( null == m_data ) {
			return false;
		}

		//check if the data can be finished
		if ( ! m_data.CanClaim() ) {
			return false;
		}
		
		m_data.Claim();

		// Sent only after the status changed, so listeners see the challenge as claimed.
		Messenger<Challenge>.Invoke(CLAIMED, m_data);

		return true;
	}

	/// <summary>
	/// Only today's challenge counts, until it completes: ChallengeManager keeps the others turned off.
	/// </summary>
	protected void IncreaseProgress( int _progression )
	{
		if ( ! enabled || null == m_data ) {
			return;
		}

		m_data.current += _progression;
		if ( m_data.HasCompleted() ) {
			OnCompleted();
		}
	}

	protected void OnCompleted() 
	{
		Debug.Log("OnCompleted. enabled: " + enabled);

		//check wether the completed msg had already been boardcasted or not
		if ( enabled ) {

			// enabled doubles as the not-yet-broadcast flag: disabling right after the message
			// keeps it from being sent twice.
			Messenger<Challenge>.Invoke(COMPLETED, m_data);

			enabled = false;
		}
	}
	#endregion
}
