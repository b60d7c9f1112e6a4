/*
 * Extension methods for searching, building paths through, aiming and repositioning Transform
 * hierarchies. Iterate walks depth-first in pre-order and returns the first transform for which
 * the predicate is true; IterateUpWard does the same along the parent chain. The find methods wrap
 * these walkers, and the collecting variants use a predicate that adds matches to a list and
 * returns false so the walk visits every node.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtension
{
	public static Transform FindAncestor (this Transform p_current, string p_name)
	{
		// The lambda captures p_name and ignores its parameter; p_current itself is tested first,
		// so a transform named p_name finds itself.
		System.Func< Transform, object, bool> func = delegate(Transform current, object param) {
			return current.name == p_name;
		};
		Transform transform = IterateUpWard(p_current, func);
		if (transform == null) {
			Debug.LogWarning(p_name + " cannot be found.");
		}
		return transform;
	}

	public static Transform FindAncestor (this Transform p_current, System.Func< Transform, object, bool> p_function, object p_param)
	{
		System.Func< Transform, object, bool> func = delegate(Transform current, object param) {
			return p_function(current, param);
		};
		return IterateUpWard(p_current, func, p_param);
	}

	public static Transform FindInHierarchy (this Transform p_current, string p_name)
	{
		System.Func< Transform, object, bool> func = delegate(Transform current, object param) {
			return current.name == p_name;
		};
		// Order is pre-order from p_current: with children A and B, and C under A, the visit order
		// is p_current, A, C, B.
		Transform transform = Iterate (p_current, func);
		if (transform == null) {
			Debug.LogWarning(p_name + " cannot be found.");
		}
		return transform;
	}

	public static Transform FindInHierarchy (this Transform p_current, System.Func< Transform, object, bool> p_function, object p_param)
	{
		System.Func< Transform, object, bool> func = delegate(Transform current, object param) {
			return p_function(current, param);
		};
		return Iterate (p_current, func, p_param);
	}
	
	public static Transform[] FindChildrenInHierarchy (this Transform p_current, string p_name)
	{
		List<Transform> children = new List<Transform>();
		
		// childList is the children list handed to Iterate as its parameter; returning false keeps
		// the walk going to the end.
		System.Func< Transform, object, bool> func = delegate(Transform current, object childList) {
			if (current.name == p_name) {
				((List<Transform>)childList).Add (current);
			}
			return false;
		};
		
		Iterate (p_current, func, children);
		
		if (children.Count == 0) {
			Debug.LogWarning(p_name + " cannot be found.");
		}
		
		return children.ToArray ();
	}

	public static List<T> FindComponentsInHierarchy<T>(this Transform p_current) where T : Component
	{
		List<T> children = new List<T>();
		
		// GetComponent adds at most one component of T per node, and the list is captured directly
		// rather than passed as the parameter.
		System.Func< Transform, object, bool> func = delegate(Transform current, object arg) {
			T component = current.GetComponent<T>();
			if(component != null) {
				children.Add(component);
			}
			return false;
		};

		Iterate(p_current, func);
		
		if (children.Count == 0) {
			Debug.LogWarning("Unable to found type");
		}
		return children;
	}

	public static Transform[] FindChildrenInHierarchy (this Transform p_current, System.Func<Transform, object, bool> p_function, object p_param)
	{
		List<Transform> children = new List<Transform> ();
		System.Func< Transform, object, bool> func = delegate(Transform current, object childList) {
			// p_function receives the captured p_param, while childList is the result list; unlike
			// the name overload, no warning is logged on zero matches.
			if (p_function(current, p_param)) {
				((List<Transform>)childList).Add (current);
			}
			return false;
		};
		Iterate (p_current, func, children);
		return children.ToArray ();
	}

	/// <summary>
	/// Builds the path from p_target's name down to p_current's, both included: for Root/A/B,
	/// B.GetPathTo(Root) gives "A/B", then "Root/A/B". A target that is not an ancestor yields an
	/// empty string.
	/// </summary>
	public static string GetPathTo (this Transform p_current, Transform p_target)
	{
		Transform current = p_current;
		string path = current.name;
		bool success = false;
		while(current != null && current.parent != null) {
			path = current.parent.name + "/" + path;
			if(current.parent == p_target) {
				success = true;
				break;
			}
			current = current.parent;
		}
		if(success) {
			return path;
		}
		return string.Empty;
	}

	/// <summary>
	/// Excludes both ends: for Root/A/B/C, C.GetPathBetween(Root) builds "B/", then "A/B/", and the
	/// last slash is removed to give "A/B". A direct child of p_target and a non-ancestor both
	/// yield an empty string.
	/// </summary>
	public static string GetPathBetween(this Transform p_current, Transform p_target)
	{
		string path = string.Empty;
		Transform current = p_current;
		bool success = false;
		while(current != null && current.parent != null) {
			if(current.parent == p_target) {
				success = true;
				break;
			} else {
				path = current.parent.name + "/" + path;
			}
			current = current.parent;
		}

		if(success) {
			int index = path.LastIndexOf('/');
			if(index >= 0) {
				path = path.Remove(index);
			} else {
				path = string.Empty;
			}
			return path;
		}
		return string.Empty;
	}

	public static float GetLookAngle (this Transform p_this, Transform p_lookTarget)
	{
		return p_this.GetLookAngle (p_lookTarget.position);
	}

	public static float GetLookAngle (this Transform p_this, Vector3 p_lookTarget)
	{
		// InverseTransformPoint puts the target in local space, and Atan2(x, z) gives the signed
		// yaw from local forward: local (1, 0, 1) gives 45, local +x gives 90, behind gives ±180;
		// height is ignored.
		Vector3 forwardVector = p_this.InverseTransformPoint (p_lookTarget);
		float angle = Mathf.Atan2 (forwardVector.x, forwardVector.z) * Mathf.Rad2Deg;
		return angle;
	}

	/// <summary>
	/// Recursion depth equals the hierarchy depth below p_current.
	/// </summary>
	public static Transform Iterate (this Transform p_current, System.Func< Transform, object, bool> p_function, object p_param = null)
	{
		if(p_function(p_current, p_param)) {
			return p_current;
		}

		for (int i = 0; i < p_current.childCount; i++) {
			Transform childTransform = Iterate (p_current.GetChild (i), p_function, p_param);
			if (childTransform != null) {
				return childTransform;
			}
		}
		return null;
	}
	
	public static Transform IterateUpWard (this Transform p_current, System.Func< Transform, object, bool> p_function, object p_param = null)
	{
		if(p_function(p_current, p_param)) {
			return p_current;
		}

		Transform current = p_current;
		// The loop tests every transform up to and including the root; p_current itself is
		// checked once before it.
		while(current != null) {
			if(p_function(current, p_param)) {
				return current;
			}
			current = current.parent;
		}
		return null;
	}
	
	public static void Copy (this Transform p_this, Transform p_source, bool p_sharedParent = false)
	{
		// World position and rotation are copied before any reparenting, and assigning parent
		// keeps the world pose; scale is not copied.
		p_this.position = p_source.position;
		p_this.rotation = p_source.rotation;
		
		if (p_sharedParent)
			p_this.parent = p_source.parent;
	}

	public static void SetLayerRecursively(this Transform p_this, int layer)
	{
		// The true argument includes inactive children, and the result includes p_this itself.
		Transform[] list = p_this.GetComponentsInChildren<Transform>(true);
		foreach(Transform node in list) {
			node.gameObject.layer = layer;
		}
	}
	
	public static void AttachTo (this Transform p_this, Transform p_parent, TransformAttachMode p_mode = TransformAttachMode.PARENT_ORIGIN)
	{
		// A null parent leaves the transform untouched.
		if (null != p_parent)
		{
			// Locals are saved before reparenting because assigning parent keeps the world pose
			// and rewrites the local values.
			var position 			= p_this.localPosition;
			var originalLocalScale 	= p_this.localScale;
			var localRotation 		= p_this.localRotation;
			var rotation 			= p_this.rotation;

			p_this.parent = p_parent;

			switch (p_mode)
			{
			case TransformAttachMode.PARENT_ORIGIN:
				p_this.localPosition = Vector3.zero;
				p_this.localRotation = Quaternion.identity;
				p_this.localScale = Vector3.one;
				break;
			// Restores the pre-attach local values, now relative to the new parent.
			case TransformAttachMode.RETAIN_LOCAL_TRANSFORM:
				p_this.localPosition = position;
				p_this.localRotation = localRotation;
				p_this.localScale 	 = originalLocalScale;
				break;
			// Snaps to the parent's origin with unit scale but keeps the world rotation from
			// before the attach.
			case TransformAttachMode.RETAIN_GLOBAL_ROTATION:
				p_this.localPosition = Vector3.zero;
				p_this.rotation 	 = rotation;
				p_this.localScale 	 = Vector3.one;
				break;
			}
		}
	}

	public static void SetLocalX (this Transform p_this, float p_value)
	{
		// Vector3 is a struct, so localPosition is copied, changed and assigned back; changing the
		// copy alone would not move the transform.
		Vector3 position = p_this.localPosition;
		position.x = p_value;
		p_this.localPosition = position;
	}
	
	public static void SetLocalY (this Transform p_this, float p_value)
	{
		Vector3 position = p_this.localPosition;
		position.y = p_value;
		p_this.localPosition = position;
	}
	
	public static void SetLocalZ (this Transform p_this, float p_value)
	{
		Vector3 position = p_this.localPosition;
		position.z = p_value;
		p_this.localPosition = position;
	}
}
