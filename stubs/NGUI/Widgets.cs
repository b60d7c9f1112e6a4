// Replacement for NGUI: the widgets (UIRect, UIWidget, UILabel, UISprite, UITexture), UIPanel, UIRoot, UIAnchor and the scroll view parts.
using System;
using UnityEngine;

/// <summary>Base of widgets and panels: alpha and the horizontal anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: the target and the offset in pixels from the target's matching edge.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
		public void SetHorizontal(Transform parent, float localPos) { absolute = Mathf.RoundToInt(localPos); }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
	public virtual void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>
	/// Enabled, active, and its own alpha times the alphas of the widgets and panels above it is above 0.01;
	/// a disabled panel above hides it.
	/// </summary>
	public bool isVisible
	{
		get
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			float a = alpha;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (UIRect r in t.GetComponents<UIRect>())
				{
					if (r == this) continue;
					if (r is UIPanel && !r.enabled) return false;
					a *= r.alpha;
				}
			return a > 0.01f;
		}
	}

	/// <summary>With both sides anchored to one target, the width follows the target's width inset by the offsets.</summary>
	public override void UpdateAnchors()
	{
		if (leftAnchor.target == null || leftAnchor.target != rightAnchor.target) return;
		UIRect r = leftAnchor.target.GetComponent<UIRect>();
		if (r is UIWidget) width = ((UIWidget)r).width + rightAnchor.absolute - leftAnchor.absolute;
		else if (r is UIPanel) width = Mathf.RoundToInt(((UIPanel)r).baseClipRegion.z) + rightAnchor.absolute - leftAnchor.absolute;
	}

	void Update() { UpdateAnchors(); }
}

public class UILabel : UIWidget
{
	public string text = "";
	public Font trueTypeFont;
	public int fontSize = 16;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	/// <summary>Width over height; setting it changes the width.</summary>
	public float aspectRatio
	{
		get { return height > 0 ? (float)width / height : 1f; }
		set { width = Mathf.RoundToInt(height * value); }
	}
}

/// <summary>A panel draws the widgets below it; its alpha multiplies theirs. The clip region is x, y, width, height.</summary>
public class UIPanel : UIRect
{
	[SerializeField] private float m_alpha = 1f;
	public int depth;
	public Vector4 baseClipRegion;

	public override float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
}

public class UIDragScrollView : MonoBehaviour { }
