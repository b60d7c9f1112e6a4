using UnityEngine;
using ZenvaVio;

/// <summary>
/// Ball.
/// </summary>
[RequireComponent(typeof(Animation))]
public class Ball : CustomBehaviour {

	/// <summary>
	/// The default texture.
	/// </summary>
	[SerializeField] private Texture	m_defaultTexture = null;
	
	/// <summary>
	/// The golden texture.
	/// </summary>
	[SerializeField] private Texture	m_goldTexture = null;

	#region [-- Unity Events --]

	/*! 
 * Awake this instance.
 */
	private void Awake() {
	}

	#endregion [-- Unity Events --]

	/// <summary>
	/// Bounce this instance.
	/// </summary>
	public void Bounce () {
	}

	/// <summary>
	/// Jump this instance.
	/// </summary>
	public void Jump() {
	}

	/// <summary>
	/// Changes the golden ball.
	/// </summary>
	/// <param name="_on">If set to <c>true</c> on.</param>
	public void ChangeGoldenBall(bool _on) {
		
		// Changes the shared material, so every renderer using it switches texture, not just this
		// ball.
		if (_on) {
			renderer.sharedMaterial.mainTexture = m_goldTexture;
		}
		else {
			renderer.sharedMaterial.mainTexture = m_defaultTexture;
		}
	}

	/// <summary>
	/// Stop this instance.
	/// </summary>
	public void Stop() {
	}
}
