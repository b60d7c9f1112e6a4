using UnityEngine;

/// <summary>
/// A UI that the back button can close; AndroidBackButtonManager orders these by camera and panel depth.
/// </summary>
public interface IAndroidBackButton
{
	GameObject gameObject { get; }
	UIPanel cachedPanel { get; }
	void OnPressed();
}
