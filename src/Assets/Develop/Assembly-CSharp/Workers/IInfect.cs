namespace game
{
    /// <summary>
    /// Contract for a unit that can be asked to become infected, with a flag telling whether it can
    /// be.
    /// </summary>
    public interface IInfect
    {
        bool CanBeInfected { get; }
        void InfectMe();
    }
}
