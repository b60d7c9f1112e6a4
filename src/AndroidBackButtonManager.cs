/*
 * Routes the Escape key, which Unity reports for the Android back button, to the one registered
 * handler that is drawn frontmost.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidBackButtonManager : ZenvaVio.SingletonBehaviour<AndroidBackButtonManager>
{
	List<IAndroidBackButton> m_backables = new List<IAndroidBackButton>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	static DepthComparer ms_comparer = new DepthComparer ();
	/// <summary>
	/// Inserts at the position the binary search gives under the comparer, so the list stays sorted
	/// with the frontmost handler at index 0. A negative search result is the bitwise complement of
	/// the insertion point.
	/// </summary>
	public void Register(IAndroidBackButton b)
	{
		int index = m_backables.BinarySearch (b, ms_comparer);
		if (index < 0) {
			index = ~index;
		}
		m_backables.Insert(index, b);
	}

	public void UnRegister(IAndroidBackButton b)
	{
		m_backables.Remove(b);
	}

	void OnBackButton()
	{
		if (0 < m_backables.Count) {
			m_backables[0].OnPressed ();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBackButton();
		}
	}

	private class DepthComparer : IComparer<IAndroidBackButton>
	{
		public int Compare(IAndroidBackButton p1, IAndroidBackButton p2)
		{
			int layer1 = p1.gameObject.layer;
			UICamera cam1 = UICamera.FindCameraForLayer(layer1);

			int layer2 = p2.gameObject.layer;
			UICamera cam2 = UICamera.FindCameraForLayer(layer2);
	
			int r = (int) (cam1.cachedCamera.depth - cam2.cachedCamera.depth);
			if (0 == r) {
				r = p1.cachedPanel.depth - p2.cachedPanel.depth;
			}

			// Negated so that higher camera depth, then higher panel depth, sorts first.
			return -r;
		}
	}
}
