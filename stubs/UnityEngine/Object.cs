// Stand-in for Unity's UnityEngine.Object: engine objects, Unity's "destroyed is null", Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        /// <summary>
        /// Reading the name of a destroyed object still returns the stored name here, whereas Unity
        /// throws for a destroyed object.
        /// </summary>
        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y)
        {
            var xNull = IsNull(x);
            var yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().Name})";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original) where T : Object => (T) Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T) Cloner.Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T) Cloner.Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T) Cloner.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent)
            where T : Object => (T) Cloner.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, Time.time + t);
        }

        /// <summary>
        /// The root of the given object's hierarchy is marked even when the object itself is not a
        /// root. Unity logs a warning for non-root objects instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        /// <summary>As in Unity, disabled components of active objects are found too.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (var go in EngineLoop.GameObjects.ToList())
            {
                if (go.destroyed || go.isAsset || !includeInactive && !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components)
                {
                    if (c is T t) found.Add(t);
                }
            }

            return found.ToArray();
        }
    }
}
