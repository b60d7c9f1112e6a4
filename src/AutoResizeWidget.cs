/*
 * Stretches the attached widget horizontally to match another UI rect, inset by a pixel offset;
 * Start applies the serialized target, and UpdateAnchor can retarget later.
 */
using UnityEngine;
using ZenvaVio;

[RequireComponent(typeof(UIWidget))]
public class AutoResizeWidget : CustomBehaviour
{
	[SerializeField]
	private UIRect m_horizontalAnchorTarget;
	[SerializeField]
	private int m_anchorWidthOffset;
	
	private UIWidget m_widget;
	
	/// Cached UIWidget component
	public UIWidget widget
	{
		get
		{
			if(null==m_widget)
				m_widget = gameObject.GetComponent<UIWidget>();
			
			return m_widget;
		}
	}

	/// UpdateAnchors
	void Start()
	{
		UpdateAnchor(m_horizontalAnchorTarget, m_anchorWidthOffset);
	}
	
	/// updates the anchors to given widget
	public void UpdateAnchor(UIRect _target, int _widthOffset)
	{
		// Both values are saved before the null check, so a null target still replaces the stored
		// settings but leaves the anchors as they were.
		m_horizontalAnchorTarget = _target;
		m_anchorWidthOffset = _widthOffset;
		
		if(null == _target)
			return;
		
		widget.leftAnchor.target = m_horizontalAnchorTarget.cachedTransform;
		widget.rightAnchor.target = m_horizontalAnchorTarget.cachedTransform;
		
		// Opposite signs inset both edges: an offset of 10 makes the widget 20 narrower than the
		// target.
		widget.leftAnchor.absolute = m_anchorWidthOffset;
		widget.rightAnchor.absolute = -m_anchorWidthOffset;
	}
}
