using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game
{
    /// <summary>
    /// An AR activity: the trackables of a data set that start it and the asset libraries it needs.
    /// </summary>
    public class ARActivityVO
    {
        public ARActivityVO(TrackableType trackableType, string dataSetName, List<string> trackableNames, List<string> assetLibraries)
        {
            TrackableType = trackableType;
            DataSetName = dataSetName;
            TrackableNames = trackableNames;
            // Null becomes an empty list, so callers such as ActivityAssetManager can read Count
            // or enumerate without a null check.
            AssetLibraries = assetLibraries ?? new List<string>();
        }

        public TrackableType TrackableType { get; private set; }
        public string DataSetName { get; private set; }
        public List<string> TrackableNames { get; private set; }
        public List<string> AssetLibraries { get; private set; }
    }
}
