/*
 * Owns fixed pools of AudioSource channels, one for music and one for effects, built in Awake, and
 * plays sound-database entries on them. Each pool has a parallel array recording the AudioData
 * last started on each channel, which the volume setters use to rescale channels that are playing.
 * A channel's volume is the category volume times the entry's own volume, and mute applies to a
 * whole category. Playing and stopping look channels up by clip, so two IDs that share a clip act
 * as one sound.
 */
using UnityEngine;
using ZenvaVio;

public class SoundManager : SingletonBehaviour<SoundManager>
{
    [SerializeField]
    private bool m_bgmMute = false;
    
    [SerializeField]
    private bool m_sfxMute = false;
    
    [SerializeField]
    private float m_bgmVolume = 1.0f;
    
    [SerializeField]
    private float m_sfxVolume = 1.0f;

    /// <summary>
    /// Read only in Awake, so changing these counts afterwards does not resize the pools.
    /// </summary>
    public int numBgmChanel = 1;
    public int numSfxChanel = 2;

	private AudioSource[] m_sfxPlayers = null;
	private AudioSource[] m_bgmPlayers = null;

    /// <summary>
    /// Index i matches the AudioSource at index i in the player array. An entry is written only
    /// when PlaySound returns that channel.
    /// </summary>
    private AudioData[] m_playingSounds = null;
    private AudioData[] m_playingMusics = null;

    private SoundDb m_db = null;
    
    /// <summary>
    /// Fetched from ZenvaVio.Singleton on first use and cached from then on.
    /// </summary>
    private SoundDb soundDb
    {
        get
        {
            if (m_db == null)
            {
                m_db = ZenvaVio.Singleton<SoundDb>.instance;
            }
            
            return m_db;
        }
    }

	/// <summary>
	/// Returns the ID of the first music channel that is playing, or an empty string when none is.
	/// </summary>
	public string playingBgm
	{
	    get
	    {
	        string playingBgm = string.Empty;
	        for (int i = 0; i < m_playingMusics.Length; ++i)
	        {
	            if (m_bgmPlayers[i].isPlaying)
	            {
	                playingBgm = m_playingMusics[i].id;
	                break;
	            }
	        }
	        
	        return playingBgm;
	    }
	}
    
    public float bgmVolume
    {
        get
        {
            return m_bgmVolume;
        }
        
        // Only playing channels are rescaled. Example: a value of 0.5 with an entry volume of 0.8
        // gives 0.4. Idle channels take the new value the next time PlaySound starts them.
        set
        {
            m_bgmVolume = value;

            for (int i = 0; i < m_bgmPlayers.Length; ++i)
            {
                if (m_bgmPlayers[i].isPlaying)
                {
                    m_bgmPlayers[i].volume = value * m_playingMusics[i].volume;
                }
            }
        }
    }
    
    public float sfxVolume
    {
        get
        {
            return m_sfxVolume;
        }
                
        set
        {
            m_sfxVolume = value;

            for (int i = 0; i < m_sfxPlayers.Length; ++i)
            {
                if (m_sfxPlayers[i].isPlaying)
                {
                    m_sfxPlayers[i].volume = value * m_playingSounds[i].volume;
                }
            }
        }
    }
    
    public bool bgmMute
    {
        get
        {
            return m_bgmMute;   
        }
        
        set
        {
            // Mute is applied to every channel, playing or idle, so a clip started later is also
            // muted.
            m_bgmMute = value;

            for (int i = 0; i < m_bgmPlayers.Length; ++i)
            {
                m_bgmPlayers[i].mute = value;
            }
        }
    }

    public bool sfxMute
    {
        get
        {
            return m_sfxMute;   
        }
        
        set
        {
            m_sfxMute = value;

			for (int i = 0; i < m_sfxPlayers.Length; ++i)
            {
                m_sfxPlayers[i].mute = value;
            }
        }
    }
    
	public void Awake()
	{
		// Both arrays are sized from the channel counts. Each AddComponent puts one more
		// AudioSource on this GameObject and starts it with the serialized mute state.
		m_sfxPlayers = new AudioSource[numSfxChanel];
		m_bgmPlayers = new AudioSource[numBgmChanel];

        m_playingSounds = new AudioData[numSfxChanel];
        m_playingMusics = new AudioData[numBgmChanel];

		// 비어있는 채널들을 추가해 둔다.
		for (int i = 0; i < numSfxChanel; ++i)
		{
			m_sfxPlayers[i] = gameObject.AddComponent<AudioSource>();
			m_sfxPlayers[i].mute = m_sfxMute;
		}
		
		for (int i = 0; i < numBgmChanel; ++i)
		{
			m_bgmPlayers[i] = gameObject.AddComponent<AudioSource>();
			m_bgmPlayers[i].mute = m_bgmMute;
		}
	}

    /// <summary>
    /// Matches by clip reference, not by id: it returns the first enabled channel playing this
    /// clip. Two ids that share a clip find the same channel.
    /// </summary>
    private AudioSource GetPlayer(string _soundId, AudioSource[] _players)
    {
        AudioClip clip = soundDb.GetAudioData(_soundId).clip;
        if (null == clip)
        {
            return null;
        }
        
        for (int i = 0; i < _players.Length; ++i)
        {
			if (_players[i].enabled)
			{
                if (_players[i].clip == clip && _players[i].isPlaying)
                {
                    return _players[i];
                }
			}
        }

        return null;
    }
    
    private int PlaySound(AudioData _soundData, AudioSource[] _players)
    {
        AudioSource player = null;
        int idx = -1;
        
        // A negative channel means "any free channel": the first enabled channel that is not
        // playing is used. If every channel is busy, nothing plays and -1 is returned.
        if (_soundData.channel < 0)
        {
            for (int i = 0; i < _players.Length; ++i)
            {
    			if (_players[i].enabled)
    			{
                    if (false == _players[i].isPlaying)
                    {
                        player = _players[i];
                        idx = i;
                        break;
                    }
    			}
            }
        }
        else if (_soundData.channel < _players.Length)
        {
            player = _players[_soundData.channel];
            idx = _soundData.channel;
        }
        else
        {
            Debug.LogWarning("Invalid chanel: " + _soundData.channel);
        }

        if (null != player)
        {
            // The pool is identified by reference to choose between the music and effect volume.
            player.volume = (_players == m_bgmPlayers ? m_bgmVolume : m_sfxVolume) * _soundData.volume;
            player.clip = _soundData.clip;
            player.loop = _soundData.loop;
            player.Play();
        }
        else
        {
            Debug.LogWarning("Unable to find available chanel.");
        }
        
        // The returned index lets callers record which AudioData now occupies that channel.
        return idx;
    }
    

 	public bool IsBgmPlaying(string _bgmId)
    {
        return GetPlayer(_bgmId, m_bgmPlayers) != null;
    }

    public bool IsSfxPlaying(string _sfxId)
    {
        return GetPlayer(_sfxId, m_sfxPlayers) != null;
    }
	
	/// <summary>
	/// Static helper that logs an error instead of throwing when no SoundManager instance exists.
	/// </summary>
	public static void _PlaySfx(string _soundId)
	{
		if (null == SoundManager.instance)
		{
			Debug.LogError("SoundManager is missing.");
			return;
		}
		
		SoundManager.instance.PlaySfx(_soundId);
	}
    public void PlaySfx(string _soundId)
    {
        // A disabled component ignores play requests, but stop calls still work.
        if (enabled == false)
        {
            return;
        }

        AudioData audioData = soundDb.GetAudioData(_soundId);
        // An entry without a clip plays nothing and leaves the recorded data unchanged.
        if (null == audioData.clip)
        {
            return;
        }

        int channelIndex = PlaySound(audioData, m_sfxPlayers);
        if (channelIndex != -1)
        {
            m_playingSounds[channelIndex] = audioData;
        }
    }
    
    public void PlayBgm(string _soundId)
    {
		if (enabled == false)
		{
			return;
		}

		AudioData music = soundDb.GetAudioData(_soundId);
		if (null == music.clip)
		{
			return;
		}

        int channelIndex = PlaySound(music, m_bgmPlayers);
        if (channelIndex != -1)
        {
            m_playingMusics[channelIndex] = music;
        }
    }
    
    private void StopSound(string _soundId, AudioSource[] _players)
    {
        AudioSource player = GetPlayer(_soundId, _players);
        if (player != null)
        {
            player.Stop();
        }
    }
    
    public void StopSfx(string _sfxId)
    {
        StopSound(_sfxId, m_sfxPlayers);
    }
    
    public void StopBgm(string _bgmId)
    {
        StopSound(_bgmId, m_bgmPlayers);
    }

    private void StopAllSounds(AudioSource[] _players)
    {
		for (int i = 0; i < _players.Length; ++i)
        {
			// Stops every channel, disabled ones included; the recorded AudioData entries are left
			// as they are.
			_players[i].Stop();
        }
    }
    
    public void StopAllSfx()
    {
        StopAllSounds(m_sfxPlayers);
    }
    
    public void StopAllBgm()
    {
        StopAllSounds(m_bgmPlayers);
    }
}
