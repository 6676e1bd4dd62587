// Stand-in for the engine's (Unity's) serialization as Instantiate and AddComponent use it: which fields are
// serialized, their default values, and the deep copy of a hierarchy with its references pointed at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Serialization
    {
        /// <summary>
        /// Unity's serializer gives up on nested serializable classes past a depth limit of 10.
        /// This stub gives up once the depth passes 7, so deeper fields are neither created nor
        /// copied as Unity would.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes included.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            // Unity only raises the callbacks on types that implement
            // ISerializationCallbackReceiver and still serializes the same fields it would
            // otherwise. Here, implementing the interface makes every non-delegate field count as
            // serialized, dictionaries and interfaces included, which widens what Instantiate
            // copies.
            bool odin = typeof(ISerializationCallbackReceiver).IsAssignableFrom(type);
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType, 0) || (odin && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t, int depth)
        {
            if (depth > MaxDepth) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            if (t.IsGenericTypeDefinition || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            // Unity also serializes fields whose type is a generic [Serializable] class. This stub
            // refuses every generic type other than List<>, so such fields stay null and are not
            // copied.
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        static bool IsPlainSerializableClass(Type t) =>
            t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) &&
            !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t, 0);

        /// <summary>Serialized strings, arrays, lists and serializable classes are never null, as after a load.</summary>
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || !IsSerializable(f.FieldType, depth)) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (IsPlainSerializableClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    value = Activator.CreateInstance(t, true);
                    InitSerializedFields(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>New objects and components for a hierarchy, recorded in map; no script runs.</summary>
        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform, true)
            {
                tag = source.tag,
                layer = source.layer,
                activeSelfFlag = source.activeSelfFlag
            };
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                clone.transform.AttachChild(childClone.transform, -1);
            }
            return clone;
        }

        /// <summary>Copies pose and serialized fields from every original in map to its clone.</summary>
        internal static void CopyComponents(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Transform from)
                {
                    var to = (Transform)pair.Value;
                    to.localPosition = from.localPosition;
                    to.localRotation = from.localRotation;
                    to.localScale = from.localScale;
                    if (from is RectTransform rf) ((RectTransform)to).CopyLayout(rf);
                }
                else if (pair.Key is Component)
                {
                    foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map, 0));
                }
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                    return newArray;
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(dict.GetType());
                    foreach (DictionaryEntry e in dict) newDict[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                    return newDict;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(Copy(item, map, depth + 1));
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > MaxDepth || !t.IsDefined(typeof(SerializableAttribute), false)) return value;
            object copy = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t))
                f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}
