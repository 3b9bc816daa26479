/*
 * Photo grid list that turns pointer input on its cells into taps, press-and-hold and selection. A
 * cell press starts a two-second timer, and if it fires before the pointer has moved 40 units, the
 * list toggles between Default and Edit mode. In Default mode a release without drag raises
 * OnCellClick. In Edit mode a release toggles that cell between Selected and Unselected and raises
 * OnSelectionChange. m_IgnoreNextCellUp suppresses the release that follows a drag or a mode
 * change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using TelsaTia.NorlaRio.UI.Controls;
using TelsaTia.NorlaRio.AppPhotos.Data;
using System.Collections.Generic;
using TelsaTia.NorlaRio.AppPhotos.Events;
using Altetia.Util;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
    public class AppPhotosList : AbstractListHelper<AppPhotoVO, AppPhotosCell>, IBeginDragHandler
    {
        /// <summary>
        /// Distance in screen units between the press position and the current pointer at or beyond
        /// which a press counts as a drag.
        /// </summary>
        private float m_DragThreshold = 40f;
        /// <summary>
        /// Seconds a press must last before the mode toggles.
        /// </summary>
        private float m_PressHoldTime = 2f;

        private Mode m_CurrentMode;
        /// <summary>
        /// Set by a drag start or a mode change, and cleared by the next cell press; while set, a
        /// cell release does nothing.
        /// </summary>
        private bool m_IgnoreNextCellUp;
        /// <summary>
        /// Id of the pending hold call from UpdateUtil; 0 means no call is pending.
        /// </summary>
        private uint m_PressAndHoldCall;
        private Vector3 m_PointerDownPosition;

        public event EventHandler<AppPhotoListEventArgs> OnCellClick;
        public event EventHandler OnEditModeToggle;
        public event EventHandler OnSelectionChange;


        //
        // State
        //

        public Mode CurrentMode {
            get
            {
                return m_CurrentMode;
            }
            set
            {
                // The cell refresh and OnEditModeToggle run only on a real change, so assigning
                // the current mode again does nothing further.
                bool isDifferent = !(value == m_CurrentMode);
                m_CurrentMode = value;
                if (isDifferent) {
                    UpdateCellState();
                    EventUtil.NotifyEvent(OnEditModeToggle, this);
                }
            }
        }

        public List<AppPhotoVO> SelectedData
        {
            get {
                List<AppPhotoVO> photos = new List<AppPhotoVO>();
                int numCell = m_Cells.Count;
                for (int i = 0; i < numCell; ++i)
                {
                    // Only active cells count, so cells hidden for having no data are left out.
                    if (m_Cells[i].gameObject.activeSelf && m_Cells[i].CurrentState == AppPhotosCell.State.Selected) {
                        photos.Add(m_Cells[i].Data);
                    }
                }
                return  photos;
            }
        }

        public int NumSelected
        {
            get
            {
                int numSelected = 0;
                int numCell = m_Cells.Count;
                for (int i = 0; i < numCell; ++i)
                {
                    if (m_Cells[i].gameObject.activeSelf && m_Cells[i].CurrentState == AppPhotosCell.State.Selected)
                    {
                        ++numSelected;
                    }
                }
                return numSelected;
            }
        }

        private bool DidDrag
        {
            get
            {
                // Measures from the press position to where the pointer is at the moment of this
                // check. Example: press at (0,0) and pointer now at (30,30) gives about 42.4,
                // which is at least 40 and so counts as a drag.
                float dragDist = Vector3.Distance(Input.mousePosition, m_PointerDownPosition);
                Debug.Log("drag dist: " + dragDist);
                return dragDist >= m_DragThreshold;
            }
        }

        //
        // Pointer Drag
        // 

        public void OnBeginDrag(PointerEventData _eventData)
        {
            // Once scrolling starts, the release that ends this gesture must not act as a tap or a
            // selection toggle.
            m_IgnoreNextCellUp = true;
            if (m_PressAndHoldCall > 0)
            {
                StopPressAndHoldCountdown();
            }
        }

        public override void Awake()
        {
            base.Awake();
        }

        //
        // Memory 
        // 

        protected override void DisposeSelf()
        {
            OnCellClick = null;
            OnEditModeToggle = null;

            // Cancels a pending hold so its callback cannot run after disposal.
            StopPressAndHoldCountdown();

            base.DisposeSelf();
        }


        //
        // Cell Interaction
        // 

        protected override void InitCell(AppPhotosCell _cell)
        {
            base.InitCell(_cell);

            _cell.OnInteractionDown += HandleCellOnInteractionDown;
            _cell.OnInteractionUp += HandleCellOnInteractionUp;

            // New cells start in Default; ResetCell later matches them to the current mode.
            _cell.CurrentState = AppPhotosCell.State.Default;
        }

        protected override void DeinitCell(AppPhotosCell _cell)
        {
            _cell.OnInteractionDown -= HandleCellOnInteractionDown;
            _cell.OnInteractionUp -= HandleCellOnInteractionUp;

            base.DeinitCell(_cell);
        }

        protected override void ResetCell(AppPhotosCell _cell)
        {
            base.ResetCell(_cell);

            // A cell reset while in Edit mode shows as Unselected, so it is ready to be picked.
            _cell.CurrentState = m_CurrentMode == Mode.Edit ? AppPhotosCell.State.Unselected : AppPhotosCell.State.Default;
        }


        //
        // Cell Interaction
        // 

        private void HandleCellOnInteractionDown(object _sender, EventArgs _e)
        {
            Debug.Log("Cell DOWN");
            // A fresh press clears any ignore left by an earlier drag or mode change.
            m_IgnoreNextCellUp = false;
            m_PointerDownPosition = Input.mousePosition;
            // Each press starts a new countdown, which the release or a drag cancels.
            StartPressAndHoldCountdown();
        }

        private void HandleCellOnInteractionUp(object _sender, EventArgs _e)
        {
            if (m_IgnoreNextCellUp)
            {
                return;
            }
            Debug.Log("Cell UP");
            // Stopping here means a press released before two seconds never toggles the mode.
            StopPressAndHoldCountdown();
            AppPhotosCell cell = _sender as AppPhotosCell;
            if (CurrentMode == Mode.Default)
            {
                if (!DidDrag)
                {
                    EventUtil.NotifyEvent<AppPhotoListEventArgs>(OnCellClick, this, new AppPhotoListEventArgs(cell.Data));
                }
            }
            else
            {
                // Example: in Edit mode, tapping an Unselected cell makes it Selected, and tapping
                // it again returns it to Unselected.
                if (cell.CurrentState == AppPhotosCell.State.Unselected)
                {
                    cell.CurrentState = AppPhotosCell.State.Selected;
                }
                else
                {
                    cell.CurrentState = AppPhotosCell.State.Unselected;
                }
                EventUtil.NotifyEvent(OnSelectionChange, this);
            }
        }


        private void StartPressAndHoldCountdown()
        {
            Debug.Log("StartPressAndHoldCountdown");
            // CallLaterSeconds returns the id that StopPressAndHoldCountdown later cancels.
            m_PressAndHoldCall = UpdateUtil.CallLaterSeconds(m_PressHoldTime, PressAndHoldComplete);
        }

        private void StopPressAndHoldCountdown()
        {
            Debug.Log("StopPressAndHoldCountdown");
            UpdateUtil.CancelCall(m_PressAndHoldCall);
            m_PressAndHoldCall = 0;
        }

        private void PressAndHoldComplete()
        {
            // Clearing the id first records that the call has already run.
            m_PressAndHoldCall = 0;
            Debug.Log("PressAndHoldComplete");
            // A hold during which the pointer moved 40 units or more is treated as a drag and
            // leaves the mode unchanged.
            if (!DidDrag)
            {
                ToggleEditMode();
            }
        }

        private void ToggleEditMode()
        {
            Debug.Log("ToggleEditMode");
            if (CurrentMode == Mode.Default)
            {
                CurrentMode = Mode.Edit;
            }
            else {
                CurrentMode = Mode.Default;
            }
        }

        private void UpdateCellState() {
            // The finger that triggered the toggle is still down, and ignoring its release keeps
            // that cell from being clicked or selected at once. Example: hold a cell for two
            // seconds and the mode turns to Edit with every cell Unselected; lifting the finger
            // leaves them all Unselected.
            m_IgnoreNextCellUp = true;
            switch (m_CurrentMode)
            {
                case Mode.Edit:
                    // Entering Edit mode clears any earlier selection, and leaving it resets every
                    // cell to Default.
                    m_Cells.ForEach((AppPhotosCell cell) => { cell.CurrentState = AppPhotosCell.State.Unselected; });
                    break;
                case Mode.Default:
                default:
                    m_Cells.ForEach((AppPhotosCell cell) => { cell.CurrentState = AppPhotosCell.State.Default; });
                    break;
            }
        }

        public enum Mode
        {
            Default = 0,
            Edit = 1
        }
    }
}
