/*
 * HUD base for Match games: on Awake it gets a SpriteAtlasLookup named by the overridable
 * SpriteAtlas, and it disposes that lookup with the view.
 */
using Altetia.AssetManagement;
using Altetia.UGUI.AssetManagement;
using Altetia.UI;
using TelsaTia.NorlaRio.UI.Views;

namespace TelsaTia.NorlaRio.Game.Core.UI.Views
{
	/// <summary>
	/// The HUD of a Match game; loads the sprite atlas of its cards.
	/// </summary>
	[UILayer("GAME_HUD")]
	public abstract class MatchView : AbstractKUGui
	{
		#region Private Variables

		private SpriteAtlasLookup m_MatchViewAtlas;

		#endregion

		#region Properties

		/// <summary>
		/// Subclasses override this with their atlas name; the base returns an empty name.
		/// </summary>
		protected virtual string SpriteAtlas
		{
			get { return string.Empty; }
		}

		public SpriteAtlasLookup MatchViewAtlas
		{
			get { return m_MatchViewAtlas; }
		}

		#endregion

		#region Life Cycle

		public override void Awake()
		{
			base.Awake();
			m_MatchViewAtlas = AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>(SpriteAtlas);
		}

		protected override void DisposeSelf()
		{
			Janitor.SafeDispose(m_MatchViewAtlas);
			m_MatchViewAtlas = null;
			base.DisposeSelf();
		}

		#endregion
	}
}
