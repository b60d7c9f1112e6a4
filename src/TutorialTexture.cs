/*
 * Widens the tutorial texture to the popup camera's aspect when the camera is wider, keeping its
 * height. Example: height 600 with camera aspect 1.78 over texture aspect 1.5 gives width 1068.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class TutorialTexture : MonoBehaviour
{
	[SerializeField] Camera m_popupCamera = null;
	
	void Start()
	{
		if (null == m_popupCamera)
		{
			return;
		}
			
		UITexture tex = gameObject.GetComponent<UITexture>();
		
		Debug.Log("Texture aspect ratio: " + tex.aspectRatio);
		Debug.Log("Camera aspect ratio: " + m_popupCamera.aspect);
		
		if (m_popupCamera.aspect > tex.aspectRatio)
		{
			tex.aspectRatio = m_popupCamera.aspect;
			tex.width = (int)(tex.height * tex.aspectRatio);
		}
	}
}
