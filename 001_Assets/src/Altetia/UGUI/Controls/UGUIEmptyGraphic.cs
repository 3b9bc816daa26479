/*
 * A UI Graphic that fills no vertices, so it draws nothing but still exists as a Graphic.
 */
namespace Altetia.UGUI.Controls {
    using UnityEngine;
    using UnityEngine.UI;


    [ExecuteInEditMode()]
    public class UGUIEmptyGraphic : Graphic {
        protected override void OnFillVBO (System.Collections.Generic.List<UIVertex> vbo){
        }
    }
}
