/*
 * An object rhyme view that only names this game's sprite lookup prefab and its required UI asset
 * library.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
	[UIRequiredLibrary("LibraryMickeyRhymeTimeObjectRhymeViewAssets")]
	public class MickeyRhymeTimeObjectRhymeView : ObjectRhymeView 
	{
		protected override string SpriteAtlas
		{
			get{ return "MickeyRhymeTimeObjectRhymeMatchViewUI_KUSpriteLookup.prefab"; }
		}
	}
}
