// Stand-in for Unity's uGUI (UnityEngine.UI), the event system (UnityEngine.EventSystems), the audio mixer
// (UnityEngine.Audio), scenes (UnityEngine.SceneManagement) and the namespaces the scripts only import.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        private Material _material;

        public static Material defaultGraphicMaterial { get; } = new Material(Shader.Find("UI/Default"));

        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get => _material ?? defaultGraphicMaterial; set => _material = value; }
        /// <summary>
        /// Adds the RectTransform on first use; in Unity a Graphic requires one, so the object
        /// already has it once the Graphic is added.
        /// </summary>
        public RectTransform rectTransform => (RectTransform) gameObject.AddComponent(typeof(RectTransform));
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get; set; }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene ends the frame: what DontDestroyOnLoad did not keep is destroyed, the scene becomes
    /// active and the builder the host registered for it, if any, makes its objects.</summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static string _active = "";

        static SceneManager() => EngineLoop.ResetHooks += () =>
        {
            Builders.Clear();
            _active = "";
        };

        public static void RegisterScene(string name, Action builder) => Builders[name] = builder;

        public static Scene GetActiveScene() => new Scene {name = _active};

        public static void LoadScene(string sceneName)
        {
            EngineLoop.SceneLoad = () =>
            {
                foreach (var go in EngineLoop.GameObjects.ToArray())
                {
                    if (go.transform.parent == null && !go.keptOnLoad && !go.isAsset) EngineLoop.DestroyNow(go);
                }

                _active = sceneName;
                Time.LevelLoaded();
                if (Builders.TryGetValue(sceneName, out var build)) build();
            };
        }
    }
}

// Namespaces the scripts import and use nothing from: one type of each keeps the namespace.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
