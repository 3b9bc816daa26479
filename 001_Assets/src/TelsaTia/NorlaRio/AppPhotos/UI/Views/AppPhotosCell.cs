/*
 * List cell that shows one app photo thumbnail with a three-state selection indicator. It forwards
 * raw pointer down and up as OnInteractionDown and OnInteractionUp, leaving the choice between
 * tap, hold and drag to the owning list. The list sets CurrentState, and each assignment refreshes
 * the indicator objects. A cell given null data clears its image and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TelsaTia.NorlaRio.UI.Controls;
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.Data.Content;
using System;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
    [RequireComponent(typeof(Button))]
    public class AppPhotosCell : AbstractListCell<AppPhotoVO>, IPointerDownHandler, IPointerUpHandler
    {
        public Image Photo;
        public GameObject StateIndicator;
        public GameObject StateSelected;
        public GameObject StateUnselected;

        /// <summary>
        /// Backing value for CurrentState; write through the property so the indicators stay in
        /// step.
        /// </summary>
        private State m_currentState;

        public event EventHandler OnInteractionDown;
        public event EventHandler OnInteractionUp;

        public State CurrentState
        {
            get
            {
                return m_currentState;
            }
            set
            {
                m_currentState = value;
                UpdateStateIndicator();
            }
        }

        //
        // Methods
        //

        protected override void DisposeSelf()
        {
            OnInteractionDown = null;
            OnInteractionUp = null;

            base.DisposeSelf();
        }

        public void OnPointerDown(PointerEventData _eventData)
        {
            // No decision is made here; the list interprets the down and up events together with
            // its hold timer.
            EventUtil.NotifyEvent(OnInteractionDown, this);
        }

        public void OnPointerUp(PointerEventData _eventData)
        {
            EventUtil.NotifyEvent(OnInteractionUp, this);
        }

        protected override void updateDisplay()
        {
            if (Data != null)
            {
                // Uses the record's thumbnail rather than the full image. A null load leaves the
                // previous sprite in place.
                Texture2D img = AppContent.Instance.APP_PHOTO_MANAGER.LoadImage(Data.Thumb);
                if (img != null)
                {
                    Photo.sprite = Sprite.Create(img, new Rect(0f, 0f, img.width, img.height), new Vector2(0.5f, 0.5f));
                }
            }
            else
            {
                Photo.sprite = null;
                // Inactive cells are skipped by the list's selection queries, so an empty slot
                // never counts as selected.
                this.gameObject.SetActive(false);
            }
        }

        private void UpdateStateIndicator()
        {
            switch (m_currentState)
            {
                case State.Selected:
                    StateIndicator.SetActive(true);
                    StateSelected.SetActive(true);
                    StateUnselected.SetActive(false);
                    break;
                case State.Unselected:
                    StateIndicator.SetActive(true);
                    StateSelected.SetActive(false);
                    StateUnselected.SetActive(true);
                    break;
                case State.Default:
                default:
                    // In Default only the parent indicator is hidden. StateSelected and
                    // StateUnselected keep their last values, but they do not show while their
                    // parent is inactive.
                    StateIndicator.SetActive(false);
                    break;
            }
        }


        public enum State
        {
            Default = 0,
            Selected = 1,
            Unselected = 2
        }

    }
}
