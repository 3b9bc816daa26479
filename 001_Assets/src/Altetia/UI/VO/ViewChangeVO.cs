/*
 * Holds the arguments of one UIManager.Show call, so a view change can be stored and started later
 * through ChangeTo.
 */
using Altetia.AssetManagement;

namespace Altetia.UI.VO
{
	public class ViewChangeVO<T> where T : AbstractUI
	{
		public ViewChangeVO(UIManager _manager, string _assetKey, object _data = null, bool _forceShow = false, string _forcedLayer = null, string[] _requiredLibraries = null)
		{
			Manager = _manager;
			AssetKey = _assetKey;
			Data = _data;
			ForceShow = _forceShow;
			ForcedLayer = _forcedLayer;
			RequiredLibraries = _requiredLibraries;
		}

		#region Properties

		public UIManager Manager { get; private set; }

		public string AssetKey { get; private set; }

		public object Data { get; private set; }

		public bool ForceShow { get; private set; }

		public string ForcedLayer { get; private set; }

		public string[] RequiredLibraries { get; private set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Each call starts a new load with the same stored arguments. Load skips a repeat while
		/// the layer's PendingKey still matches and ForceShow is false.
		/// </summary>
		public UILoader<T> ChangeTo()
		{
			return Manager.Show<T>(AssetKey, Data, ForceShow, ForcedLayer, RequiredLibraries);
		}

		#endregion
	}
}
