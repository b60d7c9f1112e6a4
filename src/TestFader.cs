/*
 * On a first touch beginning or a left click, fades the ScreenFader singleton from white to black
 * over 1, logging any exception.
 */
using UnityEngine;
using ZenvaVio;

public class TestFader : MonoBehaviour {
	// Update is called once per frame
	void Update ()
	{
		if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)) {
			try {
				SingletonBehaviour<ScreenFader>.instance.Fade(Color.white, Color.black, 1);
			}
			catch(System.Exception e) {
				Debug.LogError(e);
				Debug.LogError(e.StackTrace);
			}
		}
	}
}
