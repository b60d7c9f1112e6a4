using UnityEngine;
using ZenvaVio;

/// <summary>
/// Sound Effect Player on item collected (mango collected).
/// </summary>
public class CoinSfxPlayer : MonoBehaviour
{
    [SerializeField] string[] m_sfxList;

    void Awake()
    {
        Messenger.Register(Coin.MANGO_COLLECTED_EVENT, OnPlayerCollectCoin);
    }

    void OnDestroy()
    {
        Messenger.Unregister(Coin.MANGO_COLLECTED_EVENT, OnPlayerCollectCoin);
    }

    void OnPlayerCollectCoin()
    {
        if (null == DribbleBonusManager.instance)
        {
            Debug.LogWarning("DribbleBonusManager.instance is null.");
            return;
        }

        if (null == m_sfxList || 0 == m_sfxList.Length)
        {
            Debug.LogWarning("m_sfxList is null or empty.");
            return;
        }

        // The sound index follows the combo count, clamped to the last entry, e.g. with 3 sounds
        // combos of 2 and above all use index 2.
        int sfxIndex = Mathf.Min(DribbleBonusManager.instance.currentCombo, m_sfxList.Length - 1);

        SoundPlayer.PlaySfx(m_sfxList[sfxIndex]);
    }
}
