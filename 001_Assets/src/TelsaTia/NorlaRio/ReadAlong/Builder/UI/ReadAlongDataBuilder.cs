/*
 * Times read-along text against audio. RawCopy is split into two-line couplets and RawAudio plays.
 * Each key press or button click stamps the next couplet with the current playback time into Data.
 * Play clears earlier results, builds the couplet queue, starts the audio and immediately keys the
 * first couplet. Update handles the key and ends play when the audio stops, while Stop discards
 * everything recorded. Data is created once in Awake and is only cleared afterwards, so anything
 * holding it sees each new recording.
 */
using UnityEngine;
using UnityEngine.UI;
using Altetia.Core;
using TelsaTia.NorlaRio.ReadAlong.Data;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.ReadAlong.Builder.UI
{
    public class ReadAlongDataBuilder : KMonoBehaviour
    {
		public AudioClip RawAudio;
		[TextArea(1, 6)]
		public string RawCopy;
        public KeyCode KeyLineKey = KeyCode.Space;
        public string HighlightColor;

        public AudioSource Source;

        public Button NextLineBtn;
        private Queue<string> m_UnTimedLines;
        private bool m_IsPlaying;
        public ReadAlongVO Data { get; private set; }

        public override void Awake()
        {
            Data = new ReadAlongVO();
            NextLineBtn.onClick.AddListener(handleNextLineBtnClick);
        }

        public void Play()
        {
            reset();

            generateLines();
            
            m_IsPlaying = true;

            Source.clip = RawAudio;
            Source.Play();

            keyLine();
        }

        public void Stop()
        {
            reset();
        }

        private void endPlay()
        {
            Source.Stop();
            m_IsPlaying = false;
        }

        private void reset()
        {
            endPlay();
            
            m_UnTimedLines = null;
            Data.Clear();
        }

        private void generateLines()
        {
            string[] allCopy = RawCopy.Split('\n');
            // Example: five lines give CeilToInt(2.5) = 3 couplets, "l0\nl1", "l2\nl3" and "l4",
            // with the odd last line standing alone. Split always returns at least one element, so
            // the queue is never empty when Play keys the first couplet.
            string[] couplets = new string[Mathf.CeilToInt(allCopy.Length / 2f)];
            for(int i = 0; i < couplets.Length; ++i)
            {
                if (i * 2 + 1 < allCopy.Length)
                    couplets[i] = allCopy[i * 2] + '\n' + allCopy[i * 2 + 1];
                else
                    couplets[i] = allCopy[i * 2];
            }
            m_UnTimedLines = new Queue<string>(couplets);
        }

        void Update()
        {
            // Operand order matters here. m_UnTimedLines is null whenever nothing is playing, and
            // the short-circuit keeps Count from being read then.
            NextLineBtn.interactable = m_IsPlaying && m_UnTimedLines.Count > 0;

            // Once every couplet has been keyed, this returns early, so the end of the audio is no
            // longer checked here.
            if (!m_IsPlaying || m_UnTimedLines.Count == 0)
                return;

            if (Input.GetKeyDown(KeyLineKey))
                keyLine();

            if (!Source.isPlaying)
                endPlay();
        }

        private void handleNextLineBtnClick()
        {
            keyLine();
        }

        private void keyLine()
        {
            // Dequeue throws on an empty queue, which is why Update and the button's interactable
            // state both stop keying once the queue is empty.
            Data.AddLine(Source.time, FormatLine(m_UnTimedLines.Dequeue()));
        }

        public string GetTimingDataJSON()
        {
            return Data.Serialization.SerializeToJSONString();
        }

        /// <summary>
        /// Wraps the last word of each line in a color rich-text tag and keeps one trailing
        /// punctuation mark outside it. For example, "little star," becomes "little
        /// &lt;color=C&gt;star&lt;/color&gt;," where C is HighlightColor. A line with no space has
        /// its whole text wrapped, because LastIndexOf returns -1 and the tag is inserted at index
        /// 0.
        /// </summary>
        private string FormatLine(string _couplet)
        {
            if (string.IsNullOrEmpty(HighlightColor))
                return _couplet;

            string[] longform = _couplet.Split('\n');

            for(int i = 0; i < longform.Length; ++i)
            {
                string formatted = longform[i];

                // Insert opening rich text tag before the last word
                formatted = formatted.Insert(formatted.LastIndexOf(" ") + 1, string.Format("<color={0}>", HighlightColor));

                // Insert closing rich text tag, accounting for single character punctuation
                if (char.IsPunctuation(formatted[formatted.Length - 1]))
                    formatted = formatted.Insert(formatted.Length - 1, "</color>");
                else
                    formatted += "</color>";

                longform[i] = formatted;
            }

            return string.Join("\n", longform);
        }
    }
}
