using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game
{
    /// <summary>
    /// An AR activity that runs a game under its trackable, with the help text the AR view shows.
    /// </summary>
    public class GameARActivityVO : ARActivityVO
    {
        public GameARActivityVO(TrackableType trackableType, string dataSetName, List<string> trackableNames, List<string> assetLibraries, ARHelpVO help)
            : base(trackableType, dataSetName, trackableNames, assetLibraries)
        {
            Help = help;
        }

        public ARHelpVO Help { get; private set; }
    }

    /// <summary>
    /// Holds the instruction text only; it is set in the constructor and read-only afterwards.
    /// </summary>
    public class ARHelpVO
    {
        public ARHelpVO(string instructions)
        {
            Instructions = instructions;
        }

        public string Instructions { get; private set; }
    }
}
