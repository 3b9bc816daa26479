/*
 * An empty WordRhymeView subclass that serves as this game's view type.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Game.Core.UI.Views;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
	public class MickeyRhymeTimeWordRhymeView : WordRhymeView 
	{

	}
}
