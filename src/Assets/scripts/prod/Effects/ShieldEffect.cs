/*
 * Shows the SHIELD particle effect on a character for the lifetime of a timed StatusEffect;
 * turning it on and off through one toggle helper is all it does.
 */
namespace game
{
    public class ShieldEffect : StatusEffect
    {
        public ShieldEffect(CharacterController characterController, float duration) : base(characterController, duration)
        {
        }

        protected override void ApplyEffect()
        {
            ToggleShieldBuff(true);
        }

        public override void ClearEffect()
        {
            base.ClearEffect();
            ToggleShieldBuff(false);
        }

        private void ToggleShieldBuff(bool isOn)
        {
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.SHIELD, isOn);
        }
    }
}
