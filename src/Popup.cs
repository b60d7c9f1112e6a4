using UnityEngine;

/// <summary>
/// Base of the game's popups. While its object is active it is registered with the
/// AndroidBackButtonManager, so the back button cancels the topmost popup.
/// </summary>
public class Popup : ZenvaVio.CustomBehaviour, IAndroidBackButton
{
	public enum Result
	{
		NONE,
		OK,
		CONFIRMED,
		CANCELED
	}

	[SerializeField] Popup[] m_children = new Popup[0];

	Popup m_parent;
	UIPanel m_panel;

	/// <summary>
	/// Raised after the popup has hidden itself.
	/// </summary>
	public event System.Action<Popup, Result> onCloseCallback;

	public Popup[] children
	{
		get { return m_children; }
	}

	public UIPanel cachedPanel
	{
		get
		{
			if (null == m_panel)
			{
				m_panel = NGUITools.FindInParents<UIPanel>(gameObject);
			}
			return m_panel;
		}
	}

	protected virtual void Awake()
	{
	}

	void OnEnable()
	{
		ZenvaVio.SingletonBehaviour<AndroidBackButtonManager>.GetInstanceOrCreate().Register(this);
	}

	/// <summary>
	/// Also runs when the popup is destroyed.
	/// </summary>
	void OnDisable()
	{
		if (null != AndroidBackButtonManager.instance)
		{
			AndroidBackButtonManager.instance.UnRegister(this);
		}
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the popup, raises onCloseCallback, then tells the popup that showed it.
	/// </summary>
	protected virtual void OnClose(Result _result)
	{
		Hide();

		if (null != onCloseCallback)
		{
			onCloseCallback(this, _result);
		}

		if (null != m_parent)
		{
			m_parent.OnChildClose(this, _result);
		}
	}

	protected virtual void OnChildClose(Popup _child, Result _result)
	{
	}

	protected void ShowChildPopup(Popup _child)
	{
		_child.m_parent = this;
		_child.Show();
	}

	public void OnOkButtonPressed()
	{
		OnClose(Result.OK);
	}

	public virtual void OnConfirmButtonPressed()
	{
		OnClose(Result.CONFIRMED);
	}

	public void OnCancelButtonPressed()
	{
		OnClose(Result.CANCELED);
	}

	public void OnPressed()
	{
		OnBackButtonPressed();
	}

	/// <summary>
	/// The back button cancels the popup.
	/// </summary>
	public virtual void OnBackButtonPressed()
	{
		OnCancelButtonPressed();
	}
}
