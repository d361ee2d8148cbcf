namespace game
{
    public class CMainMenuScene
    {
        /// <summary>The main menu opens its extras panel when it loads.</summary>
        public static bool OpenExtrasOnLoad;
    }
}
