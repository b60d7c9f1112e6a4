/*
 * Shows the mango count on a HUD label and turns a border effect on while a MANGO_2X item effect
 * runs. Handlers go onto the messenger and the item manager in OnEnable and come off in OnDisable.
 * If no item manager exists at enable time, only the messenger handler is attached.
 */
using UnityEngine;
using ZenvaVio;

public class MangoCounter : GamePlayLabel
{
	[SerializeField] private UISprite m_mangoSprite;
	[SerializeField] private MangoCounterFX m_mangoFx;

	private void OnEnable() {
		Messenger.Register(Coin.MANGO_COLLECTED_EVENT, OnMangoCollected);
		
		if(null == ItemManager.instance)
			return;
			
		ItemManager.instance.onEffectStart += OnItemCollected;
		ItemManager.instance.onEffectStop += OnItemEffectStop;
	}
	
	private void OnDisable() {
		Messenger.Unregister(Coin.MANGO_COLLECTED_EVENT, OnMangoCollected);
		
		if(null != ItemManager.instance) {
			ItemManager.instance.onEffectStart -= OnItemCollected;
			ItemManager.instance.onEffectStop -= OnItemEffectStop;
		}
	}
	
	private void OnItemCollected(ItemData item) 
	{
		if(null == item || null == m_mangoFx)
			return;
			
		if(item.itemType == ItemData.ItemType.MANGO_2X)
			m_mangoFx.enabled = true;
	}
	
	private void OnItemEffectStop(ItemData item) 
	{
		if(null == item || null == m_mangoFx)
			return;
		
		if(item.itemType == ItemData.ItemType.MANGO_2X)
			m_mangoFx.enabled = false;
	}
	
	private void OnMangoCollected() 
	{
		if(null == m_mangoSprite) return;
	}
	
	void Update() {
		// Read from the game data each frame, so the label follows the count without depending on
		// the collect event.
		m_label.text = gameData.mango.ToString();
	}

	protected override void OnGameStateChange (GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		// Only NONE and RETRY reactivate the counter; other states leave it as it is.
		if(GamePlayAttribute.GameState.NONE == _next || GamePlayAttribute.GameState.RETRY == _next)
			gameObject.SetActive(true);
	}
}
