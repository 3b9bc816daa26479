using Altetia.Core;

namespace TelsaTia.NorlaRio.Game
{
	/// <summary>
	/// The word asset of a Seek and Find game's findable objects. The games load it with their
	/// other data and dispose it; nothing reads from it yet.
	/// </summary>
	public class AudioWordLibrary : KMonoBehaviour
	{
	}
}
