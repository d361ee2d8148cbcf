/*
 * Slows a character for a timed StatusEffect by adding a percentage to its speed debuff and
 * showing the SLOW particles; clearing removes exactly the amount it added.
 */
using UnityEngine;

namespace game
{
    public class SlowEffect : StatusEffect
    {
        private float _slowDownPercent;

        /// <summary>
        /// Without a third argument, the value added to the debuff is 50.
        /// </summary>
        public SlowEffect(CharacterController characterController, float duration, float slowDownPercent = 50) : base(characterController, duration)
        {
            _slowDownPercent = slowDownPercent;
        }

        protected override void ApplyEffect()
        {
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.SLOW, true);
            // Debuffs from overlapping instances add up, and each instance takes back only its own
            // share.
            CharacterController.SpeedPercentDebuff += _slowDownPercent;
        }

        public override void ClearEffect()
        {
            base.ClearEffect();
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.SLOW, false);
            CharacterController.SpeedPercentDebuff -= _slowDownPercent;
        }
    }
}
