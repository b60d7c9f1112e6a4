/*
 * Static front end over SoundManager. Play calls reject null or empty IDs, every call does nothing
 * or returns false when no manager exists, and music already playing is not restarted unless
 * replay is requested.
 */
using UnityEngine;
using ZenvaVio;

public static class SoundPlayer
{
    private static SoundManager ms_soundManager = null;

    /// <summary>
    /// Because UnityEngine.Object overloads ==, a destroyed manager compares equal to null, so this
    /// getter looks the instance up again instead of returning the stale one.
    /// </summary>
    private static SoundManager soundManager
    {
        get
        {
            if (null == ms_soundManager)
            {
                ms_soundManager = SingletonBehaviour<SoundManager>.instance;
            }
            
            return ms_soundManager;
        }
    }
    
    public static void PlayBgm(string _bgm, bool _replay = false)
    {
        if (string.IsNullOrEmpty(_bgm))
        {
            Debug.LogWarning("[SoundManager.PlayBgm] BGM ID is null or empty.");
            return;
        }
        
        if (null == soundManager)
        {
            return;
        }
        
        // 재생 중이 아니거나, 다시 연주요청인 경우
        if (false == soundManager.IsBgmPlaying(_bgm) || _replay)
        {
            soundManager.PlayBgm(_bgm);
        }
    }
    
    public static void StopBgm(string _bgm)
    {
        if (null != soundManager)
        {
            soundManager.StopBgm(_bgm);
        }
    }
    
    public static void PlaySfx(string _sfx)
    {
        if (string.IsNullOrEmpty(_sfx))
        {
            Debug.LogWarning("[SoundManager.PlayBgm] SFX ID is null or empty.");
            return;
        }
        
        if (null == soundManager)
        {
            return;
        }
        
        soundManager.PlaySfx(_sfx);
    }
    
    public static void StopSfx(string _sfx)
    {
        if (null != soundManager)
        {
            soundManager.StopSfx(_sfx);
        }
    }
    
    public static void StopAllSfx()
    {
        if (null != soundManager)
        {
            soundManager.StopAllSfx();
        }
    }
    
    public static void StopAllBgm()
    {
        if (null != soundManager)
        {
            soundManager.StopAllBgm();
        }
    }
    
    public static bool IsBgmPlaying(string _bgm)
    {
        if (null != soundManager)
        {
            return soundManager.IsBgmPlaying(_bgm);
        }
        
        return false;
    }

    public static bool IsSfxPlaying(string _sfx)
    {
        if (null != soundManager)
        {
            return soundManager.IsSfxPlaying(_sfx);
        }
        
        return false;
    }
    
}
