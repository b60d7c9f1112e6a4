/*
 * Base for HUD labels; disables itself without a label or game data.
 */
using UnityEngine;

public class GamePlayLabel : GamePlayUI 
{
	[SerializeField] protected UILabel m_label;

	private void OnEnable()
	{
		if (null == m_label || null == gameData)
		{
			enabled = false;
		}
	}
}
