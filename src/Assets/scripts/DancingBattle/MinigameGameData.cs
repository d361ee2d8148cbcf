/*
 * Record of one minigame run; MinigameResult reads its score and win flag.
 */
namespace game
{
    public class MinigameGameData
    {
        public MINIGAME_TYPE Type;
        public int Score;
        public float LevelTime;
        public int Medal;
        public int Counter1;
        public bool Win;
    }
}
