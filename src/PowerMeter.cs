/*
 * Shows the icon and the remaining-time meter for a picked-up item effect, driven by three
 * messenger events registered in Start and removed in OnDestroy. START makes the sibling Timer
 * count down the effect duration and shows the meter. WARN starts the icon blink tween and a
 * whole-second countdown, and STOP resets the tween and hides everything.
 */
using UnityEngine;
using ZenvaVio;

[RequireComponent(typeof(ZenvaVio.Timer))]
public class PowerMeter : GamePlayUI
{
	public const string START = "powermeter_start";
	public const string STOP = "powermeter_shop";
	public const string WARN = "powermeter_warn";
	
	/// <summary>
	/// Indexed by the integer value of the item type, so the entries must follow the order of
	/// ItemData.ItemType and cover every value received; type value 0 uses the first entry.
	/// </summary>
	private static readonly string[] ITEM_ICONS = new string[] {
		"icon_glider",
		"icon_magnet",
		"icon_nikiairshoe",
		"icon_rainbowsock",
		"icon_shieldvest",
		"icon_mangoes_X2",
		"icon_slowdown",
		"icon_speedup",
		"icon_headstart_rocket",
		"icon_extratime"
	};
	
	[SerializeField]	private UISprite m_meter;
	[SerializeField]	private UISprite m_icon;
	[SerializeField]	private TweenAlpha m_iconTween;
	[SerializeField]	private CountDownUI m_countDown;
	
	private ZenvaVio.Timer m_timer;
	
	protected override void Awake() 
	{
		base.Awake();
		m_timer = gameObject.GetComponent<ZenvaVio.Timer>();
	}

	void Start() 
	{
		Messenger<ItemData, float>.Register(START, OnPlayerPickupItem);
		Messenger<ItemData>.Register(STOP, OnItemEffectEnd);
		Messenger<ItemData, float>.Register(WARN, OnItemEffectAlmostStop);
		// Registration happens before deactivation, so the handlers stay attached while the meter
		// is hidden and can reactivate it.
		gameObject.SetActive(false);
	}
	
	protected override void OnDestroy() 
	{
		Messenger<ItemData, float>.Unregister(START, OnPlayerPickupItem);
		Messenger<ItemData>.Unregister(STOP, OnItemEffectEnd);
		Messenger<ItemData, float>.Unregister(WARN, OnItemEffectAlmostStop);
	}
	
	protected override void OnGameStateChange (GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
	}
	
	void OnPlayerPickupItem(ItemData _itemData, float effectDuration)
	{
		// A destroyed Unity object compares equal to null, so this catches calls that reach a
		// destroyed meter.
		if(null == this)
			return;
		
		m_timer.CountDown(effectDuration, _itemData.ignoreTimeScale);
		gameObject.SetActive(true);
		if(null != m_icon) {
			m_icon.spriteName = ITEM_ICONS[(int)_itemData.itemType];
		}
		if(null != m_countDown) {
			m_countDown.gameObject.SetActive(false);
		}
	}
	
	void OnItemEffectEnd(ItemData _item)
	{
		if(null == this)
			return;
			
		if(null != m_iconTween) {
			// Resets to the tween's start value, so a stopped blink does not leave the icon
			// part-faded.
			m_iconTween.value = m_iconTween.from;
			m_iconTween.enabled = false;
		}
		
		if(null != m_countDown) {
			m_countDown.gameObject.SetActive(false);
		}
		
		gameObject.SetActive(false);
	}
	
	void OnTimerStop(float _time)
	{
		gameObject.SetActive(false);
	}
	
	void OnItemEffectAlmostStop(ItemData _item, float _remainingTime)
	{
		if(null != m_iconTween) {
			m_iconTween.enabled = true;
			m_iconTween.ignoreTimeScale = _item.ignoreTimeScale;
			m_iconTween.ResetToBeginning();
			m_iconTween.PlayForward();
		}
		if(null != m_countDown) {
			m_countDown.gameObject.SetActive(true);
			// The cast truncates, so 4.7 s remaining starts the countdown at 4.
			m_countDown.CountDown((int)_remainingTime);
		}
	}
	
	void Update() 
	{
		if(null != m_meter) {
			// Runs each frame while active, so the fill tracks the timer continuously.
			m_meter.fillAmount = m_timer.reverseNormalizedTime;
		}
	}
}
