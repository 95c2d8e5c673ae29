// Stand-in for the Unity engine's serializer, as far as the game sees it: AddComponent gives serialized
// fields their empty values, and Instantiate copies serialized fields, remapping references into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        public static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                // Auto-property backing fields are skipped even when marked [field:
                // SerializeField], which Unity does serialize.
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.Contains("k__BackingField")
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                            list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
            && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        /// <summary>A null string, array, List, Dictionary or [Serializable] class field gets an empty value.</summary>
        public static void InitFields(object target, int depth = 0)
        {
            // This stub stops at depth 8 with no warning; Unity's serializer nests up to depth 10
            // and warns past it.
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                    v = Activator.CreateInstance(t);
                else if (IsSerializableClass(t))
                {
                    v = Activator.CreateInstance(t, true);
                    InitFields(v, depth + 1);
                }
                if (v != null) f.SetValue(target, v);
            }
        }

        /// <summary>Copies a value as Unity's serializer would: engine objects by reference (remapped inside the clone), the rest by value.</summary>
        public static object Copy(object value, Func<Object, Object> remap, int depth = 0)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return remap(o);
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), remap, depth + 1), i);
                    return arr;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 7 || value is Delegate) return value;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) list.Add(Copy(item, remap, depth + 1));
                return list;
            }
            // Dictionaries are copied entry by entry in this stub; Unity's serializer does not
            // handle Dictionary fields, so in Unity a clone does not get the source's entries.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)value) dict[Copy(e.Key, remap, depth + 1)] = Copy(e.Value, remap, depth + 1);
                return dict;
            }
            if (t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return value;
            if (t.IsValueType || IsSerializableClass(t) || value is UnityEvents.IEventCopy)
            {
                var copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                CopyFields(value, copy, remap, depth + 1);
                return copy;
            }
            return value;
        }

        public static void CopyFields(object from, object to, Func<Object, Object> remap, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), remap, depth));
        }
    }

    namespace UnityEvents { internal interface IEventCopy { } }

    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, o => o);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var srcAll = srcGo.transform.ChildComponents<Transform>(true).Select(t => t.gameObject).ToList();
            Engine.BeginLoad();
            try
            {
                foreach (var g in srcAll)
                {
                    var ng = new GameObject(true) { name = g.name, tag = g.tag, layer = g.layer, m_Active = g.m_Active };
                    map[g] = ng;
                    foreach (var c in g.components)
                    {
                        var nc = c is RectTransform ? new RectTransform() : c is Transform ? new Transform() : (Component)Activator.CreateInstance(c.GetType(), true);
                        nc.gameObject = ng;
                        ng.components.Add(nc);
                        map[c] = nc;
                    }
                }
                Object Remap(Object o) => o != null && map.TryGetValue(o, out var n) ? n : o;
                foreach (var g in srcAll)
                {
                    var ng = (GameObject)map[g];
                    ng.transform.CopyFrom(g.transform);
                    foreach (Transform child in g.transform) ng.transform.AddChild(((GameObject)map[child.gameObject]).transform);
                    for (int i = 1; i < g.components.Count; i++)
                        Serializer.CopyFields(g.components[i], ng.components[i], Remap);
                }
                var root = (GameObject)map[srcGo];
                root.name = srcGo.name + "(Clone)";
                foreach (var g in srcAll) Engine.Register((GameObject)map[g]);
                if (pose.HasValue)
                {
                    root.transform.position = pose.Value.Item1;
                    root.transform.rotation = pose.Value.Item2;
                }
                if (parent != null) root.transform.SetParent(parent, worldPositionStays || pose.HasValue);
                foreach (var g in srcAll)
                    foreach (var c in ((GameObject)map[g]).components)
                        if (c is Behaviour || c is Collider || c is Rigidbody) Engine.ComponentAdded(c);
                return map[original];
            }
            finally { Engine.EndLoad(); }
        }
    }
}
