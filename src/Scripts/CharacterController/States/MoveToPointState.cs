/*
 * Moves a character once. Tick waits the optional delay, runs the character's MoveToPoint
 * coroutine to its end and stops the character. It then replaces itself with
 * InvisibleDisabledState or StandIdleState, depending on invisibleOnArrive.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class MoveToPointState : BaseState
    {
        private readonly CharacterController _character;
        private readonly Point _point;
        private readonly float _delay;
        private readonly bool _invisibleOnArrive;

        public MoveToPointState(CharacterController character, Point point, float delay = 0f,
            bool invisibleOnArrive = false)
        {
            _character = character;
            _point = point;
            _delay = delay;
            _invisibleOnArrive = invisibleOnArrive;
        }

        public override IEnumerator Tick()
        {
            // A zero or negative delay skips the wait, so movement starts on the coroutine's first
            // step.
            if (_delay > 0f)
            {
                yield return new WaitForSeconds(_delay);
            }

            yield return _character.MoveToPoint(_point);
            _character.StopMoving();
            if (_invisibleOnArrive)
            {
                _character.StateMachine.SetState(new InvisibleDisabledState(_character));
            }
            else
            {
                _character.StateMachine.SetState(new StandIdleState(_character));
            }
        }
    }
}
