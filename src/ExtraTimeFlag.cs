/*
 * Flies a flag sprite from a purchased extra-time booster back to its resting spot and marks the
 * player as holding extra time, then hides the sprite and clears that mark when the extra-time
 * effect starts.
 */
using UnityEngine;
using ZenvaVio;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(UISprite))]
public class ExtraTimeFlag : MonoBehaviour
{
	private Vector3 m_originalPosition;
	private UISprite m_sprite;
	private GameObject m_root;
	
	private PlayerData m_data;
	
	/// <summary>
	/// Start offset from the booster: 90 units left and 20 down in local space.
	/// </summary>
	private Vector3 m_offset = (Vector3.left*90) + (Vector3.down*20);
	
	protected UISprite cachedSprite
	{
		get
		{
			if (null == m_sprite)
			{
				m_sprite = GetComponent<UISprite>();
			}
			
			return m_sprite;
		}
	}
	
	protected GameObject cachedRoot
	{
		get
		{
			if (null == m_root)
			{
				m_root = NGUITools.GetRoot(gameObject);
			}
			
			return m_root;
		}
	}
	
	protected PlayerData cachedData
	{
		get
		{
			if (null == m_data)
			{
				// Stays null while no persistent data exists, and is retried on the next access.
				if (null != PlayerPersistantData.instance)
				{
					m_data = PlayerPersistantData.instance.data;
				}
			}
			
			return m_data;
		}
	}
	
	private void Awake()
	{
		m_originalPosition = transform.localPosition;
	}
	
	private void OnEnable()
	{
		Messenger<BoosterWidget>.Register(BoosterWidget.BOOSTER_BOUGHT, OnBoosterBought);
		Messenger<ItemData, float>.Register(PowerMeter.START, OnBoosterStart);
	}
	
	private void OnDisable()
	{
		Messenger<BoosterWidget>.Unregister(BoosterWidget.BOOSTER_BOUGHT, OnBoosterBought);
		Messenger<ItemData, float>.Unregister(PowerMeter.START, OnBoosterStart);
	}
	
	private void OnBoosterStart(ItemData item, float duration)
	{
		if (null == this)
		{
			return;
		}
		
		if (item.itemType != ItemData.ItemType.EXTRA_TIME)
		{
			return;
		}
		
		cachedSprite.enabled = false;
		if (null != cachedData)
		{
			cachedData.hasExtraTime = false;
		}
	}
	
	private void OnBoosterBought(BoosterWidget widget)
	{
		if (null == this || null == widget || null == cachedSprite || null == cachedRoot)
		{
			return;
		}
		
		if (widget.type != ItemData.ItemType.EXTRA_TIME)
		{
			return;
		}
		
		// Snaps to the widget in world space, then offsets in local space so the flag starts
		// beside it.
		transform.position = widget.transform.position;
		transform.localPosition += m_offset;
		cachedSprite.enabled = true;
		if (null != cachedData)
		{
			cachedData.hasExtraTime = true;
		}
		
		// After a 0.5 s delay it eases back to the position saved in Awake over 0.5 s.
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.5f, m_originalPosition);
		tp.method = UITweener.Method.EaseIn;
		tp.delay = 0.5f;
		animation.Play();
	}
}
