/*
 * Lets Unity serialize a Dictionary by copying its pairs into two parallel lists before
 * serialization and rebuilding the dictionary from those lists after deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class SerializableDictionary<TKey, TValue> : 
		Dictionary<TKey, TValue>, 
		ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> keys = new List<TKey>();
	
	[SerializeField]
	private List<TValue> values = new List<TValue>();

	protected SerializableDictionary()
	{
	}
	
	#region ISerializationCallbackReceiver implementation
	public void OnBeforeSerialize ()
	{
		keys.Clear();
		values.Clear();
		foreach(KeyValuePair<TKey,TValue> pair in this) {
			keys.Add(pair.Key);
			values.Add(pair.Value);
		}
	}

	public void OnAfterDeserialize ()
	{
		Clear();
		
		// Entries are paired by index, so lists of different lengths cannot be matched. A
		// duplicate key makes Add throw.
		if(keys.Count != values.Count)
			throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
		
		for(int i = 0; i < keys.Count; i++)
			Add(keys[i], values[i]);
	}
	#endregion
}
