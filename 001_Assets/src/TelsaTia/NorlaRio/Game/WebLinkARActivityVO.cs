using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game
{
    /// <summary>
    /// Contains a record of an enhanced AR game type.  This class abstracts all information required to line
    /// a characters gameplay to a set of trackable classifications.  A list of references to <see cref="ARActivityVO"/>
    /// instances are maintained by the <see cref="GameContentLibraryReference"/>
    /// </summary>
    public class WebLinkARActivityVO : ARActivityVO
    {
        /// <summary>
        /// Initializes a web link activity.
        /// </summary>
        /// <param name="trackableType">
        /// The type to scan.
        /// </param>
        /// <param name="gameDataSetName">
        /// The name of the data set holding the trackables.
        /// </param>
        /// <param name="trackableNames">
        /// A list of trackable ids which identify trackables in the database.
        /// </param>
        /// <param name="cmsUrlJsonKey">The key of the link in the CMS JSON.</param>
        public WebLinkARActivityVO(TrackableType trackableType, string gameDataSetName, List<string> trackableNames, string cmsUrlJsonKey) : base(trackableType, gameDataSetName, trackableNames, null)
        {
            // Passes null as the last base argument. This activity holds the JSON key of its link
            // rather than the link itself.
            CmsUrlJsonKey = cmsUrlJsonKey;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string CmsUrlJsonKey { get; private set; }
    }
}
