using Altetia.Audio;
using Altetia.Core;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game
{
    /// <summary>
    /// Holds the serialized word sets, each with a target word, its rhyme and the words that do not
    /// rhyme.
    /// </summary>
    public class WordRhymeLibrary : KMonoBehaviour
    {
        /// <summary>
        /// Contains a rhyming pair object data.
        /// </summary>
        [SerializeField]
        private List<AudioWordPair> m_Data;

        public List<AudioWordPair> Data
        {
            get
            {
                return m_Data;
            }
        }

        #region KMonoBehaviour

        protected override void DisposeSelf()
        {
            // After disposal Data returns null, so Validate throws.
            m_Data = null;
            base.DisposeSelf();
        }

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Only the Wrong words of each entry are validated; Target and Match are not.
        /// </summary>
        public virtual void Validate()
        {
            Debug.LogWarning("Validating WordRhymeLibrary");
            Data.ForEach(pair => {
                pair.Validate();
            });
        }

        #endregion
    }

    /// <summary>
    /// One entry: a target word, one rhyming match and any number of non-rhyming distractors.
    /// </summary>
    [System.Serializable]
    public class AudioWordPair
    {
        /// <summary>
        /// Contains the word to be matched.
        /// </summary>
        public AudioWord Target;

        /// <summary>
        /// Contains the word that rhymes with the target.
        /// </summary>
        public AudioWord Match;

        /// <summary>
        /// Contains the words that do not rhyme with the target.
        /// </summary>
        public List<AudioWord> Wrong;

        /// <summary>
        /// Validates that the word pair has valid data.
        /// </summary>
        public void Validate()
        {
            Wrong.ForEach(word => {
                word.Validate();
            });
        }
    }
}
