/*
 * Tag names and layer names kept as exact-spelling strings in two separate regions.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class LayerTagConstants
    {
        #region Constants Tag Constants

        public const string TAG_CAMERA_GAME3D = "Camera_Game3D";
        public const string TAG_CAMERA_AR3D = "Camera_AR3D";
        public const string TAG_CAMERA_UI2D = "Camera_UI2D";
        public const string TAG_CAMERAUI2D = "CameraUI2D";
        public const string TAG_EVENTSYSTEM = "EventSystem";
        public const string TAG_SELECT = "Select";
        public const string TAG_FIRE = "Fire";

        #endregion

        #region Layer Constants

        /// <summary>
        /// These five are the platform's built-in layer names. Ignore Raycast contains a space, so
        /// its value cannot be derived from the constant's name.
        /// </summary>
        public const string LAYER_DEFAULT = "Default";
        public const string LAYER_TRANSPARENTFX = "TransparentFX";
        public const string LAYER_IGNORE_RAYCAST = "Ignore Raycast";
        public const string LAYER_WATER = "Water";
        public const string LAYER_UI = "UI";

  
        // User Layers
        public const string LAYER_UIINPUT = "UIInput";
        /// <summary>
        /// The project-defined layers below are split by role into input, display, video,
        /// background and UI layers. Unlike the five built-in layers above, their names exist only
        /// in the project's own settings.
        /// </summary>
        public const string LAYER_UIDISPLAY = "UIDisplay";
        public const string LAYER_GAMEINPUT = "GameInput";
        public const string LAYER_GAMEDISPLAY = "GameDisplay";
        public const string LAYER_VIDEODISPLAY = "VideoDisplay";
        public const string LAYER_GAMEBACKGROUND = "GameBackground";
        public const string LAYER_GAMEUI = "GameUI";
        public const string LAYER_SHELLUI = "ShellUI";
        public const string LAYER_GAMEUI3D = "GameUI3D";

        #endregion
    }
}
