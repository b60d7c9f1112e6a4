/*
 * Base for timed item effects on a player. The component stays disabled until EnableEffect
 * receives item data and a living player; enabling it then runs subclass setup in OnEnable, and a
 * coroutine times the effect. The coroutine raises the start, almost-stop and stop events in that
 * order, disabling the component just before the stop event. A player death ends the effect early
 * through the state-change subscription, which OnDisable removes.
 */
using UnityEngine;
using System.Collections;
using System;
using ZenvaVio;

public class ItemBehaviour : CustomBehaviour {

    protected ItemData m_itemData;
    protected Player m_player;
    protected float m_warningTime;
	
	public Action<ItemData> onEffectStop;
	public Action<ItemData, float> onEffectStart;
	public Action<ItemData> onEffectAlmostStop;
    public bool ignoreTimeScale;

    protected virtual void Awake() {
        // Starting disabled means subclass OnEnable setup runs only after EnableEffect has stored
        // the item and player.
        enabled = false;
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() {
        if(null!=m_player) {
            m_player.characterData.onStateChange -= OnPlayerStateChanged;
        }
    }

    public void EnableEffect(ItemData _itemData, Player _player, float _warningTime) {
        if(_itemData==null || null==_player || null==_player.characterData) {
            return;
        }

        if(_player.characterData.state == CharacterData.State.DEAD) {
            Debug.Log ("[ItemBehaviour.EnableEffect] Player is dead.");
            return;
        }

        m_itemData = _itemData;
        if(m_itemData!=null) {
            m_itemData.ignoreTimeScale = this.ignoreTimeScale;
        }

        m_player = _player;
        m_warningTime = _warningTime;

        m_player.characterData.onStateChange += OnPlayerStateChanged;

        enabled = true;
        // Started by name so OnPlayerStateChanged can stop it with StopCoroutine using the same
        // name.
        StartCoroutine("OnItemCollected");
    }

    protected virtual void OnEffectStart() {
		if( onEffectStart != null)
		{
			onEffectStart(m_itemData, m_itemData.effectDuration);
		}
    }

    protected virtual void OnEffectAlmostStop() {
		if( onEffectAlmostStop != null)
		{
			onEffectAlmostStop(m_itemData);
		}
    }

    protected virtual void OnEffectStop() {
		if( onEffectStop != null)
		{
			onEffectStop(m_itemData);
		}
    }
		
    protected virtual IEnumerator OnItemCollected() {
        if(m_itemData==null) {
            yield break;
        }

        OnEffectStart();

        // Example: duration 10 and warning 3 waits 7 seconds, raises the almost-stop event, then
        // waits 3. A warning of 0, or of 10 or more, gives one 10-second wait with no almost-stop
        // event.
        if(0 < m_warningTime && m_warningTime < m_itemData.effectDuration) {
            yield return StartCoroutine(WaitForSeconds(m_itemData.effectDuration-m_warningTime));

            OnEffectAlmostStop();

            yield return StartCoroutine(WaitForSeconds(m_warningTime));
        } else {
            yield return StartCoroutine(WaitForSeconds(m_itemData.effectDuration));
        }

        enabled = false;
        OnEffectStop();
    }

    protected IEnumerator WaitForSeconds(float _seconds) {
        // Unity's WaitForSeconds counts scaled time, so the real-time branch is taken when the
        // item's timing must not follow Time.timeScale.
        if(ignoreTimeScale) {
            yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(_seconds));
        } else {
            yield return new WaitForSeconds(_seconds);
        }
    }

    protected virtual void OnPlayerStateChanged (CharacterData.State _prev, CharacterData.State _next) {
        if(_next == CharacterData.State.DEAD) {
            Debug.Log ("[ItemBehaviour.OnPlayerStateChanged] Player is dead.");

            StopCoroutine("OnItemCollected");            
            enabled = false;
            OnEffectStop();
        }
    }

}
