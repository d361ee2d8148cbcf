/*
 * Per-enemy settings read by CEnemy: hit points, which worker type may target the enemy, immunity,
 * the resource and price needed to target it, the threat-zone sphere, sounds, the collectable
 * award, and events raised around the spawn and death animations.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    [Serializable]
    public class EnemyConfig
    {
        public EnemyType Type;
        public float MaxHp = 10f;
        public E_PEOPLE_TYPE CanBeTargetedBy = E_PEOPLE_TYPE.E_HERO;
        public bool IsImmuneToDamage;
        public Sprite SpecialRequirementsSprite;
        public ResourceList SetTargetPrice = new ResourceList();
        public SphereCollider ThreatZoneCollider;
        public AudioClip SummonSound;
        public AudioClip DefeatSound;

        public AwardCollectableType CollectableAward;

        public UnityEvent OnSpawnAnimationStarted = new UnityEvent();
        public UnityEvent OnSpawnAnimationFinished = new UnityEvent();
        public UnityEvent OnDeathAnimationStarted = new UnityEvent();
        public UnityEvent OnDeathAnimationFinished = new UnityEvent();
    }
}
