namespace game
{
    /// <summary>
    /// Contract for a unit that can be scared. ScareMe reports whether it worked, and callers set
    /// WasScaredRecently.
    /// </summary>
    public interface IScare
    {
        bool WasScaredRecently { get; set; }
        bool CanBeScared { get; }
        bool ScareMe();
    }
}
