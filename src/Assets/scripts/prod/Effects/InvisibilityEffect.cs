/*
 * Makes a character semi-transparent while the effect lasts. Applying it switches on the invisible
 * particle effect and lowers the alpha of three colour properties on the worker mesh material to
 * 0.25. Clearing it turns the particles off and puts alpha back to 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class InvisibilityEffect : StatusEffect
    {
        public InvisibilityEffect(CharacterController characterController, float duration) : base(characterController, duration)
        {
        }

        protected override void ApplyEffect()
        {
            ToggleInvisibility(true);
        }

        public override void ClearEffect()
        {
            base.ClearEffect();
            ToggleInvisibility(false);
        }
        
        private void ToggleInvisibility(bool isOn)
        {
            CharacterController.SetEffectByName(CharacterController.ParticleEffects.INVISIBLE, isOn);
            
            var renderer = CharacterController.transform.Find("image/worker").gameObject.GetComponent<SkinnedMeshRenderer>();
        
            var colors = new List<string> {"_Color", "_TintColor", "_OutlineColor"};
        
            foreach (var c in colors)
            {
                var color = renderer.material.GetColor(c);
                // Alpha is set outright rather than scaled, so toggling twice in a row cannot
                // compound, and clearing always ends at full opacity.
                color.a = isOn ? 0.25f : 1f;
                renderer.material.SetColor(c, color);
            }
        }
    }
}
