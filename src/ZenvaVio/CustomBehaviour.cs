namespace ZenvaVio
{
	using UnityEngine;

	/// <summary>
	/// Base behaviour of the project: caches its transform on first use. It declares no Unity message, so
	/// subclasses are free to declare their own.
	/// </summary>
	public class CustomBehaviour : MonoBehaviour
	{
		private Transform m_cachedTransform;

		public Transform cachedTransform
		{
			get
			{
				if (null == m_cachedTransform)
				{
					m_cachedTransform = transform;
				}
				return m_cachedTransform;
			}
		}
	}
}
