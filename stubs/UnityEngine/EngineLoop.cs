// Stand-in for Unity's player loop: the host (example, tests) plays frames with EngineLoop.Step.
// Runs the scripts' messages by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...),
// coroutines, animators and tweens, then the deferred destroys and a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> PendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float time)> PendingDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Animator> Animators = new List<Animator>();
        internal static Action<float, float> TweenUpdate;
        internal static Action ResetHooks;
        internal static Action SceneLoad;

        /// <summary>Errors and exceptions logged while scripts ran (Unity logs them and goes on).</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Sends no FixedUpdate, unlike Unity, which calls it on a fixed timestep before Update.
        /// </summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            RunPendingStarts();
            foreach (var b in Behaviours.ToList())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
            }

            RunCoroutines(false);
            TweenUpdate?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var animator in Animators.ToList())
            {
                if (!animator.destroyed && animator.isActiveAndEnabled) animator.Update(Time.deltaTime);
            }

            foreach (var b in Behaviours.ToList())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "LateUpdate");
            }

            RunCoroutines(true);
            FlushDestroys();
            var load = SceneLoad;
            SceneLoad = null;
            load?.Invoke();
        }

        public static void Play(float seconds, float dt = 0.05f)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        public static void ApplicationFocus(bool focus)
        {
            foreach (var b in Behaviours.ToList())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationFocus", new object[] {focus});
            }
        }

        public static void Reset()
        {
            foreach (var go in GameObjects.ToList()) DestroyNow(go);
            GameObjects.Clear();
            Behaviours.Clear();
            PendingStarts.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            Animators.Clear();
            Errors.Clear();
            SceneLoad = null;
            Time.ResetClock();
            ResetHooks?.Invoke();
        }

        public static void RunInitializeOnLoadMethods(Assembly game)
        {
            // Every load type other than BeforeSceneLoad runs after it here, whereas Unity runs
            // SubsystemRegistration and AfterAssembliesLoaded before BeforeSceneLoad.
            var methods = game.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, attribute: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(m => m.attribute != null)
                .OrderBy(m => m.attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1);
            foreach (var (method, _) in methods) method.Invoke(null, null);
        }

        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name) {assetRoot = true};
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b) Behaviours.Add(b);
            if (component is Animator a) Animators.Add(a);
        }

        internal static object Send(Object target, string message, object[] args = null)
        {
            var method = FindMessage(target.GetType(), message, args?.Length ?? 0);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            if (MessageCache.TryGetValue((type, message), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                     BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
                if (found != null) break;
            }

            MessageCache[(type, message)] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        internal static List<(GameObject go, bool active)> ActiveStates(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            void Walk(Transform t)
            {
                list.Add((t.gameObject, t.gameObject.activeInHierarchy));
                foreach (var c in t.children) Walk(c);
            }

            Walk(root.transform);
            return list;
        }

        internal static void ApplyActivation(List<(GameObject go, bool active)> before)
        {
            foreach (var (go, wasActive) in before)
            {
                var isActive = go.activeInHierarchy;
                if (wasActive == isActive) continue;
                foreach (var component in go.components.ToList())
                {
                    if (isActive) Activate(component);
                    else Deactivate(component, true);
                }
            }
        }

        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour b) || b.destroyed) return;
            // Reached through EnabledChanged, this sends Awake even while the object is inactive
            // in the hierarchy, unlike Unity, which holds Awake back until the object becomes
            // active.
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }

            if (b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
                if (!b.started && !PendingStarts.Contains(b)) PendingStarts.Add(b);
            }
        }

        private static void Deactivate(Component component, bool stopCoroutines)
        {
            if (!(component is MonoBehaviour b)) return;
            if (stopCoroutines) StopAllCoroutines(b);
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour.enabled) Activate(behaviour);
            else Deactivate(behaviour, false);
        }

        private static void RunPendingStarts()
        {
            foreach (var b in PendingStarts.ToList())
            {
                if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                PendingStarts.Remove(b);
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }

            PendingStarts.RemoveAll(b => b.destroyed || b.started);
        }

        internal static void ScheduleDestroy(Object obj, float time) => PendingDestroys.Add((obj, time));

        private static void FlushDestroys()
        {
            var due = PendingDestroys.Where(d => d.time <= Time.time + 1e-5f).ToList();
            PendingDestroys.RemoveAll(d => due.Contains(d));
            foreach (var (obj, _) in due) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToList()) DestroyComponent(c);
                    go.transform.parent?.children.Remove(go.transform);
                    go.destroyed = true;
                    GameObjects.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Deactivate(b, true);
                if (b.awoken) Send(b, "OnDestroy");
                Behaviours.Remove(b);
            }

            if (c is Animator a) Animators.Remove(a);
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }

            var co = new Coroutine(owner);
            co.stack.Push(routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            co.stack.Clear();
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in Coroutines.Where(c => c.owner == (object) owner).ToList()) StopCoroutine(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    StopCoroutine(co);
                    return;
                }

                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }

                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }

                co.waitFor = current;
                co.yieldFrame = Time.frameCount;
                co.resumeTime = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(co);
                    continue;
                }

                var atEnd = co.waitFor is WaitForEndOfFrame;
                if (atEnd != endOfFrame) continue;
                bool ready;
                switch (co.waitFor)
                {
                    case WaitForEndOfFrame _:
                        ready = true;
                        break;
                    case WaitForSeconds _:
                        ready = co.yieldFrame < Time.frameCount && Time.time >= co.resumeTime - 1e-5f;
                        break;
                    case Coroutine other:
                        ready = other.done;
                        break;
                    default:
                        ready = co.yieldFrame < Time.frameCount;
                        break;
                }

                if (ready) Advance(co);
            }

            Coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeTime;

        internal Coroutine(MonoBehaviour owner) => this.owner = owner;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _time;
        private float _until = -1f;

        public WaitForSecondsRealtime(float time) => _time = time;

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0) _until = Time.realtimeSinceStartup + _time;
                if (Time.realtimeSinceStartup < _until - 1e-5f) return true;
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => _predicate();
    }
}
