/*
 * Scrolls a Content transform along one axis when the user drags on an interaction area, with
 * optional inertia after release. Start measures the content and visible bounds into a scroll
 * range, resets Content to the start of that range, and begins listening for presses. Each press
 * swaps the down handler for per-frame drag and release handlers. The release swaps them back and
 * may start a per-frame inertia handler. Every move, whether from dragging, inertia or a caller,
 * goes through ScrollToWorldPosition, which clamps to the scroll range. Subclasses hook
 * FinalizeContentPositionAfterDrag, which runs once the content has come to rest.
 */
using UnityEngine;
using System;

using Altetia.Core;
using Altetia.AssetManagement;
using Altetia.Data;
using Altetia.Events;
using Altetia.Util;
using Altetia.Interaction;
using Altetia.UIControl.Data.Enums;

namespace Altetia.UIControl.Container
{
	public class KScrollableContainer : KMonoBehaviour
	{
        /// <summary>
        /// Compared against squared screen distances, so no square root is needed; Awake scales
        /// this value by the asset multiplier.
        /// </summary>
        private const float PIXEL_TAP_THRESHOLD_SQR = 100;//10px
        ///////////////////////////////////////////////////////////
        // EDITOR VARIABLES
        ///////////////////////////////////////////////////////////
        [SerializeField]
        public ScrollDirectionEnum ScrollDirection;

        [SerializeField]
        public Interaction.InteractiveObject InteractionArea;

		[SerializeField]
		public Transform Content;

		[SerializeField]
		public Transform ContentMinBounds;

		[SerializeField]
		public Transform ContentMaxBounds;

		[SerializeField]
		public Transform VisibleMinBounds;

		[SerializeField]
		public Transform VisibleMaxBounds;

        [SerializeField]
        public bool HasInertia = true;

        [SerializeField]
        public float InertiaDamping = 0.99f;

        [SerializeField]
        public float InertiaSpeedMultiplier = 1;

        /// <summary>
        /// Screen position where the current press began; it is used only to decide whether the
        /// press is still a tap.
        /// </summary>
        private Vector3 m_StartTouchScreenPos;

        /// <summary>
        /// Screen position recorded at the start of the current speed window; the release speed is
        /// measured from this point.
        /// </summary>
        private Vector3 m_LastTouchScreenPos;

        /// <summary>
        /// Screen offset from Content's projected position to the touch point, with z zeroed, so
        /// dragging keeps the grabbed point under the finger.
        /// </summary>
        private Vector3 m_OffsetScreenPos;

        ///////////////////////////////////////////////////////////
        // PROTECTED VARIABLES
        ///////////////////////////////////////////////////////////
        protected Rect m_ContentArea;

        protected Rect m_VisibleArea;

        /// <summary>
        /// Range of allowed Content positions; width or height goes negative when the content is
        /// smaller than the visible area along that axis.
        /// </summary>
        protected Rect m_ScrollArea;

        ///////////////////////////////////////////////////////////
        // PRIVATE VARIABLES
        ///////////////////////////////////////////////////////////
        private float m_ContentSize;

        private Camera m_Camera;

        /// <summary>
        /// World z distance from the camera to Content, used as the depth when turning drag screen
        /// positions back into world points. It is taken once, so later z movement of Content or
        /// the camera is not reflected.
        /// </summary>
        private float m_ContentDistanceToCamera;

        private float m_PixelTapThresholdSqr;

        /// <summary>
        /// True from the press until the touch moves past the threshold; it decides between passing
        /// the press through and starting inertia.
        /// </summary>
        private bool m_IsTap;

        /// <summary>
        /// Inertia step in screen pixels, added once per update and damped on every update.
        /// </summary>
        private float m_Speed;

        /// <summary>
        /// Start of the speed window; drag updates move it forward, so it is not always the press
        /// time.
        /// </summary>
        private float m_StartDragTime;

        ///////////////////////////////////////////////////////////
        // EVENTS
        ///////////////////////////////////////////////////////////
        public override void Awake()
        {
            // The threshold is squared, so multiplying it by the asset multiplier twice scales the
            // tap distance once: a multiplier of 2 gives 400, which is a 20 pixel radius.
            base.Awake();
            //set pixel threshold based on asset multiplier
            m_PixelTapThresholdSqr = PIXEL_TAP_THRESHOLD_SQR * AssetManager.Instance.AssetMultiplier * AssetManager.Instance.AssetMultiplier;
        }

        public override void Start()
        {
            base.Start();
            // Init needs the camera from InteractionManager and the bounds transforms, and it
            // subscribes to presses, so the container reacts to input only after Start.
            Init();
        }
        ///////////////////////////////////////////////////////////
        // PUBLIC FUNCTIONS
        ///////////////////////////////////////////////////////////
        public void RemeasureContentSize()
        {
            // Both areas come from the world positions of their bound transforms, so this must run
            // again whenever those transforms move, as KList does after rebuilding cells.
            UpdateRectFromBounds(ContentMinBounds.position, ContentMaxBounds.position, ref m_ContentArea);
            UpdateRectFromBounds(VisibleMinBounds.position, VisibleMaxBounds.position, ref m_VisibleArea);
			// Scroll width is how much longer the content is than the visible area; for example,
			// content 10 wide and a visible area 4 wide give 6.
			m_ScrollArea.width = m_ContentArea.width - m_VisibleArea.width;
			m_ScrollArea.height = m_ContentArea.height - m_VisibleArea.height;
            
            // The range ends at the visible minimum: with visible x at 2 and scroll width 6,
            // Content x may run from -4 to 2.
            m_ScrollArea.x = m_VisibleArea.x - m_ScrollArea.width;
			m_ScrollArea.y = m_VisibleArea.y - m_ScrollArea.height; 
        }

        //I know this seems a bit wasteful, but for now it is the most controlled approach!
        private void Init()
        {
            // Every screen and world conversion in this class uses this camera.
            m_Camera = InteractionManager.Instance.GetCameraForInteractiveObject(InteractionArea);
            m_ContentDistanceToCamera = Content.position.z - m_Camera.transform.position.z;
            m_ContentArea = new Rect();
            m_VisibleArea = new Rect();
            m_ScrollArea = new Rect();
            // Measuring comes before the reset, because the reset position is read from the scroll
            // range.
            RemeasureContentSize();
            ResetContentPosition();

            // Only the down handler is attached at rest; drag and release handlers are attached
            // for each press.
            InteractionArea.OnDown += HandleInteractionAreaOnDown;
        }

        /// <summary>
        /// Moves Content to xMax and yMin of the range and keeps its z. This is also where
        /// ValidateContentPosition pins content that is smaller than the visible area.
        /// </summary>
        public void ResetContentPosition()
        {
			Vector3 resetPosition = Content.position;
			resetPosition.x = m_ScrollArea.xMax;
			resetPosition.y = m_ScrollArea.yMin;
            Content.position = resetPosition;
        }

        /// <summary>
        /// Starts a press: it stops any inertia, records where the touch grabbed the content and
        /// begins per-frame dragging. The press counts as a tap until the drag handler sees enough
        /// movement.
        /// </summary>
        private void HandleInteractionAreaOnDown(object _sender, InteractionEventArgs _e)
        {
            //remove inertia
            UpdateUtil.OnUpdate -= HandleInertiaOnUpdate;
            //allows the current interaction to pass through to the next
            _e.PassthroughCurrentInteraction = true;
            // Detaching the down handler until release keeps a second press from attaching the
            // drag handler twice.
            InteractionArea.OnDown -= HandleInteractionAreaOnDown;

            //check if you're selecting
            m_IsTap = true;
            m_StartTouchScreenPos = InteractionArea.MouseScreenPosition;
            m_LastTouchScreenPos = m_StartTouchScreenPos;
            // The drag update reverses this subtraction: Content's screen position equals the
            // touch position minus this offset.
            m_OffsetScreenPos = m_StartTouchScreenPos - m_Camera.WorldToScreenPoint(Content.position);
            // Zeroed so the drag update can write the camera depth into z without the offset's
            // depth mixing in.
            m_OffsetScreenPos.z = 0;
            m_StartDragTime = Time.realtimeSinceStartup;
            UpdateUtil.OnUpdate += HandleDragOnUpdate;

            // Both kinds of release end the press, so letting go outside the area still stops
            // dragging.
            InteractionArea.OnUp += HandleInteractionAreaOnUp;
            InteractionArea.OnUpOutside += HandleInteractionAreaOnUp;
        }

        /// <summary>
        /// Ends a press: it detaches the drag and release handlers and reattaches the down handler.
        /// It then lets a tap pass through, starts inertia, or finalizes the position at once.
        /// </summary>
        private void HandleInteractionAreaOnUp(object _sender, InteractionEventArgs _e)
        {
            //remove dragging events
            InteractionArea.OnUp -= HandleInteractionAreaOnUp;
            InteractionArea.OnUpOutside -= HandleInteractionAreaOnUp;
            UpdateUtil.OnUpdate -= HandleDragOnUpdate;

            if (m_IsTap)
            {
                _e.PassthroughCurrentInteraction = true;
            }
            else if (HasInertia)
            {                
                // The interval spans the speed window kept by HandleDragOnUpdate, so it is at most
                // about a quarter second plus one frame.
                float deltaTime = Time.realtimeSinceStartup - m_StartDragTime;
                float deltaPosition = ScrollDirection == ScrollDirectionEnum.HORIZONTAL ? InteractionArea.MouseScreenPosition.x - m_LastTouchScreenPos.x : InteractionArea.MouseScreenPosition.y - m_LastTouchScreenPos.y;
                // Pixels per second times 0.01 become pixels per update: 100 pixels over 0.2
                // seconds gives 500, which becomes a step of 5 with a multiplier of 1.
                m_Speed = (deltaPosition / deltaTime) * 0.01f * InertiaSpeedMultiplier;
                UpdateUtil.OnUpdate += HandleInertiaOnUpdate;
            }

            // Reattached before finalizing so the container accepts the next press even while
            // inertia runs; that press then removes the inertia handler.
            InteractionArea.OnDown += HandleInteractionAreaOnDown;
            // When inertia is running, finalizing waits until HandleInertiaOnUpdate stops it.
            if (!HasInertia || m_IsTap)
                FinalizeContentPositionAfterDrag();
        }

        /// <summary>
        /// Called once the content stops moving: at release for taps or when inertia is off,
        /// otherwise when inertia falls below its stop speed. Overrides adjust the resting
        /// position.
        /// </summary>
        protected virtual void FinalizeContentPositionAfterDrag()
        {
            //do nothing in super class
        }

        /// <summary>
        /// Runs every frame during a press. It clears the tap flag after enough movement, maintains
        /// the inertia speed window, and moves Content so the grabbed point follows the touch.
        /// </summary>
        private void HandleDragOnUpdate(object _sender, UpdateEventArgs _e)
        {
            Vector3 currentTouchScreenPos = InteractionArea.MouseScreenPosition;
            if (m_IsTap)
            {
                //removed touch distance, because it will also be 0 in mouse editor
                if ((currentTouchScreenPos - m_StartTouchScreenPos).sqrMagnitude > m_PixelTapThresholdSqr)
                {
                    // Once cleared, the tap flag stays false for the rest of this press, even if
                    // the touch returns to its start.
                    m_IsTap = false;
                }
            }

            //this method is used because the coroutine to calculate acceleration fired too early and no other solution was at hand (with good time).
            if (HasInertia && Time.realtimeSinceStartup - m_StartDragTime > 0.25f)
            {
                // After the first quarter second the window slides: each update records the
                // current position and backdates the start by a quarter second. The release speed
                // therefore measures movement since the last drag update.
                m_LastTouchScreenPos = currentTouchScreenPos;
                m_StartDragTime = Time.realtimeSinceStartup - 0.25f;
            }            

            // Subtracting the grab offset gives Content's screen position; z becomes the stored
            // camera distance, so ScreenToWorldPoint returns a point at Content's depth.
            Vector3 contentWorldPos = currentTouchScreenPos - m_OffsetScreenPos;
            contentWorldPos.z = m_ContentDistanceToCamera;
            contentWorldPos = m_Camera.ScreenToWorldPoint(contentWorldPos);
            // Clamping, and locking the other axis, happen in ScrollToWorldPosition.
            ScrollToWorldPosition(contentWorldPos);
        }

        /// <summary>
        /// Moves Content by m_Speed screen pixels along the scroll axis, then multiplies the speed
        /// by InertiaDamping. With damping 0.99, a step of 8 falls under the 0.1 stop speed after
        /// about 437 updates, and finalization runs. With any other scroll direction, Content does
        /// not move.
        /// </summary>
        private void HandleInertiaOnUpdate(object _sender, UpdateEventArgs _e)
        {
            Vector3 contentScreenPos = m_Camera.WorldToScreenPoint(Content.position);

            //determine the new position for the pool
            if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
            {
                contentScreenPos.x += m_Speed;
            }
            else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
            {
                contentScreenPos.y += m_Speed;
            }

            //don't forget damping
            m_Speed *= InertiaDamping;
            // The z from WorldToScreenPoint is passed back, so Content keeps its depth.
            contentScreenPos = m_Camera.ScreenToWorldPoint(contentScreenPos);
            //set the new position
            ScrollToWorldPosition(contentScreenPos);
            //stopping mechanics
            if (Math.Abs(m_Speed) < 0.1f)
            {
                UpdateUtil.OnUpdate -= HandleInertiaOnUpdate;
                FinalizeContentPositionAfterDrag();
            }
        }

        /// <summary>
        /// Clamps the target to the scroll range on the scroll axis and keeps Content's current
        /// value on the other axis; with any other direction the target passes through unchanged.
        /// </summary>
        protected Vector3 ValidateContentPosition(Vector3 _targetContentWorldPos)
        {
            if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
            {
                // Negative width means the content is narrower than the visible area, so it stays
                // at xMax, the reset position.
                if (m_ScrollArea.width < 0)
                {
                    _targetContentWorldPos.x = m_ScrollArea.xMax;
                }
                else if (_targetContentWorldPos.x > m_ScrollArea.xMax)
                {
                    _targetContentWorldPos.x = m_ScrollArea.xMax;
                }
                else if (_targetContentWorldPos.x < m_ScrollArea.xMin)
                {
                    _targetContentWorldPos.x = m_ScrollArea.xMin;
                }
                _targetContentWorldPos.y = Content.position.y;
            }
            else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
            {
                // Vertical content shorter than the visible area stays at yMin, which also matches
                // ResetContentPosition.
                if (m_ScrollArea.height < 0)
                {
                    _targetContentWorldPos.y = m_ScrollArea.yMin;
                }
                else if (_targetContentWorldPos.y > m_ScrollArea.yMax)
                {
                    _targetContentWorldPos.y = m_ScrollArea.yMax;
                }
                else if (_targetContentWorldPos.y < m_ScrollArea.yMin)
                {
                    _targetContentWorldPos.y = m_ScrollArea.yMin;
                }
                _targetContentWorldPos.x = Content.position.x;
            }

            return _targetContentWorldPos;
        }

        //takes in world coordinate
        public void ScrollToWorldPosition(Vector3 _target)
        {
            Content.position = ValidateContentPosition(_target);
        }

        //UTILITY FUNCTIONS
        protected void UpdateRectFromBounds(Vector3 _min, Vector3 _max, ref Rect _destination)
        {
            // Only x and y of the world positions are used; a max below the min gives a negative
            // width or height.
            _destination.x = _min.x;
            _destination.y = _min.y;
            _destination.width = _max.x - _min.x;
            _destination.height = _max.y - _min.y;
        }

        protected override void DisposeSelf()
        {
            // Removes every handler this class attaches, whatever phase the press cycle is in, so
            // nothing keeps calling into a disposed container.
            UpdateUtil.OnUpdate -= HandleInertiaOnUpdate;
            InteractionArea.OnDown -= HandleInteractionAreaOnDown;
            InteractionArea.OnUp -= HandleInteractionAreaOnUp;
            InteractionArea.OnUpOutside -= HandleInteractionAreaOnUp;
            UpdateUtil.OnUpdate -= HandleDragOnUpdate;
            base.DisposeSelf();
        }
    }
}
