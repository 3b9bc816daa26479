/*
 * Bundles what ARView needs to start: the AR activities to track, the HUD prefab key and its asset
 * library, and an optional debug game type. The book constructor reads the first three from a
 * BookVO and adds the debug type. The plain constructor leaves DebugGameType null, so ARView uses
 * trackable names as game keys.
 */
using System.Collections.Generic;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Book.Data;

namespace TelsaTia.NorlaRio.UI.Views
{
    public class ARViewInitData
    {
        public IEnumerable<ARActivityVO> Activities { get; private set; }
        public string HUDAssetLibrary { get; private set; }
        public string HUDAssetKey { get; private set; }

        public string DebugGameType { get; private set; }

        public ARViewInitData(IEnumerable<ARActivityVO> _activities, string _hudAssetLibrary, string _hudAssetKey)
        {
            Activities = _activities;
            HUDAssetLibrary = _hudAssetLibrary;
            HUDAssetKey = _hudAssetKey;
        }

        public ARViewInitData(BookVO _bookVO, string _debugGameType) : this(_bookVO.ARActivities, _bookVO.BookHUDRequiredLibrary, _bookVO.BookHUDAssetKey)
        {
            DebugGameType = _debugGameType;
        }
    }
}
