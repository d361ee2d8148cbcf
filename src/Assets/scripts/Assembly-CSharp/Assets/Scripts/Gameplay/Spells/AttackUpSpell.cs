/*
 * Sets the damage modifiers on FightingWeapon at type level while the spell is active. It restores
 * them to 1 on Deactivate or when this component is disabled, so a disabled spell leaves no
 * modifier behind.
 */
using UnityEngine;

namespace game {
    public class AttackUpSpell : MonoBehaviour {
        public float DamageModifier;
        public int BossDamageModifier;
        private Coroutine _attackSpellCoroutine;

        public void Activate() {
            FightingWeapon.DamageModifier = DamageModifier;
            FightingWeapon.BossDamageModifier = BossDamageModifier;
        }
        
        public void Deactivate() {
            FightingWeapon.DamageModifier = 1f;
            FightingWeapon.BossDamageModifier = 1;
        }

        private void OnDisable() {
            Deactivate();
        }
    }
}
