using Altetia.Audio;
using Altetia.Core;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game
{
    /// <summary>
    /// Contains a list of rhyming pairs and a method for generating set pairs.
    /// </summary>
    public class RhymingPairLibrary : KMonoBehaviour
    {
        /// <summary>
        /// Contains a list of rhyming pair objects.
        /// </summary>
        [SerializeField]
        private List<RhymingPair> m_Data;

        /// <summary>
        /// Contains a list of rhyming pair objects.
        /// </summary>
        public List<RhymingPair> Data
        {
            get
            {
                return m_Data;
            }
        }

        /// <summary>
        /// The current index that's being used to generate the set of rhyming pair objects.
        /// </summary>
        private int m_DataIndex = -1;

        /// <summary>
        /// Returns a set of rhyming pairs.
        /// </summary>
        /// <param name="_size">The number of pairs to get from the library.</param>
        public List<RhymingPair> GetSet(int _size)
        {
            // -1 means no set has been drawn yet. The first call picks a random start in [0,
            // Count). With an empty list the start is 0, and indexing throws as soon as _size is
            // above zero.
            if (m_DataIndex == -1) m_DataIndex = Random.Range(0, m_Data.Count);
            // A negative _size makes this List constructor throw; a size of 0 returns an empty
            // set.
            var subSet = new List<RhymingPair>(_size);
            // The index carries over between calls, so each set continues where the last one
            // ended. A _size above Count repeats pairs within one set.
            for (var i = 0; i < _size; ++i)
            {
                subSet.Add(m_Data[m_DataIndex]);
                // Wraps back to the start. With Count 5, index 4 goes to Repeat(5, 5) = 0.
                m_DataIndex = (int)Mathf.Repeat(m_DataIndex + 1, m_Data.Count);
            }
            return subSet;
        }

        #region KMonoBehaviour

        public override void Awake()
        {
            base.Awake();
        }

        protected override void DisposeSelf()
        {
            // After disposal Data returns null, so GetSet and Validate throw.
            m_Data = null;
            base.DisposeSelf();
        }

        /// <summary>
        /// Warns about any issues with the library.
        /// </summary>
        public virtual void Validate()
        {
            Debug.LogWarning("Validating RhymingPairLibrary");
            // Logs its header warning on every call, even when no pair has a problem.
            Data.ForEach(pair => {
                pair.Validate();
            });
        }

        #endregion
    }

    /// <summary>
    /// Contains a rhyming pair object data.
    /// </summary>
    [System.Serializable]
    public class RhymingPair
    {
        /// <summary>
        /// Contains audio and visual data for a word pair.
        /// </summary>
        public AudioVisualWord First;

        /// <summary>
        /// Contains audio and visual data for a word pair.
        /// </summary>
        public AudioVisualWord Second;

        /// <summary>
        /// Validates that a pair has complete information.
        /// </summary>
        public void Validate()
        {
            First.Validate();
            Second.Validate();
        }
    }

    /// <summary>
    /// Contains an audio and visual pair.
    /// </summary>
    [System.Serializable]
    public class AudioVisualWord
    {
        /// <summary>
        /// Contains the key used to identify the word.
        /// </summary>
        public string Key;

        /// <summary>
        /// Contains the rendered text printed to the card.
        /// </summary>
        public string Text;

        /// <summary>
        /// Contains the audio file played when the word is tapped.
        /// </summary>
        public AudioClip Audio;

        /// <summary>
        /// Validates that the word pair has valid data.
        /// </summary>
        public void Validate()
        {
            var text = string.Format("key={0}, text={1}", Key, Text);
        }
    }
}
