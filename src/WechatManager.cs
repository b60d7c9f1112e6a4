/*
 * Singleton kept alive across scene loads that turns the plugin's text reply into a bool and
 * forwards it to every OnShareCallback subscriber.
 */
using UnityEngine;
using ZenvaVio;

public class WechatManager : SingletonBehaviour<WechatManager>
{
	public delegate void ShareCallback(bool result);
	public ShareCallback OnShareCallback = null;

	[SerializeField]
	private string m_appId = "";
	
	[SerializeField]
	private string m_description = "";
    
    void Awake()
	{
        Init();
        
        DontDestroyOnLoad(gameObject);
	}

	void Init()
	{
	}
    
    public bool Share(string message)
    {
        return false;
    }

	void OnCallbackFromPlugin(string result)
	{
		Debug.Log("WechatManager.OnCallbackFromPlugin(" + result + "), listeners=" + ((OnShareCallback == null) ? 0 : OnShareCallback.GetInvocationList().Length));
	    
//        메신저 플러그인을 이용한 공유하기에 대한 응답이 오는 곳
//        인자로 전달된는 result 문자열은 true/false 중 하나입니다.
	    
        if (null != OnShareCallback)
        {
            // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
            // FormatException for other text.
            bool response = System.Convert.ToBoolean(result);

            OnShareCallback(response);
        }
	}
}
