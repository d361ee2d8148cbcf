namespace game
{
    /// <summary>Walks its path, then blocks the road and stuns workers with its StunZoneSpell child.</summary>
    public class Bear : CEnemy
    {
        public override void GoToMainState()
        {
            StateMachine.SetState(new BearBehaviorState(this));
        }
    }
}
