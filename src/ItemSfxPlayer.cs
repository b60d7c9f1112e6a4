/*
 * Switches music and sounds as item effects change: power-up music at the start, a countdown
 * effect at the warning, and on stop the countdown is halted and gameplay music resumes.
 */
using UnityEngine;
using ZenvaVio;

/// <summary>
/// ItemSfxPlayer
/// This script plays specific sound effect depending on the state of item.
/// </summary>
public class ItemSfxPlayer : MonoBehaviour
{
    [SerializeField] string m_powerupBGM    = "BGM_POWER_UP";
    [SerializeField] string m_countDownSound = "UI_COUNTDOWN";
    [SerializeField] string m_gameplayBGM   = "BGM_GAME";

    #region MonoBehaviour Events
    /// <summary>
    /// Subscribes in Start, so ItemManager must already exist; if it doesn't, no sounds are hooked.
    /// </summary>
    void Start()
    {
        ItemManager itemManager = SingletonBehaviour<ItemManager>.instance;

        if (null != itemManager)
        {
            itemManager.onEffectStart       += OnPlayerCollectItem;
            itemManager.onEffectAlmostStop  += OnItemEffectAlmostStop;
            itemManager.onEffectStop        += OnItemEffectStop;
        }
    }
    #endregion MonoBehaviour Events

    #region Event Listener Methods
    void OnPlayerCollectItem(ItemData _item)
    {
        SoundPlayer.PlayBgm(m_powerupBGM, false);
    }

    void OnItemEffectAlmostStop(ItemData _item, float _remainingTime)
    {
        SoundPlayer.PlaySfx(m_countDownSound);
    }

    void OnItemEffectStop(ItemData _item)
    {
        SoundPlayer.StopSfx(m_countDownSound);
        SoundPlayer.PlayBgm(m_gameplayBGM, false);
    }
    #endregion Event Listener Methods
}
