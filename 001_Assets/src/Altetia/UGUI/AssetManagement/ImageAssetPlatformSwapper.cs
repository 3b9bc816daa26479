namespace Altetia.UGUI.AssetManagement
{
	using UnityEngine;
	using UnityEngine.UI;
	using Altetia.Core;
	using Altetia.AssetManagement;

	public class ImageAssetPlatformSwapper : KMonoBehaviour
	{
		[SerializeField]
		public string SpriteName;

		[SerializeField]
		public string SpriteAtlasLookupName;

		protected AssetManager m_AssetManager;
		protected Image m_UGUIImage;
		protected string m_AssetKey;

		public ImageAssetPlatformSwapper()
		{

		}

		public void Awake()
		{
			m_AssetManager = AssetManager.Instance;
			m_UGUIImage = GetComponent<Image>();

			//Resolve which managed asset there should be
			AcquireAssetKey();

			//Load the sprite atlas
			SwapAsset();
		}

		/// <summary>
		/// Override to choose another key. This must run before SwapAsset, which reads m_AssetKey.
		/// </summary>
		protected virtual void AcquireAssetKey()
		{
			
			m_AssetKey = SpriteAtlasLookupName;
		}

		public void SwapAsset()
		{
			//Grab the atlas lookup from the assetmanager
			SpriteAtlasLookup _atlasLookup = null;
			// If no lookup is found, the next line dereferences null and throws.
			_atlasLookup = m_AssetManager.GetManagedAssetComponent<SpriteAtlasLookup>(m_AssetKey);

			//Get the sprite using the lookup name
			Sprite _newSprite = _atlasLookup.GetSpriteByName(SpriteName);

			// Without an Image component, the lookup still runs but nothing is assigned.
			if(m_UGUIImage != null)
			{
				m_UGUIImage.sprite = _newSprite;
			}
		}

		protected override void DisposeSelf()
		{
			m_AssetManager = null;
			m_UGUIImage = null;
			base.DisposeSelf();
		}
	}
}
