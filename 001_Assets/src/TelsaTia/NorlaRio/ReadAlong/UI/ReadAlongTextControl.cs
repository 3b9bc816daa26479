/*
 * Shows the text of the read-along line that is active at CurrentSource's playback time in a
 * TextMeshPro field. Without m_IsStandalone it refreshes on each UpdateUtil.OnUpdate. With it, a
 * coroutine refreshes every 1/30 second until the clip's time reaches its length. The search
 * resumes from the last shown line, and assigning new CurrentData or calling ClearDisplay resets
 * it to the first line.
 */
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;
using TelsaTia.NorlaRio.ReadAlong.Data;
using System.Collections;
using TMPro;
using UnityEngine;

namespace TelsaTia.NorlaRio.ReadAlong.UI
{
    public class ReadAlongTextControl : KMonoBehaviour
    {
		[SerializeField]
        private bool m_IsStandalone;
        [SerializeField]
		private TextMeshProUGUI m_Text;

        public AudioSource CurrentSource { get; set; }

        private ReadAlongVO m_CurrentData;
        public ReadAlongVO CurrentData 
        {
            get { return m_CurrentData; }

            set
            {
                // Reassigning the same instance keeps the current line, so callers that reuse one
                // VO call ClearDisplay first to restart from the top.
                if (m_CurrentData == value)
                    return;

                m_CurrentData = value;
                m_CurrentLine = null;
                // This runs immediately, so CurrentSource must be set before non-null data is
                // assigned.
                updateDisplay();
            }

        }
        private System.Collections.Generic.LinkedListNode<LineVO> m_CurrentLine;

        private float m_Frequency = 1f / 30f;
        private Coroutine m_DisplayRoutine;

        public override void Awake()
        {
            base.Awake();

            ClearDisplay();
        }

        public override void Start()
        {
            base.Start();

            if (!m_IsStandalone)
                UpdateUtil.OnUpdate += HandleOnUpdate;
            else
                m_DisplayRoutine = StartCoroutine(updateDisplayRoutine());

            updateDisplay();
        }

        protected override void DisposeSelf()
        {
            if (!m_IsStandalone)
                UpdateUtil.OnUpdate -= HandleOnUpdate;
            else if (m_DisplayRoutine != null)
                StopCoroutine(m_DisplayRoutine);

            base.DisposeSelf();
        }

        public void ClearDisplay()
        {
            m_CurrentLine = null;
            m_Text.text = string.Empty;
        }

        private void HandleOnUpdate(object _sender, UpdateEventArgs _e)
        {
            updateDisplay();
        }

        // IEnumerator used since Unity Coroutine.
        private IEnumerator updateDisplayRoutine()
        {
            // A missing clip keeps the loop alive, so refreshing continues until a clip is set and
            // played through.
            while (CurrentSource.clip == null || CurrentSource.time < CurrentSource.clip.length)
            {
                updateDisplay();
                yield return new WaitForSeconds(m_Frequency);
            }
        }

        private void updateDisplay()
        {
            if (m_CurrentData == null)
            {
                ClearDisplay();
                return;
            }

            float time = CurrentSource.time;
            setCurrentLine(getLineAtTime(time));
        }

        private void setCurrentLine(System.Collections.Generic.LinkedListNode<LineVO> line)
        {
            // Text is written only when the line node changes, not on every refresh.
            if (line == m_CurrentLine)
                return;

            m_CurrentLine = line;
            m_Text.text = (m_CurrentLine == null) ? string.Empty : m_CurrentLine.Value.Text;
        }

        /// <summary>
        /// Walks forward to the first line whose StartTime is at least time and returns the line
        /// before it. With starts at 0, 5 and 10, time 7 returns the 5 line and time 12 returns
        /// Last. Time 0 returns null because the first line is not strictly earlier. Rewinding
        /// steps back one node per update, and empty Lines give null.
        /// </summary>
        private System.Collections.Generic.LinkedListNode<LineVO> getLineAtTime(float time)
        {
            System.Collections.Generic.LinkedListNode<LineVO> line = (m_CurrentLine == null) ? m_CurrentData.Lines.First : m_CurrentLine;

            while (line != null && line.Value.StartTime < time)
                line = line.Next;

            if (line == null)
                return m_CurrentData.Lines.Last;

            return line.Previous;
        }
    }
}
