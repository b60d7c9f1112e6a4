/*
 * Debug panel for Messenger<string, float> on the "test" key: centred buttons register one of
 * three logging handlers, unregister all three, or invoke with fixed arguments, and the register
 * and unregister paths log the delegate count from GetInvocationList.
 */
using UnityEngine;
using ZenvaVio;

public class TestMessenger : MonoBehaviour
{
	public int windowWidth = 400;
	public int windowHeight = 600;

	void Start ()
	{
	}

	void OnGUI ()
	{
		// Centres the area; a window wider than the screen gives a negative x, e.g. a 320-wide
		// screen gives (320 - 400) * 0.5 = -40.
		float x = (Screen.width - windowWidth) * 0.5f;
		float y = (Screen.height - windowHeight) * 0.5f;

		GUILayout.BeginArea(new Rect(x, y, windowWidth, windowHeight));
			GUILayout.BeginVertical();
				if (GUILayout.Button ("Add 1"))
				{
					TestMessengerAdd(1);
				}

				if (GUILayout.Button ("Add 2"))
				{
					TestMessengerAdd(2);
				}

				if (GUILayout.Button ("Add 3"))
				{
					TestMessengerAdd(3);
				}

				if (GUILayout.Button ("Remove All"))
				{
					TestMessengerRemove();
				}

				if (GUILayout.Button ("Invoke"))
				{
					TestMessengerInvoke();
				}
			GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	void OnTestMessenger1 (string text, float duration)
	{
		Debug.LogError("1 message = " + text + ", duration = " + duration);
	}
	
	void OnTestMessenger2 (string text, float duration)
	{
		Debug.LogError("2 message = " + text + ", duration = " + duration);
	}
	
	void OnTestMessenger3 (string text, float duration)
	{
		Debug.LogError("3 message = " + text + ", duration = " + duration);
	}

	void TestMessengerAdd (int n)
	{
		switch(n) {
		case 1: Messenger<string, float>.Register("test", OnTestMessenger1); break;
		case 2: Messenger<string, float>.Register("test", OnTestMessenger2); break;
		case 3: Messenger<string, float>.Register("test", OnTestMessenger3); break;
		default: break;
		}

		System.Delegate[] delegates = Messenger<string, float>.GetInvocationList("test");
		if(delegates != null) {
			Debug.LogError("Register: " + delegates.Length);
		}
	}

	void TestMessengerRemove ()
	{
		// All three handlers are unregistered whichever of them were added.
		Messenger<string, float>.Unregister("test", OnTestMessenger1);
		Messenger<string, float>.Unregister("test", OnTestMessenger2);
		Messenger<string, float>.Unregister("test", OnTestMessenger3);

		System.Delegate[] delegates = Messenger<string, float>.GetInvocationList("test");
		if(delegates != null) {
			Debug.LogError("UnRegister: " + delegates.Length);
		}
	}

	void TestMessengerInvoke ()
	{
		// Sends the fixed text and 0.75 through the "test" key, which the registered handlers log.
		Messenger<string, float>.Invoke("test", "Hello Messenger!", .75f);
	}
}
