/*
 * Kinds of tracked target; MARKER_PACK shares ImageTarget's value, 2.
 */
namespace TelsaTia.NorlaRio.Game
{
    public enum TrackableType
    {   
        Undefined,
        FrameMarker,
        ImageTarget,
        MARKER_PACK = ImageTarget
    }
}
