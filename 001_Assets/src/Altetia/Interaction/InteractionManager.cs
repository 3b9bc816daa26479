/*
 * Turns the primary mouse button into press, move, release and focus calls on InteractiveObject
 * components. A lazily created singleton listens to UpdateUtil.OnPreUpdate, and on frames with
 * button activity casts the mouse ray through the registered cameras, highest depth first,
 * stopping at the first camera whose 2D or 3D cast hits any collider. The hit object receives its
 * call along with the shared InteractionState; if the call leaves passthrough set, the ray
 * continues from the hit point to the next object behind. Pressed objects are tracked until
 * release so a release elsewhere can reach them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Altetia.Events;
using Altetia.Core;
using Altetia.Util;

namespace Altetia.Interaction
{
    public class InteractionManager : KAbstractDisposable
	{
        private static InteractionManager sz_instance;
        public static InteractionManager Instance
		{
			get
			{
				if (sz_instance == null)
				{
                    // The constructor subscribes to pre-update, so the first Instance access
                    // starts input handling.
                    sz_instance = new InteractionManager();
				}

				return sz_instance;
			}
		}

        /// <summary>
        /// Kept in descending camera depth by AddCamera.
        /// </summary>
        private List<CameraWrapper> m_Cameras;
        /// <summary>
        /// One instance reused across frames and passed to every object call; those calls write the
        /// passthrough flag back into it.
        /// </summary>
        private InteractionState m_State;
        /// <summary>
        /// Objects pressed during the current gesture, in press order; the first entry is treated
        /// as the press origin on release.
        /// </summary>
        private List<InteractiveObject> m_ActiveDownObjects;
        /// <summary>
        /// At most one of down, still-down and up is set per frame by OnPreUpdate.
        /// </summary>
        private bool m_IsPrimaryDown;
        private bool m_IsPrimaryStillDown;
        public event EventHandler OnInteractionDownOccurred;
        private bool m_IsPrimaryUp;
        private InteractiveObject m_FocusObject;

        private InteractionManager()
		{
            m_Cameras = new List<CameraWrapper>();
            m_State = new InteractionState();

            m_ActiveDownObjects = new List<InteractiveObject>();

            UpdateUtil.OnPreUpdate += OnPreUpdate;
		}

        public InteractiveObject FocusObject
        {
            get
            {
                return m_FocusObject;
            }
            set
            {
                // Only a real change notifies: the old object loses focus before the new one gains
                // it, and assigning null just clears focus.
                if (m_FocusObject != value)
                {
                    InteractiveObject _prev = m_FocusObject;
                    m_FocusObject = value;

                    if (_prev != null)
                    {
                        _prev.MFocusLost();
                    }

                    if (m_FocusObject != null)
                    {
                        m_FocusObject.MFocusGained();
                    }
                }
            }
        }

        public void AddCamera(Camera _camera, CameraRayCastType _cameraRayCastType, LayerMask _mask)
		{
            m_Cameras.Add(new CameraWrapper(_camera, _cameraRayCastType, _mask));
            // Sort uses CameraWrapper.CompareTo, so a camera added later with a higher depth is
            // cast before earlier ones.
            m_Cameras.Sort();
		}

        public void Init()
        {
        }

        private void OnPreUpdate(object _sender, UpdateEventArgs _e)
        {
            bool _hasSomeInput = false;

            // Reset every frame so a flag from the previous frame cannot reach
            // HandleObjectInteraction.
            m_IsPrimaryDown = false;
            m_IsPrimaryStillDown = false;
            m_IsPrimaryUp = false;

            // Checked as down, then up, then held, so a frame reporting both a press and a release
            // is handled as a press only.
            if (Input.GetMouseButtonDown(0))
            {
                m_IsPrimaryDown = true;
                _hasSomeInput = true;

                EventUtil.NotifyEvent(OnInteractionDownOccurred, this);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_IsPrimaryUp = true;
                _hasSomeInput = true;
            }
            else if (Input.GetMouseButton(0))
            {
                m_IsPrimaryStillDown = true;
                _hasSomeInput = true;
            }


            // Frames with no button activity cast nothing, so hovering without a press never
            // reaches any object.
            if (_hasSomeInput)
            {
                StartInteractionCast();
            }
        }

        private void StartInteractionCast()
        {
            m_State.MouseScreenPosition = Input.mousePosition;

            // Depth 0 is the first hit; each passthrough continuation adds one.
            m_State.CastDepth = 0;
            m_State.PassthroughCurrentInteraction = false;

            PerformInteractionCastAtCurrentDepth();

            // Cleared before each continuation, so a continuation that hits nothing, or whose
            // object does not ask for passthrough, ends the loop.
            while (m_State.PassthroughCurrentInteraction)
            {
                m_State.PassthroughCurrentInteraction = false;
                ContinueCast();
            }
        }

        private void ContinueCast()
        {
            m_State.CastDepth ++;
            Ray _ray;

            if (m_State.Is2D)
            {
                RaycastHit2D _result = m_State.Hit2D;

                // Restarts the stored camera ray at the previous 2D hit point, keeping the hit
                // object's z, and casts again with the same far clip and mask.
                Vector2 _raycastPos = _result.point;
                _ray = m_State.CameraRay;
                _ray.origin = new Vector3(_raycastPos.x, _raycastPos.y, _result.transform.position.z);

                _result = Physics2D.GetRayIntersection(_ray, m_State.CameraFarClipPlane, m_State.CameraMaskValue);

                if (_result.collider != null)
                {
                    InteractiveObject _hit = _result.collider.GetComponent<InteractiveObject>();
                    if (_hit != null)
                    {
                        m_State.Hit2D = _result;
                        HandleObjectInteraction(_hit);
                    }
                }
            }
            else
            {
                RaycastHit _result = m_State.Hit3D;

                _ray = m_State.CameraRay;
                // Restarts the stored camera ray at the previous 3D hit point and casts again with
                // the same far clip and mask.
                _ray.origin = _result.point;

                if (Physics.Raycast(_ray, out _result, m_State.CameraFarClipPlane, m_State.CameraMaskValue))
                {
                    // A collider without an InteractiveObject ends the chain without any object
                    // call.
                    InteractiveObject _hit = _result.collider.GetComponent<InteractiveObject>();
                    if (_hit != null)
                    {
                        m_State.Hit3D = _result;
                        HandleObjectInteraction(_hit);
                    }
                }
            }
        }

        private void PerformInteractionCastAtCurrentDepth()
        {
            int i = 0;
            int _len = m_Cameras.Count;

            CameraWrapper _wrapper;
            Camera _cam;
            Ray _ray;
            CameraRayCastType _type;

            RaycastHit2D _hit2D;
            RaycastHit _hit3D;
            InteractiveObject _hit = null;

            // The first camera whose cast hits any collider stops the loop even when that collider
            // has no InteractiveObject, so it blocks cameras behind it and the hit stays null.
            for (i = 0; i < _len; i++)
            {
                _wrapper = m_Cameras[i];
                _cam = _wrapper.Cam;
                _type = _wrapper.Type;
                _ray = _cam.ScreenPointToRay(m_State.MouseScreenPosition);


                // Kept for ContinueCast; after the loop these hold the camera that hit, or the
                // last camera tried if none did.
                m_State.CameraRay = _ray;
                m_State.CameraFarClipPlane = _cam.farClipPlane;
                m_State.CameraMaskValue = _wrapper.Mask.value;

                if (_type == CameraRayCastType.TYPE_2D)
                {
                    _hit2D = Physics2D.GetRayIntersection(_ray, _cam.farClipPlane, _wrapper.Mask.value);
                    if (_hit2D.collider != null)
                    {
                        _hit = _hit2D.collider.GetComponent<InteractiveObject>();
                        if (_hit != null)
                        {
                            m_State.Is2D = true;
                            m_State.Hit2D = _hit2D;
                        }
                        
                        break;
                    }
                }
                else if (_type == CameraRayCastType.TYPE_3D)
                {
                    if (Physics.Raycast(_ray, out _hit3D, _cam.farClipPlane, _wrapper.Mask.value))
                    {
                        _hit = _hit3D.collider.GetComponent<InteractiveObject>();
                        if (_hit != null)
                        {
                            m_State.Is2D = false;
                            m_State.Hit3D = _hit3D;
                        }
                        
                        break;
                    }
                }
            }

            // Called even with no hit, because a release over empty space must still release
            // pressed objects and update focus.
            HandleObjectInteraction(_hit);
        }

        private void HandleObjectInteraction(InteractiveObject _obj)
        {
            InteractiveObject _prev = null;

            // A press over nothing does nothing; a hit is recorded, given focus, then told of the
            // press.
            if (m_IsPrimaryDown && _obj != null)
            {
                m_ActiveDownObjects.Add(_obj);
                FocusObject = _obj;
                _obj.MPressDown(m_State);
            }

            else if (m_IsPrimaryUp)
            {
                // The first recorded press decides: a release over another object or over nothing
                // sends up-outside to it and leaves focus unchanged, while a release over the same
                // object sends it a real up. Example: press A and release over B, then A gets
                // MPressUpOutside and B gets no call. Only with nothing pressed and nothing hit is
                // focus cleared.
                _prev = m_ActiveDownObjects.Count > 0 ? m_ActiveDownObjects[0] : null;

                if (_prev != null && _prev != _obj)
                {
                    _prev.MPressUpOutside(m_State);
                    m_ActiveDownObjects.Remove(_prev);
                }
                else if (_obj != null)
                {
                    _obj.MPressUp(m_State);
                    FocusObject = _obj;
                    m_ActiveDownObjects.Remove(_obj);
                }
                else if (_obj == null)
                {
                    FocusObject = null;
                }

                // Without passthrough, every remaining pressed object gets up-outside, walking
                // backwards so removals don't skip entries; with passthrough the list is kept for
                // the deeper cast to match.
                if (!m_State.PassthroughCurrentInteraction)
                {
                    for (int i = m_ActiveDownObjects.Count - 1; i >= 0; i--)
                    {
                        _prev = m_ActiveDownObjects[i];
                        _prev.MPressUpOutside(m_State);
                        m_ActiveDownObjects.Remove(_prev);
                    }
                }
            }

            else if (m_IsPrimaryStillDown && _obj != null)
            {
                // Moves go only to the object under the cursor this frame, not to the object that
                // was pressed.
                _obj.MPressMove(m_State);
            }
        }

        public Camera GetCameraForInteractiveObject(InteractiveObject _o)
        {
            // The bit for the object's layer, for example layer 8 gives 256.
            int _layer = 1 << _o.gameObject.layer;

            //look for a camera who's mask matches the objects layer AND whose culling mask matches the objects (masks may differ from culling masks)
            for (int i = 0; i < m_Cameras.Count; i++)
            {
                CameraWrapper _wrapper = m_Cameras[i];

                // The first camera in depth order whose cast mask and culling mask both include
                // the layer wins.
                if (((_wrapper.Mask & _wrapper.Cam.cullingMask & _layer) != 0))
                {
                    return _wrapper.Cam;
                }
            }

            Debug.LogError("[INTERACTION] - No Camera could be found for Interactive Object " + _o.gameObject.name);
            return null;
        }

        protected override void DisposeSelf()
        {
            UpdateUtil.OnPreUpdate -= OnPreUpdate;

            OnInteractionDownOccurred = null;

            // Clearing the static lets the next Instance access build a fresh manager.
            sz_instance = null;

            m_Cameras = null;
            m_State = null;
            m_ActiveDownObjects = null;

            m_FocusObject = null;

            base.DisposeSelf();
        }

        private class CameraWrapper : IComparable<CameraWrapper>
        {
            public Camera Cam;
            public CameraRayCastType Type;
            public LayerMask Mask;

            public CameraWrapper(Camera _camera, CameraRayCastType _type, LayerMask _mask)
            {
                Cam = _camera;
                Type = _type;
                Mask = _mask;
            }

            /// <summary>
            /// Reversed comparison so higher depth sorts first, for example depths 0, 5, 2 become
            /// 5, 2, 0; equal depths compare as 0, and List.Sort does not keep their order.
            /// </summary>
            public int CompareTo(CameraWrapper other)
            {
                if (other.Cam.depth > Cam.depth)
                {
                    return 1;
                }

                return other.Cam.depth < Cam.depth ? -1 : 0;
            }
        }
    }
}
