/*
 * Four scene names (main, preloader, reset and an init scene) kept as strings so every use shares
 * one spelling.
 */
namespace TelsaTia.NorlaRio.Data.Constants
{
    public static class SceneConstants
    {
        #region Scenes Constants

        public const string SCENE_MAIN = "SceneMain";
        public const string SCENE_PRELOADER = "ScenePreloader";
        public const string SCENE_RESET = "SceneReset";
        public const string SCENE_VUFORIA_INIT = "SceneVuforiaInit";

        #endregion
    }
}
