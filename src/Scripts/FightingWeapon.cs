/*
 * Holds a weapon's base damage and cooldown; GetDamage multiplies Damage by the shared static
 * DamageModifier, so 5 becomes 7.5 at 1.5.
 */
using UnityEngine;

namespace game {
	public class FightingWeapon : MonoBehaviour {
		public static float DamageModifier { get; set; } = 1f;
		public static int BossDamageModifier { get; set; } = 1;
		public float Damage = 5f;
		public float AttackCooldown = 1f;

		public float GetDamage() {
			return Damage * DamageModifier;
		}
	}
}
