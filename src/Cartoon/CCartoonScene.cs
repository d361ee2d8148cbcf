namespace game
{
    public class CCartoonScene
    {
        /// <summary>The kinds of a cartoon frame's speech bubble.</summary>
        public enum BubbleType
        {
            SPEECH,
            THOUGHT
        }
    }
}
