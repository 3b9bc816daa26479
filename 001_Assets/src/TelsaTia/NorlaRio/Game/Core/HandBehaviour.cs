/*
 * Animates a hand in an endless drop-and-rise bob with a squash near the bottom, and turns the
 * whole object to face the game camera about the vertical axis only. Awake derives the start pose
 * from the authored pose, Start builds the looping tween and subscribes to late update, and
 * DisposeSelf undoes both.
 */
using DG.Tweening;
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    public class HandBehaviour : KMonoBehaviour
    {
        [SerializeField]
        private Transform m_Hand;

        private Sequence m_AnimationSequence;
        private Vector3 m_StartPosition;
        private Vector3 m_EndPosition;
        private Vector3 m_StartScale;
        private Vector3 m_EndScale;

        private Transform m_CameraTransform;

        public override void Awake()
        {
            base.Awake();

            // The authored position is where the drop ends; the start sits 2 units higher in local
            // space, so a hand authored at y=1 falls from y=3.
            m_StartPosition = m_EndPosition = m_Hand.localPosition;
            m_StartPosition.y += 2;

            m_StartScale = m_EndScale = m_Hand.localScale;
            m_EndScale.y -= 0.25f;

            m_Hand.localPosition = m_StartPosition;
            m_Hand.localScale = m_StartScale;

            m_CameraTransform = AppContent.Instance.GAME_CAMERA_CONTROLLER.transform;
        }

        public override void Start()
        {
            base.Start();

            m_AnimationSequence = DOTween.Sequence();

            m_AnimationSequence.Insert(0f, m_Hand.DOLocalMove(m_EndPosition, 1).SetEase(Ease.InOutQuad));
            // End scale is 0.25 shorter on y; starting at 0.7s of the 1s move, the squash overlaps
            // the landing.
            m_AnimationSequence.Insert(0.7f, m_Hand.DOScale(m_EndScale, 0.5f).SetEase(Ease.InOutQuad));

            // A loop count of -1 repeats forever, and Yoyo plays alternate passes backwards, so
            // the hand rises back up.
            m_AnimationSequence.SetLoops(-1, LoopType.Yoyo);

            UpdateUtil.OnLateUpdate += BillboardHand;
        }

        protected override void DisposeSelf()
        {
            if (m_AnimationSequence != null)
            {
                m_AnimationSequence.Kill(false);
                m_AnimationSequence = null;
            }

            UpdateUtil.OnLateUpdate -= BillboardHand;

            base.DisposeSelf();
        }

        private void BillboardHand(object _sender, UpdateEventArgs _e)
        {
            var rot = Quaternion.LookRotation(m_CameraTransform.position - transform.position);
            // Only the yaw of the look rotation is kept, so the hand never tilts toward the
            // camera.
            transform.rotation = Quaternion.Euler(0, rot.eulerAngles.y, 0);
        }
    }
}
