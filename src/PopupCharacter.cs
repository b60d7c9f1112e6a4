using UnityEngine;

/// <summary>
/// The character shown beside popups and the shop; it cheers on request.
/// </summary>
public class PopupCharacter : MonoBehaviour
{
	[SerializeField] string m_yeahAnimation = "yeah";

	/// <summary>
	/// Plays the cheer animation the given number of times in a row.
	/// </summary>
	public void Yeah(int times = 1)
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (null == anim || times < 1)
		{
			return;
		}

		anim.Play(m_yeahAnimation);
		for (int i = 1; i < times; ++i)
		{
			anim.CrossFadeQueued(m_yeahAnimation);
		}
	}
}
