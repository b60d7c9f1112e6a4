/*
 * Copies the public alpha onto the UIWidget every frame, in edit mode too, falling back to the
 * sibling UIWidget when none is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class WidgetAlpha : MonoBehaviour {

	[SerializeField]
	UIWidget m_widget;
	public float alpha = 1f;

	private void Start() {
		if (null == m_widget) {
			m_widget = gameObject.GetComponent<UIWidget>();
		}
	}

	private void Update() {
		if (null == m_widget) {
			return;
		}

		m_widget.alpha = alpha;
	}
}
