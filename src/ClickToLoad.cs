/*
 * Loads the named scene each time the left mouse button goes down.
 */
using UnityEngine;

public class ClickToLoad : MonoBehaviour {
	public string scene = string.Empty;

	void Update ()
	{
		if(Input.GetMouseButtonDown(0)) {
			Application.LoadLevel(scene);
		}
	}
}
