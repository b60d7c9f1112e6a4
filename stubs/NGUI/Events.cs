// Replacement for NGUI: EventDelegate, UICamera (with the host's tap) and NGUITools.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// A call to a method without arguments: a method of a MonoBehaviour is kept as target and method name, so a cloned
/// hierarchy calls its own copy; any other callback is kept as it is (and is not cloned).
/// </summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	/// <summary>Removed from its list when the list runs it.</summary>
	public bool oneShot;
	private Action m_callback;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public EventDelegate(Action callback)
	{
		target = callback.Target as MonoBehaviour;
		if (null != target) methodName = callback.Method.Name;
		else m_callback = callback;
	}

	/// <summary>Calls the method whatever its access; a destroyed target is skipped.</summary>
	public void Execute()
	{
		if (null != m_callback) { m_callback(); return; }
		if (null == target || string.IsNullOrEmpty(methodName)) return;
		MethodInfo method = null;
		for (Type t = target.GetType(); null != t && null == method; t = t.BaseType)
			method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (null == method) { Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()"); return; }
		try { method.Invoke(target, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	/// <summary>Runs each delegate of the list that is still in it, in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (null == list) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (null == d || !list.Contains(d)) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// <summary>The first active UICamera whose camera draws that layer.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera c in FindObjectsOfType<UICamera>())
			if (c.enabled && null != c.cachedCamera && 0 != (c.cachedCamera.cullingMask & (1 << layer))) return c;
		return null;
	}

	/// <summary>
	/// The host's tap on an active GameObject: sends it OnClick, so a UIButton on it that is enabled sets UIButton.current
	/// and runs its onClick, and the GameObject's own OnClick handlers run.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (null != go && go.activeInHierarchy) go.SendMessage("OnClick");
	}
}

public static class NGUITools
{
	/// <summary>The topmost GameObject of the hierarchy.</summary>
	public static GameObject GetRoot(GameObject go) { return go.transform.root.gameObject; }

	/// <summary>The first T on the GameObject or above it.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component { return FindInParents<T>(go.transform); }
	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; null != t; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (null != c) return c;
		}
		return null;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		return null != c ? c : go.AddComponent<T>();
	}
}
