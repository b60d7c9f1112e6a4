/*
 * Holds one notification's id, texts and date, and moves any date that falls inside a daily quiet
 * window back to the window's end time. The window defaults to 20:00 to 8:30. The constructor sets
 * it before the date because the date setter reads it, and a later change to the window does not
 * adjust a date already stored.
 */
using UnityEngine;

public class Notification
{
	public static readonly System.TimeSpan SILENCE_FROM_DEFAULT = new System.TimeSpan (20, 0, 0);
	public static readonly System.TimeSpan SILENCE_TO_DEFAULT = new System.TimeSpan (8, 30, 0);
	
	protected int m_id;
	protected string m_title;
	protected string m_summary;
	protected string m_message;
	protected System.DateTime m_date;
	
	protected System.TimeSpan m_silenceFrom;
	protected System.TimeSpan m_silenceTo;
	protected double m_silenceTimeSpan;
	
	public Notification ()
	{
		SetSilenceTime (SILENCE_FROM_DEFAULT, SILENCE_TO_DEFAULT);
	}
	
	public Notification(int _id, string _title, string _summary, string _message, System.DateTime _date)
	{
		SetSilenceTime (SILENCE_FROM_DEFAULT, SILENCE_TO_DEFAULT);
		this.id = _id;
		this.title = _title;
		this.summary = _summary;
		this.message = _message;
		this.date = _date;
	}
	
	public virtual int id
	{
		get
		{
			return this.m_id;
		}
		set
		{
			this.m_id = value;
		}
	}
	
	public virtual string title
	{
		get
		{
			return this.m_title;
		}
		set
		{
			this.m_title = value;
		}
	}
	
	public virtual string summary
	{
		get
		{
			return this.m_summary;
		}
		set
		{
			this.m_summary = value;
		}
	}
	
	public virtual string message
	{
		get
		{
			return this.m_message;
		}
		set
		{
			this.m_message = value;
		}
	}
	
	public virtual System.DateTime date
	{
		get
		{
			return this.m_date;
		}
		set
		{
			System.DateTime datetime;
			if ( IsSilenceTime ( value.TimeOfDay ) )
			{
				// Adds a day to times before the window end, so that subtracting m_silenceTo gives
				// the time since the latest window end. For example, 22:00 becomes 8:30 the same
				// day, and 07:00 becomes 8:30 the previous day.
				System.TimeSpan span = value.TimeOfDay < m_silenceTo ? value.TimeOfDay + System.TimeSpan.FromHours(24) : value.TimeOfDay;
				span -= m_silenceTo;
				datetime = value.Subtract (span);
				Debug.Log ( string.Format("{0} notification time is fell into silence time period. Adjusted new notification time to {1}.", value, datetime) );
			}
			else
			{
				datetime = value;
			}
			this.m_date = datetime;
		}
	}

	public System.TimeSpan silenceFrom
	{
		get
		{
			return this.m_silenceFrom;
		}
	}
	public System.TimeSpan silenceTo
	{
		get
		{
			return this.m_silenceTo;
		}
	}
	
	public void SetSilenceTime( System.TimeSpan _from, System.TimeSpan _to )
	{
		this.m_silenceFrom = _from;
		this.m_silenceTo = _to;
		// A window that crosses midnight gets a day added to its end, so 20:00 to 8:30 becomes
		// 32:30 minus 20:00, which is 45000 seconds.
		if ( _to < _from )
		{
			_to += System.TimeSpan.FromHours (24);
		}
		m_silenceTimeSpan = (_to - _from).TotalSeconds;
	}
	
	public bool IsSilenceTime( System.TimeSpan _time )
	{
		// With the default window, 07:00 becomes 31:00, which is 11 hours past 20:00 and so
		// silent, while 09:00 gives 13 hours and is outside the window. Both ends of the window
		// count as silent.
		if ( _time < m_silenceFrom )
		{
			_time += System.TimeSpan.FromHours (24);
		}
		return (_time - m_silenceFrom).TotalSeconds <= m_silenceTimeSpan;
	}
	
	public override string ToString()
	{
		return string.Format ("[Notification: id={0}, title={1}, summary={2}, message={3}, date={4}, silenceFrom={5}, silenceTo={6}]", 
			id, title, summary, message, date, silenceFrom, silenceTo);
	}
	
}
