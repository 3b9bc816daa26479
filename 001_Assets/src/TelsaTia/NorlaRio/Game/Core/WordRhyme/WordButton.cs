/*
 * Floating word bubble. The root faces the game camera every late update, while the bubble child
 * drifts on per-axis sine waves; clicks are counted and re-raised as OnClick. Show animates the
 * root in from a start position and starts the drift, and Hide stops the drift and shrinks the
 * root. Disposal detaches the update and click handlers and kills the tweens.
 */
using System;
using UnityEngine;
using Altetia.Core;
using TelsaTia.NorlaRio.Data.Content;
using Altetia.Events;
using Altetia.Util;
using DG.Tweening;
using TMPro;

namespace TelsaTia.NorlaRio.Game.Core.WordRhyme
{
	public class WordButton : KMonoBehaviour
	{
		public event EventHandler OnClick;

		public AudioWord Word {
			get { return m_Word; }
			set {
				m_Word = value;
                // Setting a null word throws, since the label reads its text.
                m_Text.text = m_Word.Text;
			}
		}
		public int Clicks { get { return m_Clicks; } }
		public bool IsHidden { get { return m_IsHidden; } }

        [SerializeField] private TextMeshPro m_Text;
		[SerializeField] private Simple3DButton m_Bubble;

        private Transform m_CameraTransform;
        /// <summary>
        /// Clicks counted since the last Reset.
        /// </summary>
        private int m_Clicks;
		private AudioWord m_Word;
        private Sequence m_ShowSequence;

		private Vector3 m_DriftAmplitude;
		private Vector3 m_DriftPhase;
		private Vector3 m_DriftPosition;

		private bool m_IsHidden = false;

		public override void Awake()
		{
			base.Awake();

			m_CameraTransform = AppContent.Instance.GAME_CAMERA_CONTROLLER.transform;

			UpdateUtil.OnLateUpdate += UpdateLabel;
			m_Bubble.OnClick += HandleOnClick;
		}

		protected override void DisposeSelf()
		{
			UpdateUtil.OnLateUpdate -= UpdateLabel;
			UpdateUtil.OnUpdate -= UpdateDrift;

			m_Bubble.OnClick -= HandleOnClick;

			OnClick = null;
			m_CameraTransform = null;

            if (m_ShowSequence != null)
            {
                m_ShowSequence.Kill(false);
                m_ShowSequence = null;
            }

			transform.DOKill(false);
			m_Bubble.transform.DOKill(false);

			base.DisposeSelf();
		}

		public Sequence Show(Vector3 _startPosition, Vector3 _driftAmplitude, Vector3 _driftFrequency, Vector3 _driftPhase)
		{
			m_IsHidden = false;

			m_DriftAmplitude = _driftAmplitude;
			m_DriftPhase = _driftPhase;

			UpdateUtil.OnUpdate += UpdateDrift;

            m_ShowSequence = DOTween.Sequence();
			// From() makes each axis travel from the start position to the current local position;
			// x and z take 2.4 s, y only 1 s.
			m_ShowSequence.Append(transform.DOLocalMoveX(_startPosition.x, 2.4f).From().SetEase(Ease.OutQuad));
			m_ShowSequence.Join(transform.DOLocalMoveY(_startPosition.y, 1f).From().SetEase(Ease.OutQuad));
			m_ShowSequence.Join(transform.DOLocalMoveZ(_startPosition.z, 2.4f).From().SetEase(Ease.OutQuad));
			m_ShowSequence.Join(transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutQuad));

			return m_ShowSequence;
		}

		public Tweener Hide(float _time = 0.4f)
		{
			m_IsHidden = true;

			UpdateUtil.OnUpdate -= UpdateDrift;

			m_Bubble.transform.DOLocalMove(Vector3.zero, _time).SetEase(Ease.InOutQuad);

			// Only the scale tween is returned, so a caller waiting on it is not waiting on the
			// bubble's return move, which runs for the same time.
			return transform.DOScale(Vector3.zero, _time).SetEase(Ease.OutBack);
		}

        public void Reset()
        {
            m_Clicks = 0;
        }

        private void HandleOnClick(object _sender, EventArgs _e)
		{
			m_Clicks++;

			// Snaps to 0.9 and springs back to full size over 1 s as click feedback.
			m_Bubble.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			m_Bubble.transform.DOScale(1f, 1f).SetEase(Ease.OutElastic);

			EventUtil.NotifyEvent<EventArgs>(OnClick, this);
		}

		private void UpdateLabel(object _sender, UpdateEventArgs _e)
		{
			// Runs in LateUpdate so the facing uses positions already moved during Update.
			transform.LookAt(m_CameraTransform.position, m_CameraTransform.up);
		}

		private void UpdateDrift(object _sender, UpdateEventArgs _e)
		{
			// Each axis is amplitude × sin(time + phase): amplitude 0.2 with phase 0 gives 0.2 at
			// Time.time ≈ 1.571 s. Only the bubble child moves, so the drift never fights the
			// root's tweens.
			m_DriftPosition.x = m_DriftAmplitude.x * Mathf.Sin(Time.time + m_DriftPhase.x);
			m_DriftPosition.y = m_DriftAmplitude.y * Mathf.Sin(Time.time + m_DriftPhase.y);
			m_DriftPosition.z = m_DriftAmplitude.z * Mathf.Sin(Time.time + m_DriftPhase.z);

			m_Bubble.transform.localPosition = m_DriftPosition;
		}
	}
}
