/*
 * Word-rhyme view with nothing beyond WordRhymeView; it gives the game a view type of its own.
 */
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdayWordRhymeView : WordRhymeView
    {
    }
}
