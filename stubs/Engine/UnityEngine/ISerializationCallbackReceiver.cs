// Stand-in for Unity's ISerializationCallbackReceiver: the hooks a type gets around (de)serialization.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
