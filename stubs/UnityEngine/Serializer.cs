// Stand-in for Unity's serialization (UnityEngine): the Instantiate copier and the loader's filling of empty serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = original as GameObject ?? ((Component)original).gameObject;
            var copy = Copy(root.transform, map);
            copy._name = root.name + "(Clone)";
            foreach (var (from, to) in map)
            {
                if (from is Component and not Transform)
                    CopyFields(from, to, map);
            }
            if (parent is null)
            {
                copy.SetScene(true);
                copy.Sync();
            }
            else
            {
                copy.transform.SetParent(parent, false);
            }
            return map[original];
        }

        private static GameObject Copy(Transform from, Dictionary<Object, Object> map)
        {
            var source = from.gameObject;
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            if (from is RectTransform rect)
                ((RectTransform)go.AddComponent(typeof(RectTransform))).sizeDelta = rect.sizeDelta;
            var to = go.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.eulerAngles = from.eulerAngles;
            map[source] = go;
            map[from] = to;
            foreach (var c in source._components.Where(c => c is not Transform))
                map[c] = go.AddComponent(c.GetType());
            foreach (var child in from._children)
                Copy(child, map).transform.SetParent(to, false);
            return go;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Supported(f.FieldType))
                        yield return f;
                }
            }
        }

        private static bool Supported(Type t)
        {
            // Unity serializes only [Serializable] structs and one-dimensional arrays or lists of
            // supported types, while here any struct or array passes.
            return t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        /// <summary>
        /// [Serializable] classes, List and Dictionary included, UnityEvents too.
        /// </summary>
        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(object) && t != typeof(string) && !t.IsArray
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var value = f.GetValue(from);
                if (value is not null)
                    f.SetValue(to, Clone(value, map));
            }
        }

        private static object Clone(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case string or ValueType:
                    return value;
                case UnityEventBase e:
                    return e.Clone(map);
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Clone(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                        newList.Add(Clone(item, map));
                    return newList;
                // Unity does not serialize dictionaries, so its Instantiate leaves such a field at
                // the new object's own value, while here the entries are copied.
                case IDictionary dictionary:
                    var newDictionary = (IDictionary)Activator.CreateInstance(dictionary.GetType());
                    foreach (DictionaryEntry entry in dictionary)
                        newDictionary.Add(Clone(entry.Key, map), Clone(entry.Value, map));
                    return newDictionary;
                default:
                    // Unity copies a plain [Serializable] field by its declared type and drops a
                    // subclass unless [SerializeReference] is used, while this copy keeps the
                    // value's runtime type.
                    var instance = New(value.GetType());
                    CopyFields(value, instance, map);
                    return instance;
            }
        }

        private static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is null
                ? RuntimeHelpers.GetUninitializedObject(t)
                : Activator.CreateInstance(t, true);
        }

        /// <summary>
        /// Gives null string, array, list, UnityEvent and [Serializable] class fields a value, as Unity's loader does.
        /// </summary>
        internal static void Fill(object target, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (t == typeof(string))
                    value ??= "";
                else if (t.IsArray)
                    value ??= Array.CreateInstance(t.GetElementType(), 0);
                else if (IsSerializableClass(t) && depth < 8)
                    Fill(value ??= New(t), depth + 1);
                f.SetValue(target, value);
            }
        }
    }
}
