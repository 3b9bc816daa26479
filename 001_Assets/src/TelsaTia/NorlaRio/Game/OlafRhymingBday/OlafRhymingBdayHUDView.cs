/*
 * HUD view that only adds its required UI library; everything else comes from BookHUDView.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    [UIRequiredLibrary("LibraryOlafBdayCommonAssets")]
    public class OlafRhymingBdayHUDView : BookHUDView
    {

    }
}
