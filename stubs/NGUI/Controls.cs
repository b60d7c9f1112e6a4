// Replacement for NGUI: the controls (UIButton, UIInput, UIProgressBar, UISlider), UILocalize and UIGrid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenvaVio;

/// <summary>Runs its onClick when tapped (see UICamera.Click) while enabled; disabling it greys its own widget.</summary>
public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] private bool m_isEnabled = true;
	[SerializeField] private Color m_defaultColor;
	[SerializeField] private bool m_hasDefaultColor;

	/// <summary>Unless set, the colour its own widget had when first asked.</summary>
	public Color defaultColor
	{
		get
		{
			if (!m_hasDefaultColor)
			{
				UIWidget widget = GetComponent<UIWidget>();
				m_defaultColor = null != widget ? widget.color : Color.white;
				m_hasDefaultColor = true;
			}
			return m_defaultColor;
		}
		set { m_defaultColor = value; m_hasDefaultColor = true; }
	}

	public bool isEnabled
	{
		get { return enabled && m_isEnabled; }
		set
		{
			Color normal = defaultColor;
			m_isEnabled = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (null != widget) widget.color = value ? normal : disabledColor;
		}
	}

	void OnClick()
	{
		if (null != current || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

/// <summary>A text field: its value is its label's text; Submit runs onSubmit while it is active.</summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	private bool m_selected;

	public string value { get { return label.text; } set { label.text = value; } }

	/// <summary>Changing the focus sends OnSelect(bool) to the GameObject.</summary>
	public bool isSelected
	{
		get { return m_selected; }
		set
		{
			if (value == m_selected) return;
			m_selected = value;
			gameObject.SendMessage("OnSelect", value);
		}
	}

	public void Submit()
	{
		if (!isActiveAndEnabled || null != current) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] private float m_value = 1f;
	public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

/// <summary>
/// Sets the UILabel of its GameObject to the text of `key` in the current language (and the language's font, if it has one),
/// on start, on every enable after that and on each language change; then raises onFinishLocalize.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	public event Action<UILocalize> onFinishLocalize;
	private bool m_started;

	void OnEnable()
	{
		Messenger<Option.Language>.Register(Option.LANGUAGE_CHANGE_EVENT, OnLanguageChange);
		if (m_started) Localize();
	}

	void OnDisable() { Messenger<Option.Language>.Unregister(Option.LANGUAGE_CHANGE_EVENT, OnLanguageChange); }

	void Start()
	{
		m_started = true;
		Localize();
	}

	void OnLanguageChange(Option.Language _language) { Localize(); }

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (null == label || string.IsNullOrEmpty(key)) return;
		label.text = Localization.TryGet(key);
		Font font = null != Localization.instance ? Localization.instance.currentLanguageFont : null;
		if (null != font) label.trueTypeFont = font;
		if (null != onFinishLocalize) onFinishLocalize(this);
	}
}

/// <summary>
/// Lays its active children out in cells, one after the other: by name when sorted, else in the grid's own order
/// (AddChild, InsertChildAt), then the other children in sibling order. A transform given to Skip takes a cell but is
/// not one of `children`.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	/// <summary>Cells spring to their places instead of jumping.</summary>
	public bool animateSmoothly;
	/// <summary>Set to reposition in the next Update.</summary>
	public bool repositionNow;
	private readonly List<Transform> m_order = new List<Transform>();
	private readonly HashSet<Transform> m_skipped = new HashSet<Transform>();

	List<Transform> Cells()
	{
		m_order.RemoveAll(t => t == null || t.parent != transform);
		foreach (Transform t in transform) if (!m_order.Contains(t)) m_order.Add(t);
		m_skipped.IntersectWith(m_order);
		List<Transform> cells = m_order.Where(t => t.gameObject.activeSelf).ToList();
		if (sorted) cells.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return cells;
	}

	/// <summary>The rows in layout order.</summary>
	public Transform[] children { get { return Cells().Where(t => !m_skipped.Contains(t)).ToArray(); } }

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> cells = Cells();
		for (int i = 0; i < cells.Count; ++i)
		{
			Vector3 pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, 0f) : new Vector3(0f, -cellHeight * i, 0f);
			pos.z = cells[i].localPosition.z;
			if (animateSmoothly) SpringPosition.Begin(cells[i].gameObject, pos, 15f);
			else cells[i].localPosition = pos;
		}
	}

	void Update() { if (repositionNow) Reposition(); }

	/// <summary>Appends the transform as the last cell.</summary>
	public void AddChild(Transform t)
	{
		t.parent = transform;
		m_order.Remove(t);
		m_order.Add(t);
		Reposition();
	}

	/// <summary>Appends the transform as a cell that is skipped by `children` (a separator).</summary>
	public void Skip(Transform t)
	{
		m_skipped.Add(t);
		AddChild(t);
	}

	/// <summary>Takes the row at that index out of the grid (it is left without a parent) and returns it.</summary>
	public Transform RemoveChildAt(int index)
	{
		Transform t = children[index];
		m_order.Remove(t);
		t.parent = null;
		Reposition();
		return t;
	}

	/// <summary>Puts the transform into the grid so that it becomes the row at that index.</summary>
	public void InsertChildAt(int index, Transform t)
	{
		t.parent = transform;
		List<Transform> rows = children.Where(c => c != t).ToList();
		m_order.Remove(t);
		m_order.Insert(index < rows.Count ? m_order.IndexOf(rows[index]) : m_order.Count, t);
		Reposition();
	}

	/// <summary>Takes every child out of the grid at once, destroying them if asked.</summary>
	public void RemoveAllChildren(bool destroy)
	{
		foreach (Transform t in transform)
		{
			t.parent = null;
			if (destroy) Destroy(t.gameObject);
		}
		m_order.Clear();
		m_skipped.Clear();
	}
}
