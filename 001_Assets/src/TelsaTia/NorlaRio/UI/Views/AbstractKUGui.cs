/*
 * Base for uGUI views that keeps the view's Canvas sorting order in step with its UI-manager
 * layer. When the layer is assigned while the view is active, or when the view is enabled with a
 * layer already set, the layer depth is negated and rounded into the sortingOrder of the first
 * Canvas among its children.
 */
using UnityEngine;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;

namespace TelsaTia.NorlaRio.UI.Views
{
    public class AbstractKUGui : AbstractUI
    {
        

        public AbstractKUGui ()
        {
        }


        public override string CurrentLayer {
            get {
                return base.CurrentLayer;
            }
            internal set {
                base.CurrentLayer = value;
                // Skipped while the view is inactive; OnEnable applies it later.
                if (base.CurrentLayer != null && base.isActiveAndEnabled)
                {
                    this.matchCanvasToLayerDepth();
                }
            }
        }

        public virtual void OnEnable()
        {
            if (this.CurrentLayer != null)
            {
                this.matchCanvasToLayerDepth();
            }
        }

        private void matchCanvasToLayerDepth()
        {
            float layerDepth = TelsaTia.NorlaRio.Data.Content.AppContent.Instance.UI_MANAGER.GetLayer(this.CurrentLayer).Depth;
            // Example: depth 10 gives sortingOrder -10, and depth -2.6 gives 3.
            this.GetComponentInChildren<Canvas>().sortingOrder = Mathf.RoundToInt(layerDepth * -1f);

        }
    }
}
