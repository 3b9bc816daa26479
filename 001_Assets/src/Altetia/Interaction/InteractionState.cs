/*
 * Per-cast data shared with interactive objects: cursor position, last 2D or 3D hit, camera ray
 * settings, cast depth and passthrough request.
 */
using UnityEngine;

namespace Altetia.Interaction
{
	public class InteractionState
	{
        public bool Is2D;
        public RaycastHit2D Hit2D;
        public RaycastHit Hit3D;

        public Vector2 MouseScreenPosition;

        public Ray CameraRay;
        public float CameraFarClipPlane;
        public int CameraMaskValue;

      
        public int CastDepth;
        public bool PassthroughCurrentInteraction;

 	}
}
