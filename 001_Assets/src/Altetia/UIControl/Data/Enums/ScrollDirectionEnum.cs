/*
 * Names the two axes a scrolling control can move along.
 */
namespace Altetia.UIControl.Data.Enums
{
	public enum ScrollDirectionEnum
	{
		HORIZONTAL,
		VERTICAL
	}
}
