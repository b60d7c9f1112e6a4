/*
 * Declares the native WeChat entry points, linked from the "__Internal" library, and a static flag
 * recording whether initialization has happened.
 */
using UnityEngine;
using ZenvaVio;
using System.Runtime.InteropServices;

/// <summary>
/// Wechat의 기능을 인터페이스 레이어입니다.
/// </summary>
public class WechatBinding
{
    [DllImport ("__Internal", EntryPoint="_wechatInit")]
	private static extern void _wechatInit(string appId, string description);

    [DllImport ("__Internal", EntryPoint="_wechatShareMessage")]
	private static extern bool _wechatShareMessage(string message);
    
	private static bool initialized = false;
    
    /// <summary>
    /// Returns false on any platform other than Android, true only once the flag is set, and
    /// otherwise logs a reminder.
    /// </summary>
    private static bool checkInitialized()
    {
        if (RuntimePlatform.Android != Application.platform)
        {
            return false;
        }

        if (true == initialized)
        {
            return true;
        }

        Debug.Log("Please call WechatBinding.init() before using any other features of this library.");
        
        return false;
    }
}
