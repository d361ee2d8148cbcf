/*
 * Holds a goblin thief between raids. It waits the initial delay once per goblin, then the cycle
 * cooldown on every entry. After that it polls its targets once a second until one has a non-time
 * current state, and switches to GoblinThiefMoveToTarget for it.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class GoblinThiefWaitState : BaseState
    {
        private readonly GoblinThief _goblin;

        public GoblinThiefWaitState(GoblinThief goblin)
        {
            _goblin = goblin;
        }

        public override IEnumerator Tick()
        {
            // The flag lives on the goblin, not on this state, so every later entry skips the
            // initial delay.
            if (!_goblin.FirstDelayPassed)
            {
                _goblin.FirstDelayPassed = true;
                yield return new WaitForSeconds(_goblin.InitialDelay);
            }

            yield return new WaitForSeconds(_goblin.CycleCooldown);

            while (true)
            {
                // List.Find returns the first match in list order, so earlier targets take
                // priority.
                var target = _goblin.Targets.Find(t => t.CurrentStateData != null && !t.CurrentStateData.IsTimeState());
                if (target != null)
                {
                    _goblin.StateMachine.SetState(new GoblinThiefMoveToTarget(_goblin, target));
                    yield break;
                }

                yield return new WaitForSeconds(1f);
            }
        }

        public override void OnStateEnter()
        {
            // A thief that is itself someone's work target has that interaction cancelled as it
            // starts waiting.
            if (_goblin.IsWorkTarget)
            {
                _goblin.CancelInteraction();
            }
        }
    }
}
