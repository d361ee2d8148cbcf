/*
 * Inspector-editable movement settings for waypoint-walking NPCs: a move type, a pause length, and
 * a string-keyed float table for idle animations.
 */
using System;

using RotaryHeart.Lib.SerializableDictionary;

namespace game
{
    [Serializable]
    public class StringToFloatDict : SerializableDictionaryBase<string, float> { }

    [Serializable]
    public class NpcMoveSettings
    {
        public NpcMoveType MoveType;
        public float PauseTimer = 3f;
        public StringToFloatDict PossibleIdleAnim = new StringToFloatDict();
    }
}
