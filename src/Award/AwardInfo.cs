/*
 * Defines the award kinds and an editor-created asset that pairs an award kind with a translation
 * key, sprite, collectable kind, amount and an extra integer. It also defines two value-type
 * equality comparers for the award enums, which compare values directly and hash each member to
 * its underlying integer.
 */
using UnityEngine;

namespace game
{
    public enum AwardType
    {
        NONE,
        RESOURCE,
        SPAWN_WORKER,
        SPAWN_RUSTY,
        SPAWN_SCUOLA,
        SPAWN_HEALER,
        SPAWN_DRAMA,
        SPAWN_MECHANIC,
        SPAWN_ARCHITECT,
        SPAWN_STUDENT,
        COLLECTABLE,
        SPAWN_VAMPIRE,
        SPAWN_SKELETON,
        PUMPKIN_COACH
    }
    
    
    [CreateAssetMenu(fileName = "Award", menuName = "Award Data", order = 54)]
    public class AwardInfo : ScriptableObject
    {
        public string TranslationKey;
        public AwardType Name;
        public Sprite AwardSprite;
        public AwardCollectableType AwardCollectableType;
        /// <summary>
        /// Defaults to one collectable when the asset leaves the amount unset.
        /// </summary>
        public int CollectableAmount = 1;
        
        [Header("Additional int param")]
        public int IntParam;

        public bool OnlyCE = false;
    }

    /// <summary>
    /// Hashing by the integer value gives each distinct enum member its own hash code, so sets and
    /// dictionaries using this comparer see no collisions between members.
    /// </summary>
    public struct AwardCollectableTypeComparer : System.Collections.Generic.IEqualityComparer<AwardCollectableType>
    {
        public bool Equals(AwardCollectableType x, AwardCollectableType y)
        {
            return x == y;
        }

        public int GetHashCode(AwardCollectableType obj)
        {
            return (int)obj;
        }
    }

    public struct AwardTypeComparer : System.Collections.Generic.IEqualityComparer<AwardType>
    {
        public bool Equals(AwardType x, AwardType y)
        {
            return x == y;
        }

        public int GetHashCode(AwardType obj)
        {
            return (int)obj;
        }
    }
}
