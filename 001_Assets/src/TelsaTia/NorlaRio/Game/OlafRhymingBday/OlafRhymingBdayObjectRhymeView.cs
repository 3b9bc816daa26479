/*
 * Object-rhyme view whose only additions are its required UI library and the name of its sprite
 * lookup prefab.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    [UIRequiredLibrary("LibraryOlafBdayObjectRhymeViewAssets")]
    public class OlafRhymingBdayObjectRhymeView : ObjectRhymeView
    {
        #region Properties

        protected override string SpriteAtlas
        {
            get
            {
                return "OlafBdayObjectRhymeViewUI_KUSpriteLookup.prefab";
            }
        }
        #endregion
    }
}
