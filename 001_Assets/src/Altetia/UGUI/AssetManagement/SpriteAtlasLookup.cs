/*
 * Serialized table from names to sprites that returns a sprite by name and accepts new entries.
 */
namespace Altetia.UGUI.AssetManagement
{
	using UnityEngine;
	using UnityEngine.UI;
	using Altetia.Core;

	public class SpriteAtlasLookup : KMonoBehaviour
	{
		[SerializeField]
		private SerializableStringSpriteDictionary m_AtlasLookup = new SerializableStringSpriteDictionary();

		[SerializeField]
		private SerializableStringSpriteDictionary m_SpriteLookup = new SerializableStringSpriteDictionary();

		public SpriteAtlasLookup()
		{

		}

		public Sprite GetSpriteByName(string _spriteName)
		{
			return m_SpriteLookup[_spriteName];
		}

		/// <summary>
		/// Adds only new names; when the name is taken it returns false and keeps the existing
		/// sprite.
		/// </summary>
		public bool AddSpriteByName(string _spriteName,Sprite _sprite)
		{
			if(!m_SpriteLookup.ContainsKey(_spriteName))
			{
				m_SpriteLookup.Add(_spriteName,_sprite);
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// A closed, non-generic subclass that serves as the type of the serialized fields above.
	/// </summary>
	[System.Serializable]
	class SerializableStringSpriteDictionary : SerializableDictionary<string, Sprite>
	{
		
	}
}
