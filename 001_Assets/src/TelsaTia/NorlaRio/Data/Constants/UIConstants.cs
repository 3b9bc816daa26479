/*
 * Pairs UI layer names with float depths, plus a manager key. Depths fall by ten per layer in
 * declaration order, from VIEW at 0 to MODAL3 at -50, then jump to LOADER at -80 and ERROR at -90.
 * A new layer needs a depth between its neighbours' depths to keep that order.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class UIConstants
    {
        #region UI Layer Constants

        public const string UI_MANAGER_MAIN = "MAIN";

        public const string LAYER_VIEW = "VIEW";
        public const float DEPTH_VIEW = 0;

        public const string LAYER_GAME_HUD = "GAME_HUD";
        public const float DEPTH_GAME_HUD = -10;

        public const string LAYER_BOOK_HUD = "BOOK_HUD";
        public const float DEPTH_BOOK_HUD = -20;

        public const string LAYER_MODAL = "MODAL";
        public const float DEPTH_MODAL = -30;

        public const string LAYER_MODAL2 = "MODAL2";
        public const float DEPTH_MODAL2 = -40;

        public const string LAYER_MODAL3 = "MODAL3";
        public const float DEPTH_MODAL3 = -50;

        public const string LAYER_LOADER = "LOADER";
        public const float DEPTH_LOADER = -80;

        public const string LAYER_ERROR = "ERROR";
        public const float DEPTH_ERROR = -90;

        #endregion
    }
}
