/*
 * Shows the fixed text "V. 1.2.0" in the attached UILabel when the object starts.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class VersionLabel : MonoBehaviour
{
	void Start()
	{
		UILabel label = gameObject.GetComponent<UILabel> ();
		if (null != label)
		{
			label.text = string.Format ("V. {0}.{1}.{2}", 1, 2, 0);
		}
	}
}
