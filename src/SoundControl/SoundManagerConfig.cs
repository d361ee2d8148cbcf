/*
 * Asset holding sound setup: an audio mixer, the main menu and map theme clips, and two
 * string-keyed clip tables for level sounds and sound effects. SfxDictionary makes such a table
 * serializable so it can be edited in the inspector.
 */
using System;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using UnityEngine.Audio;

namespace game
{
    [CreateAssetMenu(fileName = "SoundManagerConfig", menuName = "SoundManager Config", order = 51)]
    public class SoundManagerConfig : ScriptableObject
    {
        [SerializeField] public AudioMixer AudioMixer;
        [SerializeField] public AudioClip MainMenuTheme;
        [SerializeField] public AudioClip MapTheme;
        [SerializeField] public SfxDictionary LevelsSounds;
        [SerializeField] public SfxDictionary SoundEffects;
    }

    [Serializable]
    public class SfxDictionary : SerializableDictionaryBase<string, AudioClip> { }
}
