using UnityEngine;

namespace TelsaTia.NorlaRio.Game
{
	/// <summary>
	/// Contains a word's text and the audio that says it.
	/// </summary>
	[System.Serializable]
	public class AudioWord
	{
		/// <summary>
		/// Contains the text shown for the word.
		/// </summary>
		public string Text;

		/// <summary>
		/// Contains the audio played for the word.
		/// </summary>
		public AudioClip Audio;

		/// <summary>
		/// Warns when the word lacks its text or its audio.
		/// </summary>
		public void Validate()
		{
			// Only logs a warning; it neither throws nor fills in the missing text or audio.
			if (string.IsNullOrEmpty(Text) || Audio == null)
			{
				Debug.LogWarning(string.Format("AudioWord incomplete: text={0}, audio={1}", Text, Audio));
			}
		}
	}
}
