/*
 * An empty SeekAndFindView subclass that serves as this game's view type.
 */
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    public class MickeyRhymeTimeSeekAndFindView : SeekAndFindView
    {

    }
}
