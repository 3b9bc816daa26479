/*
 * Controls a scene for recording and checking read-along timing. Record toggles the sibling
 * ReadAlongDataBuilder and points the shared text control at the builder's live Data, so lines
 * show as they are keyed. Play toggles playback of the stored entry under PlaybackAudioKey from
 * PlaybackLibrary. Export writes the builder's timing JSON to the log. Both toggles clear the
 * displayed text first.
 */
using Altetia.Core;
using TelsaTia.NorlaRio.ReadAlong.Data;
using TelsaTia.NorlaRio.ReadAlong.UI;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.ReadAlong.Builder.UI
{
    [RequireComponent(typeof(ReadAlongDataBuilder))]
    public class TextToAudioRecordScene : KMonoBehaviour
    {
        public Button PlayBtn;
        public Button RecordBtn;
        public Button ExportBtn;
        public Button CopyBtn;

        public AudioSource AudioPlayer;
        public ReadAlongTextControl m_RAControl;

        public ReadAlongDataLibrary PlaybackLibrary;
        public string PlaybackAudioKey;

        private bool m_IsRecording;
        private bool m_IsPlaying;
        private ReadAlongDataBuilder m_Builder;

        // Use this for initialization
        public override void Awake()
        {
            base.Awake();

            m_Builder = GetComponent<ReadAlongDataBuilder>();

            PlayBtn.onClick.AddListener(handlePlayBtnClick);
            RecordBtn.onClick.AddListener(handleRecordBtnClick);
            ExportBtn.onClick.AddListener(handleExportBtnClick);
            // The copy button is only disabled here and gets no listener.
            CopyBtn.interactable = false;

            // The text control reads its time from AudioPlayer for both playback and recording.
            m_RAControl.CurrentSource = AudioPlayer;
        }

        private void handlePlayBtnClick()
        {
            m_RAControl.ClearDisplay();
            // This stops only when the player is still playing. After the clip ends on its own,
            // the next press starts playback again.
            if (m_IsPlaying && AudioPlayer.isPlaying)
            {
                m_IsPlaying = false;
                AudioPlayer.Stop();
                PlayBtn.GetComponentInChildren<Text>().text = "Play";
            }
            else
            {
                m_IsPlaying = true;
                // A new ReadAlongVO is built from the library on each press, so the text control
                // always starts from the first line.
                ReadAlongVO playbackData = PlaybackLibrary.GetReadAlongByKey(PlaybackAudioKey);
                AudioPlayer.clip = playbackData.Audio;
                m_RAControl.CurrentData = playbackData;
                AudioPlayer.Play();
                PlayBtn.GetComponentInChildren<Text>().text = "Stop";
            }
        }

        private void handleRecordBtnClick()
        {
            m_RAControl.ClearDisplay();
            // Stopping calls the builder's Stop, which clears Data, so export must happen before
            // this press.
            if (m_IsRecording)
            {
                m_IsRecording = false;
                m_Builder.Stop();
                RecordBtn.GetComponentInChildren<Text>().text = "Record";
            }
            else
            {
                m_IsRecording = true;
                // Builder Data is the same instance every time, so the ClearDisplay call above is
                // what restarts the control from the top.
                m_RAControl.CurrentData = m_Builder.Data;
                RecordBtn.GetComponentInChildren<Text>().text = "Stop";
                m_Builder.Play();
            }
        }

        private void handleExportBtnClick()
        {
            // This holds the lines recorded so far; after Stop it holds none.
            string json = m_Builder.GetTimingDataJSON();

            Debug.Log(json);
        }
    }
}
