using System.Collections;
using UnityEngine;

/// <summary>
/// Plays its animation each time it is activated, raises OnAnimationEndCallback when the animation
/// ends, then deactivates itself.
/// </summary>
public class LevelBonusAnimation : MonoBehaviour
{
	public event System.Action OnAnimationEndCallback;

	void OnEnable()
	{
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		Animation anim = animation;
		if (null != anim)
		{
			anim.Play();
		}

		// At least one frame passes, so the callback never runs inside SetActive(true).
		do
		{
			yield return null;
		} while (null != anim && anim.isPlaying);

		if (null != OnAnimationEndCallback)
		{
			OnAnimationEndCallback();
		}
		gameObject.SetActive(false);
	}
}
