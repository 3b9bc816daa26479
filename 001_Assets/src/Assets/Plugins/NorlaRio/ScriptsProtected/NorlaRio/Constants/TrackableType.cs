namespace TelsaTia.NorlaRio.Game
{
    public enum TrackableType
    {   
        Undefined,
        FrameMarker,
        ImageTarget
    }
}
