/*
 * Displays one booster tier (icon, localized name, price, description) and sells it on press.
 * Setting type looks up the booster info and fills each field at index m_tier - 1. A purchase
 * spends currency, activates the item, saves, broadcasts BOOSTER_BOUGHT with this widget and hides
 * it.
 */
using UnityEngine;
using ZenvaVio;

public class BoosterWidget : MonoBehaviour
{
	private const string HIDE_ANIMATION = "booster_hide";
	private const string SHOW_ANIMATION = "booster_show";

	public const string BOOSTER_BOUGHT = "booster_bought";

	public ItemData.ItemType m_type;
	[Range(1, 5)]
	public int m_tier;

	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
	private UILocalize m_name;
	[SerializeField]
	private UILabel m_price;
	[SerializeField]
	private UILabel m_desc;

	private BoosterInfo m_info;
	
	public ItemData data
	{
		set
		{
			// Tier is assigned before type because the type setter reads m_tier for its lookups; a
			// null item falls back to tier 1 and NONE.
			ItemData dt = value;
			if (null != dt)
			{
				tier = dt.tier;
				type = dt.itemType;
			}
			else
			{
				tier = 1;
				type = ItemData.ItemType.NONE;
			}
		}
	}

	public int tier
	{
		set
		{
			m_tier = value;
			// Icon scale grows with tier: tier 1 gives Lerp(0.5, 1, 0.2) = 0.6, tier 3 gives 0.8,
			// tier 5 gives 1.0.
			m_icon.transform.localScale = Vector3.one*Mathf.Lerp(0.5f, 1.0f, (float)m_tier/5);
		}
	}

	public ItemData.ItemType type
	{
		get { return m_type; }
		set
		{
			m_type = value;
			
			m_info = Singleton<BoosterDb>.instance.GetBoosterInfo(m_type);
			if (null == m_info)
			{
				Debug.LogWarning("Booster info not available.");
				return;
			}

			if (null != m_icon)
			{
				switch (m_type)
				{
			    	case ItemData.ItemType.ROCKET:		m_icon.spriteName = "icon_headstart_rocket_b"; break;
					case ItemData.ItemType.EXTRA_TIME:	m_icon.spriteName = "icon_extratime_b"; break;
			    	default: break;
				}
			}
			
			if (null != m_name)
			{
				m_name.key = m_info.names[m_tier - 1];
				m_name.Localize();
			}

			if (null != m_price)
			{
				int cost = m_info.costs[m_tier - 1];
				m_price.text = cost.ToString();

				if (null != PlayerPersistantData.instance)
				{
					int totalcur = PlayerPersistantData.instance.data.currency;
					// The price turns red only when the cost exceeds current currency; with cost
					// 300 and 300 held it stays white.
					if (cost > totalcur)
					{
						m_price.color = Color.red;
					}
					else
					{
						m_price.color = Color.white;
					}
				}
			}

			LocalizeDescription(Option.instance.language);
		}
	}
	
	private void OnEnable()
	{
		Messenger<Option.Language>.Register(Option.LANGUAGE_CHANGE_EVENT, LocalizeDescription);
	}

	private void OnDisable()
	{
		Messenger<Option.Language>.Unregister(Option.LANGUAGE_CHANGE_EVENT, LocalizeDescription);
	}

	public void Show()
	{
		if (null == m_info)
		{
			Hide(true);
			return;
		}

		gameObject.SetActive(true);
		if (animation)
		{
			animation.Play(SHOW_ANIMATION);
		}
	}

	public void Hide(bool immediate = false) 
	{
		if (null != animation && null != animation[HIDE_ANIMATION])
		{
			if (!immediate)
			{
				// A hide already in progress is not restarted, and this branch does not deactivate
				// the object itself.
				if (animation.IsPlaying(HIDE_ANIMATION))
				{
					return;
				}
				animation.Play(HIDE_ANIMATION);
			}
			else
			{
				animation.Play(HIDE_ANIMATION);
				// Jumping to the clip's end and sampling applies its final pose at once, before
				// the object is deactivated.
				animation[HIDE_ANIMATION].normalizedTime = 1.0f;
				animation.Sample();
				animation.Stop();
				
				OnHideAnimationDone();
			}
		}
		else
		{
			OnHideAnimationDone();
		}
	}
	
	public void OnButtonPressed()
	{
		if (null == ItemManager.instance)
		{
			return;
		}

		if (null == PlayerPersistantData.instance)
		{
			return;
		}

		if (0 == Time.timeScale)
		{
			// Prevent booster effect to be applied whilst game is paused.
			return;
		}
		
		BoosterInfo info = Singleton<BoosterDb>.instance.GetBoosterInfo(m_type);
		if (null == info)
		{
			return;
		}

		// Tier is clamped to the available values, so tier 5 with three values buys tier 3, and
		// the clamped value is kept.
		m_tier = Mathf.Clamp(m_tier, 1, info.values.Length);
		int cost = info.costs[m_tier - 1];
		int totalcur = PlayerPersistantData.instance.data.currency;

		if (cost > totalcur)
		{
			string msg = Localization.TryGet("MSG_NOT_ENOUGH_MANGO");
			Messenger<string, float>.Invoke("notif_display", msg, 2.0f);
		}
		else
		{
			// Apply booster
			ItemData data = new ItemData();
			data.itemType = m_type;
			data.effectDuration = info.values[m_tier - 1];
			
			ItemManager.instance.Activate(data);
			
			PlayerPersistantData.instance.data.currency -= cost;
			PlayerPersistantData.instance.Save();
			
			Messenger<BoosterWidget>.Invoke(BOOSTER_BOUGHT, this);
		}
		
		// The widget hides after any attempt that reaches the price check, whether or not it was
		// bought.
		Hide(false);
	}
	
	private void OnHideAnimationDone()
	{
		gameObject.SetActive(false);
	}
	
	private void LocalizeDescription(Option.Language _lang)
	{
		// Unity reports a destroyed object as null, so a late language event on a destroyed widget
		// does nothing.
		if (null == this)
		{
			return;
		}
			
		if (null != m_name)
		{
			m_name.Localize();	
		}
		
		if (null != m_desc && null != m_info && null != Localization.instance)
		{
			string word = m_info.descriptions[m_tier - 1];
			string desc = Localization.instance.Get(word);
			float val = m_info.values[m_tier - 1];
			m_desc.text = string.Format(desc, val);
			m_desc.trueTypeFont = Localization.instance.currentLanguageFont;
		}
	}
}
