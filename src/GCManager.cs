/*
 * Forces garbage collection once every frameFreq frames, 30 by default.
 */
using UnityEngine;
using System;

public class GCManager : ZenvaVio.SingletonBehaviour<GCManager>
{
	public int frameFreq = 30;
	
	void Update()
	{
		if (0 == (Time.frameCount % frameFreq)) 
			GC.Collect();
	}
}
