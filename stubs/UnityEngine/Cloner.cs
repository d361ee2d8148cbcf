// Stand-in for Unity's Instantiate: copies a GameObject hierarchy and the serialized fields of every component
// (public or [SerializeField]; [Serializable] classes, lists and arrays by value). References that pointed inside
// the copied hierarchy point to the copies. Awake/OnEnable of the copies run before it returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position,
            Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object) Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) EngineLoop.Send(copy, "Awake");
                return copy;
            }

            var map = new Dictionary<object, object>();
            var root = CloneHierarchy(sourceGo.transform, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, map);
            }

            var rootTransform = root.transform;
            var before = EngineLoop.ActiveStates(root);
            root.assetRoot = true;
            if (parent == null || worldPositionStays)
            {
                rootTransform.position = sourceGo.transform.position;
                rootTransform.rotation = sourceGo.transform.rotation;
            }

            if (parent != null) rootTransform.SetParent(parent, worldPositionStays);
            if (position != null) rootTransform.position = position.Value;
            if (rotation != null) rootTransform.rotation = rotation.Value;
            root.assetRoot = false;
            EngineLoop.ApplyActivation(before.Select(b => (b.go, false)).ToList());
            return (Object) map[original];
        }

        private static GameObject CloneHierarchy(Transform source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name,
                source is RectTransform ? new[] {typeof(RectTransform)} : Type.EmptyTypes)
            {
                tag = source.gameObject.tag, layer = source.gameObject.layer, assetRoot = true
            };
            if (!source.gameObject.activeSelf) go.SetActive(false);
            map[source.gameObject] = go;
            map[source] = go.transform;
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            foreach (var component in source.gameObject.components.Where(c => !(c is Transform)))
            {
                var copy = (Component) Activator.CreateInstance(component.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                EngineLoop.Register(copy);
                map[component] = copy;
            }

            foreach (var child in source.children)
            {
                var childGo = CloneHierarchy(child, map);
                childGo.assetRoot = false;
                childGo.transform.SetParent(go.transform, false);
            }

            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var engineType = type.Assembly == typeof(Object).Assembly && type != typeof(MonoBehaviour);
                    if (!engineType && (!IsSerialized(field) || field.IsInitOnly)) continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
                }
            }
        }

        /// <summary>As Unity's serializer does for a new script: null serialized fields of serializable classes, lists,
        /// arrays and strings get an empty value.</summary>
        internal static void InitSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            for (var type = target.GetType(); type != null && type != typeof(object) &&
                 type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.IsInitOnly || field.GetValue(target) != null) continue;
                    var fieldType = field.FieldType;
                    object value = null;
                    if (fieldType == typeof(string)) value = "";
                    else if (fieldType.IsArray) value = Array.CreateInstance(fieldType.GetElementType(), 0);
                    else if (typeof(Object).IsAssignableFrom(fieldType) || fieldType.IsInterface || fieldType.IsAbstract ||
                             typeof(Delegate).IsAssignableFrom(fieldType) || !fieldType.IsSerializable) continue;
                    else if (fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(fieldType);
                        if (!(value is IEnumerable)) InitSerializedDefaults(value, depth + 1);
                    }

                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        private static bool IsSerialized(FieldInfo field) =>
            !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _:
                    return value;
                case Delegate _:
                    return null;
                // Runtime listeners are copied here, and retargeted when their target was cloned;
                // Unity's Instantiate copies only persistent listeners set in the Inspector, so a
                // clone there starts without ones added by AddListener.
                case UnityEventBase unityEvent:
                    var eventCopy = (UnityEventBase) Activator.CreateInstance(value.GetType(), true);
                    foreach (var listener in unityEvent.listeners)
                    {
                        eventCopy.listeners.Add(listener.Target is Object t && map.TryGetValue(t, out var newTarget)
                            ? Delegate.CreateDelegate(listener.GetType(), newTarget, listener.Method)
                            : listener);
                    }

                    return eventCopy;
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 10) return value;
            if (value is Array array)
            {
                var arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return arrayCopy;
            }

            // Unity does not serialize dictionaries, so its clone keeps whatever the constructor
            // or field initializer made; this stub copies the entries instead.
            if (value is IDictionary dictionary)
            {
                var dictionaryCopy = (IDictionary) Activator.CreateInstance(type, true);
                foreach (DictionaryEntry entry in dictionary)
                {
                    dictionaryCopy[entry.Key] = CopyValue(entry.Value, map, depth + 1);
                }

                return dictionaryCopy;
            }

            if (value is IList list && type.IsGenericType)
            {
                var listCopy = (IList) Activator.CreateInstance(type, true);
                foreach (var item in list) listCopy.Add(CopyValue(item, map, depth + 1));
                return listCopy;
            }

            // A field holding an instance of a class without [Serializable] becomes null in the
            // clone, while Unity leaves such unserialized fields at their initializer value.
            if (type.IsValueType || !type.IsSerializable) return type.IsValueType ? value : null;
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                                  BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field)) field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
                }
            }

            return copy;
        }
    }
}
