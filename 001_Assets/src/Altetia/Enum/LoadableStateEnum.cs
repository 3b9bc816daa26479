/*
 * Names the load states of an item, from UNLOADED to LOADED, plus FAILED.
 */
namespace Altetia.Enum
{
	public enum LoadableStateEnum
	{
		UNLOADED,
		PRELOADING,
		PRELOADED,
		LOADING,
		LOADED,
		FAILED
	}
}
