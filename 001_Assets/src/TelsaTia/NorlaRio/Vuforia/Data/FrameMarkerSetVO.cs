using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Vuforia.Data
{
	/**
	 * The frame markers created together for one data-set name (see TrackableDataSetManager).
	 **/
	public class FrameMarkerSetVO
	{
		public FrameMarkerSetVO(List<FrameMarkerVO> _markerSet)
		{
			// The list is stored as passed in, so the caller's later changes show through.
			MarkerSet = _markerSet;
		}

		public List<FrameMarkerVO> MarkerSet { get; private set; }
	}
}
