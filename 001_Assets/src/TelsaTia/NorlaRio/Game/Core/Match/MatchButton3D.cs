/*
 * 3D button for match games that relays clicks to the required MatchableObject on the same
 * GameObject and shows state through DOTween scale tweens. Awake links the two by passing the
 * button to MatchableObject.Init. EnableScaling picks the feedback style: when false each click
 * pops the scale, when true SetCurrentState scales per state.
 */
using DG.Tweening;
using Altetia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    [RequireComponent(typeof(MatchableObject))]
    public class MatchButton3D : Simple3DButton, IMatchable
    {
        public bool EnableScaling;

        private MatchableObject m_MatchableObject;
        public MatchableObject MatchableObject { get { return m_MatchableObject; } }

        public override void Awake()
        {
            base.Awake();

            m_MatchableObject = GetComponent<MatchableObject>();
            m_MatchableObject.Init(this);
        }

        protected override void InternalPointerClick()
        {
            base.InternalPointerClick();
            m_MatchableObject.Select();

            // With state-driven scaling off, a click snaps to 0.8 and springs back to full size
            // over one second with an elastic ease.
            if (!EnableScaling) {
                transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
            }
        }

        public void SetEnabled(bool _enabled)
        {
            Enabled = _enabled;
        }

        public void SetCurrentState(MatchableObjectState _currentState)
        {
            if (EnableScaling) {
                // Kill running tweens on this transform so a new state's tween doesn't fight an
                // old one, such as a flip growing to 1.2 while a match shrinks to zero.
                DOTween.Kill(transform);
                switch (_currentState)
                {
                    case MatchableObjectState.Matched:
                        transform.DOScale(Vector3.zero, 1f).SetEase(Ease.OutBack);
                        break;
                    case MatchableObjectState.Flipped:
                        transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.OutBack);
                        break;
                    case MatchableObjectState.Unflipped:
                    case MatchableObjectState.UnflippedLocked:
                        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                        break;
                }
            }
        }

		public void SetWord (AudioVisualWord _word)
		{
		}
    }
}
