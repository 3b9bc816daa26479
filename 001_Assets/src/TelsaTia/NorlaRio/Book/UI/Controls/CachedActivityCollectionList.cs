/*
 * Binds CachedActivityCollectionCellVO items to CachedActivityCollectionCell cells using only the
 * base list helper's behaviour.
 */
using Altetia.AssetManagement;
using Altetia.Core;
using Altetia.UGUI.AssetManagement;
using TelsaTia.NorlaRio.UI.Controls;

namespace TelsaTia.NorlaRio.Book.UI.Controls
{
    public class CachedActivityCollectionList : AbstractListHelper<CachedActivityCollectionCellVO, CachedActivityCollectionCell>
    {
    }
}
