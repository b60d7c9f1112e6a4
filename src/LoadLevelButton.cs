using UnityEngine;

/// <summary>
/// A button that loads its scene when pressed.
/// </summary>
public class LoadLevelButton : MonoBehaviour
{
	[SerializeField] string m_levelName = string.Empty;

	public void OnButtonPressed()
	{
		Application.LoadLevel(m_levelName);
	}
}
