/*
 * The two network modes the core net code can name: Online or Offline.
 */
namespace TelsaTia.NorlaRio.Core.Net
{
	public enum NorlaRioNetworkMode
	{
		Online,
		Offline
	}
}
