using UnityEngine;
using ZenvaVio;

public class GamePlayUI : CustomBehaviour 
{
	/// <summary>
	/// Only the UIWidgets on this GameObject, not its children, are toggled.
	/// </summary>
	private UIWidget[] m_widgets;
	
	protected UIWidget[] widgets
	{
		get { return m_widgets; }
	}
	
	protected GamePlayAttribute gameData { get; private set; }
	
	protected PlayerScore playerScore { get; private set; }
	
	public bool isVisible { get; private set; }
	
	/// <summary>
	/// Subscribes to state changes only when GamePlayAttribute already exists at Awake.
	/// </summary>
	protected virtual void Awake()
	{	
		gameData = GamePlayAttribute.instance;
		playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");
		m_widgets = gameObject.GetComponents<UIWidget>();
		isVisible = true;
		if (null != gameData)
		{
			gameData.onStateChange += OnGameStateChange;
		}
	}

	protected virtual void OnDestroy()
	{

	}
	
	public virtual void MakeVisible(bool _visible)
	{
		isVisible = _visible;
		if (m_widgets != null) 
		{
			for (int j = 0; j < m_widgets.Length; ++j) 
			{
				m_widgets[j].enabled = _visible;
				
				// If the widget has a collider, make it as visible as the widget
				if (m_widgets[j].collider)
				{
					m_widgets[j].collider.enabled = _visible;
				}
			}
		}
	}
	
	/// <summary>
	/// Leaving play hides the HUD widgets and returning shows them; going from PLAY to PLAY runs
	/// both, so the widgets end up visible.
	/// </summary>
	protected virtual void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		if (_prev == GamePlayAttribute.GameState.PLAY)
		{
			MakeVisible(false);
		}
		
		if (_next == GamePlayAttribute.GameState.PLAY)
		{
			MakeVisible(true);
		}
	}
}
