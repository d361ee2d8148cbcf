// Stand-in for Unity's Animator. The controller asset (which states exist, how long they last, the
// StateMachineBehaviours on them) is host data; with none, every state exists and lasts 1 s.
// The first update enters the default state when nothing was played; Play restarts a state; its
// normalizedTime runs with time x speed. Parameters are stored.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public readonly Dictionary<string, float> States = new Dictionary<string, float>();
        public readonly Dictionary<string, List<StateMachineBehaviour>> Behaviours =
            new Dictionary<string, List<StateMachineBehaviour>>();
        public readonly List<string> Parameters = new List<string>();
        public string DefaultState = "";

        public RuntimeAnimatorController AddState(string state, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            States[state] = length;
            if (behaviours.Length > 0) Behaviours[state] = behaviours.ToList();
            return this;
        }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> HashNames = new Dictionary<int, string>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private string _state;
        private float _stateTime;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Host data: a trigger's state machine is the controller's; the host reads what was set.</summary>
        public AnimatorControllerParameter[] parameters =>
            (runtimeAnimatorController?.Parameters ?? _parameters.Keys.ToList())
            .Select(p => new AnimatorControllerParameter(p)).ToArray();

        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int) 2166136261;
                foreach (var c in name) hash = (hash ^ c) * 16777619;
                HashNames[hash] = name;
                return hash;
            }
        }

        private string CurrentState => _state ?? runtimeAnimatorController?.DefaultState ?? "";

        private float Length(string state) =>
            runtimeAnimatorController != null && runtimeAnimatorController.States.TryGetValue(state, out var l) ? l : 1f;

        /// <summary>
        /// The layerIndex argument is ignored here, while Unity's HasState looks only in the given
        /// layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) =>
            runtimeAnimatorController == null || runtimeAnimatorController.States.Keys.Any(s => StringToHash(s) == stateID);

        private bool HasState(string state) =>
            runtimeAnimatorController == null || runtimeAnimatorController.States.ContainsKey(state);

        public void Play(string stateName) => Play(stateName, -1, 0f);

        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        /// <summary>
        /// Unity applies Play at the animator's next update and runs OnStateExit and OnStateEnter
        /// then; this stub switches state and calls both at once, and ignores the layer argument.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!HasState(stateName))
            {
                Debug.LogWarning($"Animator.GotoState: State could not be found: {stateName}");
                return;
            }

            var previous = CurrentState;
            RunBehaviours(previous, (b, info) => b.OnStateExit(this, info, 0));
            _state = stateName;
            _stateTime = (float.IsInfinity(normalizedTime) ? 0f : normalizedTime) * Length(stateName);
            RunBehaviours(_state, (b, info) => b.OnStateEnter(this, info, 0));
        }

        public void Play(int stateNameHash) => Play(HashNames.TryGetValue(stateNameHash, out var n) ? n : stateNameHash.ToString());

        public void Play(int stateNameHash, int layer, float normalizedTime) =>
            Play(HashNames.TryGetValue(stateNameHash, out var n) ? n : stateNameHash.ToString(), layer, normalizedTime);


        public void Update(float deltaTime)
        {
            if (_state == null && runtimeAnimatorController != null)
            {
                _state = runtimeAnimatorController.DefaultState;
                RunBehaviours(_state, (b, info) => b.OnStateEnter(this, info, 0));
            }

            _stateTime += deltaTime * speed;
            RunBehaviours(CurrentState, (b, info) => b.OnStateUpdate(this, info, 0));
        }

        public void Rebind()
        {
            _state = null;
            _stateTime = 0f;
        }

        private void RunBehaviours(string state, System.Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (runtimeAnimatorController == null ||
                !runtimeAnimatorController.Behaviours.TryGetValue(state, out var list)) return;
            var info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in list.ToList()) call(b, info);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var state = CurrentState;
            var length = Length(state);
            return new AnimatorStateInfo(state, length, length > 0 ? _stateTime / length : 0f, speed);
        }

        private static string Name(int id) => HashNames.TryGetValue(id, out var n) ? n : id.ToString();

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetBool(int id, bool value) => SetBool(Name(id), value);
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v is bool b && b;
        public bool GetBool(int id) => GetBool(Name(id));
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Name(id), value);
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public void SetInteger(int id, int value) => SetInteger(Name(id), value);
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        /// <summary>
        /// A trigger is stored as a plain true and never consumed, whereas Unity resets it when a
        /// transition uses it; Unity also warns on parameter names the controller lacks, which
        /// every setter here stores without a message.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;
        public void SetTrigger(int id) => SetTrigger(Name(id));
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float length, float normalizedTime, float speed)
        {
            _name = name;
            this.length = length;
            this.normalizedTime = normalizedTime;
            this.speed = speed;
        }

        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get; }
        public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
    }

    public sealed class AnimatorControllerParameter
    {
        internal AnimatorControllerParameter(string name) => this.name = name;
        public string name { get; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
