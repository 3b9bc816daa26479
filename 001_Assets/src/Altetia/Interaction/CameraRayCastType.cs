namespace Altetia.Interaction
{
	/**
	 * How InteractionManager casts rays from a camera: against 2D or 3D colliders.
	 **/
	public enum CameraRayCastType
	{
		/// <summary>
		/// TYPE_2D casts with Physics2D.GetRayIntersection; TYPE_3D casts with Physics.Raycast.
		/// </summary>
		TYPE_2D,
		TYPE_3D
	}
}
