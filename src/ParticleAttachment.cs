using UnityEngine;
using ZenvaVio;

/// <summary>
/// Attaches a particle to a specified root and give it empty transformation.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleAttachment : CustomBehaviour {

	[SerializeField]
	private Vector3 m_fxOffset = Vector3.zero;

	/// <summary>
	/// This setter is write-only. It reparents, then places the object at m_fxOffset relative to
	/// the new root.
	/// </summary>
	public Transform root {
		set {
			transform.parent = value;
			transform.localPosition = m_fxOffset;
		}
	}
}
