/*
 * Raises a character's movement speed for a timed StatusEffect by adding a percentage to its speed
 * buff and showing the FAST particles, then undoing both when the effect is cleared.
 */
using UnityEngine;

namespace game
{
    public class FastEffect : StatusEffect
    {
        private float _speedUpPercent;

        public FastEffect(CharacterController characterController, float duration, float speedUpPercent) 
            : base(characterController, duration)
        {
            _speedUpPercent = speedUpPercent;
        }

        protected override void ApplyEffect()
        {
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.FAST, true);
            // The buff is additive, so overlapping instances stack. ClearEffect subtracts the same
            // stored amount, e.g. two +20 effects give +40 and each one removes only its own 20.
            CharacterController.SpeedPercentBuff += _speedUpPercent;
        }

        public override void ClearEffect()
        {
            base.ClearEffect();
            CharacterController.SpeedPercentBuff -= _speedUpPercent;
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.FAST, false);
        }
    }
}
