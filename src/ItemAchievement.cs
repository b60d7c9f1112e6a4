using UnityEngine;
using ZenvaVio;

/// <summary>
/// Forwards item manager pickup and effect-end events to subclasses, filtered by m_itemType.
/// </summary>
public class ItemAchievement : AchievementLogic
{
	[SerializeField]
	ItemData.ItemType m_itemType = ItemData.ItemType.NONE;
 
	protected virtual void Start()
	{
		Init();
		// Works through events alone, so per-frame updates are switched off.
		enabled = false;
	}

	void OnLevelWasLoaded(int _scene)
	{
		Global.Scene currentScene = (Global.Scene)_scene;
		if( currentScene == Global.Scene.GAMEPLAY || currentScene == Global.Scene.GAMEPLAY)
		{
			// Gameplay scenes bring a fresh item manager, so the handlers are attached again.
			Init();
		}
	}

	void Init(){
		var itemManager = SingletonBehaviour<ItemManager>.instance;
		if (null != itemManager)
		{
			// Removing before adding keeps repeated Init calls from subscribing twice and counting
			// a pickup twice.
			itemManager.onEffectStart -= OnPlayerPickupItem;
			itemManager.onEffectStop -= OnItemEffectStop;
			itemManager.onEffectStart += OnPlayerPickupItem;
			itemManager.onEffectStop += OnItemEffectStop;
		}
	}

	void OnPlayerPickupItem(ItemData _item)
	{
		//if the target item has been collected
		if ( _item.itemType == m_itemType ) {
			//call back
			OnTargetItemCollected( _item );
		} else {
			//another else
			OnNonTargetItemCollected( _item );
		}
	}

	void OnItemEffectStop(ItemData _item)
	{
		//If the target item ends its effect
		if ( _item.itemType == m_itemType ) {
			//call back
			OnTargetItemEffectStop( _item );
		}
	}

	//Call back happens only when the target item has been collected
	protected virtual void OnTargetItemCollected ( ItemData _item ) { }

	//Call back happens only when an unknown item has been collected
	protected virtual void OnNonTargetItemCollected ( ItemData _item ) { }

	//Call back happens only when the target item end its effect
	protected virtual void OnTargetItemEffectStop( ItemData _item ) { }
}
