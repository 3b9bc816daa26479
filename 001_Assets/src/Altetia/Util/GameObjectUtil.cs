using UnityEngine;

namespace Altetia.Util
{
	public static class GameObjectUtil
	{
		/// <summary>The world bounds around every renderer under the object (itself included); false when it has none.</summary>
		public static bool GetRendererBoundsOfChildren(GameObject _gameObject, out Bounds _bounds, bool _includeInactive)
		{
			Renderer[] renderers = _gameObject.GetComponentsInChildren<Renderer>(_includeInactive);
			_bounds = new Bounds(_gameObject.transform.position, Vector3.zero);
			for (int i = 0; i < renderers.Length; i++)
			{
				Bounds rendererBounds = renderers[i].bounds;
				if (i == 0)
				{
					_bounds = rendererBounds;
				}
				else
				{
					_bounds.Encapsulate(rendererBounds.min);
					_bounds.Encapsulate(rendererBounds.max);
				}
			}
			return renderers.Length > 0;
		}
	}
}
