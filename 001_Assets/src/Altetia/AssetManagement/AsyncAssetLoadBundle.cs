using UnityEngine;
using Altetia.Core;

namespace Altetia.AssetManagement 
{
	/// <summary>
	/// Class for asynchronous loading
	/// </summary>
	internal class AsyncAssetLoadBundle : KAbstractDisposable
	{
		/// <summary>
		/// The internal request.
		/// </summary>
		private ResourceRequest m_InternalRequest;

		/// <summary>
		/// The external request.
		/// </summary>
		private AssetBundleRequest m_ExternalRequest;

		/// <summary>
		/// The asset.
		/// </summary>
		private AssetVO m_AssetVO;

		/// <summary>
		/// True when built from a ResourceRequest. Each constructor sets only one of the two
		/// request fields, so every request access must branch on this flag.
		/// </summary>
		private bool m_IsInternal;

		private AssetPackage m_AssetPackage;

		private bool m_IsManaged;

		/// <summary>
		/// Initializes a new instance of the <see cref="Altetia.AssetManagement.AsyncAssetLoadBundle"/> class.
		/// </summary>
		/// <param name="_internalRequest">_internal request.</param>
		/// <param name="_assetVO">_asset VO.</param>
		/// <param name="_package">_package.</param>
		/// <param name="_isManaged">_is managed.</param>
		internal AsyncAssetLoadBundle(ResourceRequest _internalRequest, AssetVO _assetVO, AssetPackage _package, bool _isManaged)
		{
			m_InternalRequest = _internalRequest;
			m_AssetVO = _assetVO;
			m_AssetPackage = _package;
			m_IsManaged = _isManaged;
			m_IsInternal = true;
		}

		internal AsyncAssetLoadBundle(AssetBundleRequest _externalRequest, AssetVO _assetVO, AssetPackage _package, bool _isManaged)
		{
			m_ExternalRequest = _externalRequest;
			m_AssetVO = _assetVO;
			m_AssetPackage = _package;
			m_IsManaged = _isManaged;
			m_IsInternal = false;
		}

		/// <summary>
		/// Gets the asset key.
		/// </summary>
		/// <value>The asset key.</value>
		public string AssetKey
		{
			get{ return m_AssetVO.Key;}
		}

		/// <summary>
		/// Gets the progress.
		/// </summary>
		/// <value>The progress.</value>
		public float Progress
		{
			// Read this only before disposal, because DisposeSelf nulls both requests.
			get{ return m_IsInternal ? m_InternalRequest.progress : m_ExternalRequest.progress;}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is done.
		/// </summary>
		/// <value><c>true</c> if this instance is done; otherwise, <c>false</c>.</value>
		public bool IsDone
		{
			get
			{ 
				return m_IsInternal ? m_InternalRequest.isDone : m_ExternalRequest.isDone;
			}
		}

		/// <summary>
		/// Gets the asset of the specified type.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T GetAsset<T>() where T:Object
		{

			// Managed bundles hand the key and request to the package. Unmanaged ones cast the
			// request's asset directly, giving null when it is not a T.
			if(m_IsManaged)
			{
				if(m_IsInternal)
				{
					return m_AssetPackage.GetInternalManagedAssetAsync<T>(m_AssetVO.Key, m_InternalRequest);
				}
				else
				{
					return m_AssetPackage.GetExternalManagedAssetAsync<T>(m_AssetVO.Key, m_ExternalRequest);
				}
			}
			else
			{
				if(m_IsInternal)
				{
					return m_InternalRequest.asset as T;
				}
				else
				{
					return m_ExternalRequest.asset as T;
				}
			}
		}

		/// <summary>
		/// Gets a component of the specified type from an instantiated copy of the asset.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T GetAssetComponent<T>() where T:Component
		{
			if(m_IsManaged)
			{
				if(m_IsInternal)
				{
					return m_AssetPackage.GetInternalManagedAssetComponentAsync<T>(m_AssetVO.Key, m_InternalRequest);
				}
				else
				{
					return m_AssetPackage.GetExternalManagedAssetComponentAsync<T>(m_AssetVO.Key, m_ExternalRequest);
				}
			}
			else
			{
				var asset = this.GetAsset<Object>();
				// Each call instantiates a new copy that the caller owns. The loaded asset must be
				// a GameObject: for any other type the cast yields null and GetComponent is then
				// called on null.
				GameObject obj = Object.Instantiate(asset) as GameObject;
				return obj.GetComponent<T>();
			}
		}

		protected override void DisposeSelf()
		{
			// Both requests are nulled whichever one was in use.
			m_InternalRequest = null;
			m_ExternalRequest = null;
			m_AssetVO = null;
			m_AssetPackage = null;
			base.DisposeSelf ();
		}
	}
}
