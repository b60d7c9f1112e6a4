/*
 * Writes the current score into the label every frame and plays a color tween while a SOCKS item
 * effect is active, resetting the color when that effect stops.
 */
using UnityEngine;

public class DistanceCounter : GamePlayLabel
{
	private TweenColor m_tweener;

	private void Start()
	{
		ItemManager itemMgr = ItemManager.instance;
		if (null != itemMgr)
		{
			itemMgr.onEffectStart += OnPlayerPickupItem;
			itemMgr.onEffectStop += OnItemEffectStop;
		}

		m_tweener = m_label.gameObject.GetComponent<TweenColor>();
		if (null != m_tweener)
		{
			m_tweener.enabled = false;
		}
	}

	/// <summary>
	/// This empty override keeps the label visible when play starts or ends, instead of the base
	/// class hiding it.
	/// </summary>
	protected override void OnGameStateChange (GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{

	}

	private void Update()
	{
		m_label.text = playerScore.currentScore.ToString();
	}

	private void OnPlayerPickupItem(ItemData _item)
	{
		if (_item.itemType != ItemData.ItemType.SOCKS)
		{
			return;
		}

		if (null != m_tweener)
		{
			m_tweener.enabled = true;
			m_tweener.ResetToBeginning();
			m_tweener.PlayForward();
		}
	}

	private void OnItemEffectStop(ItemData _item)
	{
		if (_item.itemType != ItemData.ItemType.SOCKS)
		{
			return;
		}
		
		if (null != m_tweener)
		{
			m_tweener.value = m_tweener.from;
			m_tweener.enabled = false;
		}
	}
}
