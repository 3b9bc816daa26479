/*
 * An empty BookHUDView subclass tagged with this game's common asset library name.
 */
using Altetia.UI;
using UnityEngine;
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    [UIRequiredLibrary("LibraryMickeyRhymeTimeCommonAssets")]
    public class MickeyRhymeTimeHUDView: BookHUDView
    {
		
    }
}
