/*
 * Holds the tutorial arrow sprite and rotates it toward the expected direction; it removes itself
 * when no tutorial manager exists.
 */
using UnityEngine;

public class TutorialUI : MonoBehaviour
{
	[SerializeField]
	private UISprite						m_arrowSprite;

	public InputHandler.InputDirection arrowDirection
	{
		set
		{
			if(null == m_arrowSprite)
				return;

			float rotZ = 0;
			// Any other value, NONE included, leaves the rotation at 0.
			switch(value)
			{
			case InputHandler.InputDirection.RIGHT:	rotZ = 180;	break;
			case InputHandler.InputDirection.UP:	rotZ = 270;	break;
			case InputHandler.InputDirection.DOWN:	rotZ =  90;	break;
			}

			m_arrowSprite.cachedTransform.rotation = Quaternion.Euler(0, 0, rotZ);
		}
	}

	private void Awake()
	{
		if(null == TutorialManager.instance)
			Destroy(gameObject);
	}
}
