/*
 * Holds an Inspector-filled table that maps a key to an audio clip and its timing JSON, and turns
 * entries into ReadAlongVO objects on request.
 */
using UnityEngine;
using Altetia.Core;
using System;

namespace TelsaTia.NorlaRio.ReadAlong.Data
{
    public class ReadAlongDataLibrary : KMonoBehaviour
    {
		[Serializable]
		public struct ReadAlongData
		{
			public string Key;
			public AudioClip Audio;
			[TextArea(4, 10)]
			public string TimingJSON;

			public void Validate()
			{
			}
		}

        [SerializeField]
		private ReadAlongData[] m_Data;

        public ReadAlongVO GetReadAlongByKey(string key)
        {
            // With no matching key, Array.Find yields a default struct, so null JSON and a null
            // clip are passed on. With duplicate keys, the first entry wins.
            ReadAlongData raData = Array.Find(m_Data, (obj) => { return obj.Key == key; });

            // A new instance is built on each call, and the caller owns it.
            ReadAlongVO readAlong = new ReadAlongVO();
            readAlong.Serialization.DeserializeFromJSONString(raData.TimingJSON);
            readAlong.Audio = raData.Audio;

            return readAlong;
        }

        public override void Awake()
        {
            base.Awake();
        }

		public virtual void Validate()
		{
			Debug.LogWarning("Validating ReadAlongDataLibrary");
			for(int i = 0; i < m_Data.Length; ++i)
			{
				m_Data[i].Validate();

				// Each entry is parsed once and disposed, only so that bad JSON shows up during
				// validation.
				ReadAlongVO readAlong = new ReadAlongVO();
				readAlong.Serialization.DeserializeFromJSONString(m_Data[i].TimingJSON);
				readAlong.Dispose();
			}
		}
    }
}
