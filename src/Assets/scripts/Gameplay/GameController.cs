/*
 * Keeps one GameController reachable through Instance and hands out its sound, scene,
 * text-replacement and awards services, each built on first request and reused on later calls.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
    public class GameController : MonoBehaviour
    {
        public GameControllerConfig Config = new GameControllerConfig();

        [SerializeField] private AwardsConfig _awardsConfig;

        private SoundManager _soundManager;
        private TextReplaceController _textReplaceController;
        private AwardsController _awardsController;
        private CSceneManager _sceneManager;

        public static GameController Instance { get; private set; }

        public Profile Profile { get; } = new Profile();
        public bool IsCollectorMode => Config.IsCollection;

        /// <summary>
        /// The number is the run of digits at the end of the active scene's name: a scene named
        /// "Level12" gives 12, and a name ending without digits gives 0.
        /// </summary>
        public int CurrentLevelNumber
        {
            get
            {
                var match = Regex.Match(SceneManager.GetActiveScene().name ?? "", @"(\d+)$");
                return match.Success ? int.Parse(match.Value) : 0;
            }
        }

        /// <summary>
        /// Each Awake overwrites Instance, so the latest controller to wake wins; OnDestroy clears
        /// it only while this object still holds it, leaving a newer one in place.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Reuses a SoundManager already on this object and adds one only when there is none.
        /// </summary>
        public SoundManager GetSoundManager()
        {
            if (_soundManager == null)
            {
                _soundManager = GetComponent<SoundManager>();
                if (_soundManager == null)
                {
                    _soundManager = gameObject.AddComponent<SoundManager>();
                }
            }

            return _soundManager;
        }

        public CSceneManager GetSceneManager()
        {
            return _sceneManager ??= new CSceneManager();
        }

        /// <summary>
        /// Config.GetDictionaryName is read only on the first call, so later changes to Config
        /// don't reach the cached controller.
        /// </summary>
        public TextReplaceController GetTextReplaceController()
        {
            return _textReplaceController ??= new TextReplaceController(Config.GetDictionaryName());
        }

        public AwardsController GetAwardsController()
        {
            return _awardsController ??= new AwardsController(_awardsConfig);
        }

        public void SetSystemCursor(bool value)
        {
            // Null tells Cursor.SetCursor to show the system cursor; false shows Config.GameCursor
            // with its hotspot at the texture's top-left corner.
            Cursor.SetCursor(value ? null : Config.GameCursor, Vector2.zero, CursorMode.Auto);
        }
    }
}
