/*
 * Keeps a shadow plane under several projectors. Each projector is moved to the caster at the same
 * index, then the plane is centred on and scaled to the bounding box of all the projectors'
 * orthographic squares, at a fixed height.
 */
using UnityEngine;

using ZenvaVio;

public class ShadowPlaneProjector : CustomBehaviour {
	[SerializeField]
	private float		m_height						= 0.01f;
	[SerializeField]
	private Projector[]	m_projectors;
	[SerializeField]
	private Transform[]	m_casterObjects;

	private float		m_invSizeX;
	private float		m_invSizeZ;

	private void Awake() {
		// Store the inverse of the plane area for resizing later
		MeshFilter playerPlane = GetComponent<MeshFilter>();
		// The mesh's x and y extents are used because the plane's local x and y scale axes are set
		// to cover world X and Z.
		m_invSizeX = 1 / playerPlane.mesh.bounds.size.x;
		m_invSizeZ = 1 / playerPlane.mesh.bounds.size.y;
	}

	private void LateUpdate () {
		for(int i = 0; i < m_casterObjects.Length; i++) {
			if(m_casterObjects[i] != null) {
				m_projectors[i].transform.position = m_casterObjects[i].position;
			}
		}

		// Element 0 seeds the bounds, so the array needs at least one projector.
		Projector p = m_projectors[0];
		Vector3 pos = p.transform.position;
		float minX = pos.x - p.orthographicSize;
		float maxX = pos.x + p.orthographicSize;
		float minZ = pos.z - p.orthographicSize;
		float maxZ = pos.z + p.orthographicSize;

		for(int i = 1; i < m_projectors.Length; i++) {
			p = m_projectors[i];
			pos = p.transform.position;

			minX = Mathf.Min(minX, pos.x - p.orthographicSize);
			maxX = Mathf.Max(maxX, pos.x + p.orthographicSize);
			minZ = Mathf.Min(minZ, pos.z - p.orthographicSize);
			maxZ = Mathf.Max(maxZ, pos.z + p.orthographicSize);
		}

		/** Transpose the plane to the mean of all projectors' positions */
		pos = cachedTransform.position;
		// The centre is the midpoint of the extremes: projectors of size 1 at x 0 and 4 give
		// bounds -1 to 5 and a centre of 2, and with a 10-unit mesh the x scale is 0.6.
		pos.x = 0.5f * (minX + maxX);
		pos.y = m_height;
		pos.z = 0.5f * (minZ + maxZ);

		/** Resize the plane to cover all projectors' areas */
		Vector3 scale = new Vector3((maxX - minX) * m_invSizeX, (maxZ - minZ) * m_invSizeZ, 1);

		cachedTransform.position = pos;
		cachedTransform.localScale = scale;
	}
}
