/*
 * Holds a static flag, named for opening the extras, that stays readable across scene loads.
 */
namespace game
{
    public class CMainMenuScene
    {
        public static bool OpenExtrasOnLoad;
    }
}
