/*
 * Carries what one cached-activity cell shows, namely a title and the icon atlas and sprite names,
 * plus the activities whose cached assets its delete button removes.
 */
using System.Collections.Generic;
using TelsaTia.NorlaRio.Game;

namespace TelsaTia.NorlaRio.Book.UI.Controls
{
    public class CachedActivityCollectionCellVO
    {
        public string Title;
        public string IconAtlas;
        public string IconSprite;
        public IEnumerable<ARActivityVO> Activities;

        public CachedActivityCollectionCellVO(string title, string iconAtlas, string iconSprite, IEnumerable<ARActivityVO> activities)
        {
            Title = title;
            IconAtlas = iconAtlas;
            IconSprite = iconSprite;
            Activities = activities;
        }
    }
}
