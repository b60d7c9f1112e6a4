/*
 * Plays the configured music on Start, restarting it only when replay is allowed, and stops that
 * music on destroy if so configured.
 */
using UnityEngine;
using ZenvaVio;

public class BgmPlayer : CustomBehaviour
{
	[SerializeField]
    private string m_bgmId = string.Empty;
    
    [SerializeField]
    private bool m_doNotReplay = true;

    [SerializeField]
    private bool m_stopOnChangeScene = true;

	void Start ()
	{
        SoundPlayer.PlayBgm(m_bgmId, !m_doNotReplay);
	}
	
	void OnDestroy()
	{
	    if (m_stopOnChangeScene)
	    {
            SoundPlayer.StopBgm(m_bgmId);
	    }
	}
}
