// Stand-in for Unity's Time, Debug, Resources, TextAsset, the script attributes and small core types.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Time
    {
        public static float deltaTime { get; private set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// realtimeSinceStartup advances by the simulated step here, not by real elapsed time as in
        /// Unity.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void LevelLoaded() => timeSinceLevelLoad = 0f;

        internal static void ResetClock()
        {
            time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            deltaTime = unscaledDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message)
        {
            EngineLoop.Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception) => EngineLoop.LogException(exception);

        /// <summary>
        /// Empty here; in the Unity Editor this draws a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

        static Resources() => EngineLoop.ResetHooks += Registered.Clear;

        public static void Register(string path, Object asset) => Registered[path] = asset;

        /// <summary>
        /// Unity loads built assets of any type; this stub returns the first file whose name
        /// matches, with any extension, as a TextAsset, so Load&lt;T&gt; for another type gives
        /// null unless that path was registered.
        /// </summary>
        public static Object Load(string path)
        {
            if (Registered.TryGetValue(path, out var asset)) return asset;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            foreach (var file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset(File.ReadAllText(file)) {name = Path.GetFileName(path)};
            }

            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute()
        {
        }

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) => this.loadType = loadType;
        public RuntimeInitializeLoadType loadType { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class ExecuteAlways : Attribute
    {
    }

    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
