/*
 * Holds the BubbleType enum for speech or thought bubbles.
 */
namespace game
{
    public class CCartoonScene
    {
        public enum BubbleType
        {
            SPEECH,
            THOUGHT
        }
    }
}
