namespace TelsaTia.NorlaRio.Vuforia.Data
{
	/**
	 * One Vuforia frame marker: its ID, the trackable name it gets and its printed width.
	 **/
	public class FrameMarkerVO
	{
		public FrameMarkerVO(int _markerId, string _trackableName, float _width)
		{
			MarkerId = _markerId;
			TrackableName = _trackableName;
			// VuforiaUtil passes MarkerId, TrackableName and Width to MarkerTracker.CreateMarker
			// as they are. It later finds the marker to destroy by MarkerId alone.
			Width = _width;
		}

		public int MarkerId { get; private set; }
		public string TrackableName { get; private set; }
		public float Width { get; private set; }
	}
}
