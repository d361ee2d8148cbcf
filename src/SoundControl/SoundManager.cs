/*
 * Plays effects and music from a config that maps names to clips, using one source for one-shot
 * effects and a looping source for music. Awake creates either source when none is assigned. A
 * name is looked up in the effect table first, then in the level music table. A missing config,
 * name or clip makes a call do nothing.
 */
using System.Linq;
using UnityEngine;

namespace game
{
    public class SoundManager : MonoBehaviour
    {
        private const string RandomTrack = "random";

        [SerializeField] private SoundManagerConfig _config;
        [SerializeField] private AudioSource _effects;
        [SerializeField] private AudioSource _music;

        private void Awake()
        {
            if (_effects == null)
            {
                _effects = gameObject.AddComponent<AudioSource>();
            }

            if (_music == null)
            {
                _music = gameObject.AddComponent<AudioSource>();
                // Only a source created here is set to loop; an assigned music source keeps its
                // own setting.
                _music.loop = true;
            }
        }

        public void PlayOneShotSound(AudioClip clip)
        {
            if (clip != null)
            {
                _effects.PlayOneShot(clip);
            }
        }

        public void PlayOneShotSound(string soundName)
        {
            PlayOneShotSound(FindClip(soundName));
        }

        public void StartMusicClip(string clipName)
        {
            var tracks = _config != null && _config.LevelsSounds != null
                ? _config.LevelsSounds.Values.ToList()
                : new System.Collections.Generic.List<AudioClip>();
            // The name random picks uniformly among the level tracks, since integer Random.Range
            // excludes its upper bound. An empty table plays nothing. Any other name may resolve
            // to an effect clip, which then plays as music.
            var clip = clipName == RandomTrack
                ? tracks.Count > 0 ? tracks[Random.Range(0, tracks.Count)] : null
                : FindClip(clipName);
            if (clip == null)
            {
                return;
            }

            _music.clip = clip;
            _music.Play();
        }

        private AudioClip FindClip(string soundName)
        {
            if (_config == null || soundName == null)
            {
                return null;
            }

            if (_config.SoundEffects != null && _config.SoundEffects.TryGetValue(soundName, out var clip))
            {
                return clip;
            }

            return _config.LevelsSounds != null && _config.LevelsSounds.TryGetValue(soundName, out clip) ? clip : null;
        }
    }
}
