/*
 * Contract for items that can be switched between selected and unselected.
 */
namespace TelsaTia.NorlaRio.UI.Controls
{
	public interface ISelectable
	{
		void SetSelected(bool _selected);
	}
}
