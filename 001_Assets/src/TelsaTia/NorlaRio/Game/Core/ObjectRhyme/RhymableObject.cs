/*
 * Makes a 3D button tied to a RhymingPair and animates it with DOTween tweens on its own
 * transform. Show, Found and Explore grow or spring back to the local scale captured in Awake, so
 * Awake must run before any of them. Hide shrinks to zero and deactivates the object when the
 * shrink ends. Show reactivates it before growing. Show, Hide and the found animation return their
 * tweeners so callers can chain or wait on them.
 */
using DG.Tweening;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
    public class RhymableObject : Simple3DButton
    {
        #region UnitySerializedFields
        [SerializeField]
        private string m_DataKey;
        #endregion

        #region PrivateField
        private RhymingPair m_Data;
        private Vector3 m_StartScale;
        #endregion

        #region Properties
        public string DataKey
        {
            get { return m_DataKey; }
        }      

        public RhymingPair Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }
        #endregion

        #region Methods
        public override void Awake()
        {
            base.Awake();

            // Captured once so every show and bounce returns to the authored size rather than
            // whatever scale an earlier tween left behind.
            m_StartScale = transform.localScale;
        }

        protected override void DisposeSelf()
        {
            m_Data = null;
            // Kills tweens on this transform so none of them, including Hide's deactivating
            // callback, keeps running after disposal.
            transform.DOKill();
            base.DisposeSelf();
        }

        public Tweener Show(float _time = 0.4f)
        {
            gameObject.SetActive(true);
            return transform.DOScale(m_StartScale, _time).SetEase(Ease.OutBack);
        }

        public Tweener Hide(float _time = 0.4f)
        {
            return transform.DOScale(Vector3.zero, _time).SetEase(Ease.InBack).OnComplete(() => gameObject.SetActive(false));
        }

        public Tweener PlayFoundAnimation()
        {
            Tweener tweener = null;
            // Snapping down first gives the elastic ease room to overshoot and settle. For
            // example, a start scale of 1 jumps to 0.8 and then springs back to 1 over one second.
            transform.localScale = 0.8f * m_StartScale;
            tweener = transform.DOScale(m_StartScale, 1f).SetEase(Ease.OutElastic);

            return tweener;
        }

        public void PlayNotFoundAnimation()
        {
            // Finishing any running tween first keeps the shake from starting on a half-done scale
            // or rotation.
            transform.DOComplete();
            transform.DOShakeRotation(1f, new Vector3(0, 10, 0), 10, 0);
        }

        public void PlayExploreAnimation()
        {
            transform.DOComplete();
            transform.localScale = 0.9f * m_StartScale;
            transform.DOScale(m_StartScale, 1f).SetEase(Ease.OutElastic);
        }

        public void PlayHintAnimation()
        {
            transform.DOComplete();
            transform.DOShakeScale(1f, 20f, 10, 90f);
        }
        #endregion
    }
}
