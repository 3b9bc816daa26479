/*
 * Sets the sibling CanvasScaler's reference pixels per unit once in Awake to OriginalPixelsPerUnit
 * divided by the AssetManager's AssetMultiplier. Example: 100 with a multiplier of 2 gives 50.
 */
namespace Altetia.UGUI.AssetManagement
{
	using UnityEngine;
	using UnityEngine.UI;
	using Altetia.Core;
	using Altetia.AssetManagement;

	public class CanvasScalerPlatformSwapper : KMonoBehaviour
	{
		[SerializeField]
		public float OriginalPixelsPerUnit;

		protected AssetManager m_AssetManager;
		protected UnityEngine.UI.CanvasScaler m_CanvasScaler;

		private float m_newReferencePixelsPerUnit;

		public CanvasScalerPlatformSwapper()
		{

		}

		public void Awake()
		{
			m_AssetManager = AssetManager.Instance;
			m_CanvasScaler = GetComponent<UnityEngine.UI.CanvasScaler>();

			m_newReferencePixelsPerUnit = OriginalPixelsPerUnit/m_AssetManager.AssetMultiplier;

			AdjustScaling();
		}

		/// <summary>
		/// Reapplies the value computed in Awake without reading the multiplier again.
		/// </summary>
		public void AdjustScaling()
		{
			m_CanvasScaler.referencePixelsPerUnit = m_newReferencePixelsPerUnit;
		}

		protected override void DisposeSelf()
		{
			m_AssetManager = null;
			m_CanvasScaler = null;
			base.DisposeSelf();
		}
	}
}
