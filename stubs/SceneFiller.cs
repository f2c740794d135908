// Stand-in for what a Unity scene file and the serializer provide: after a host builder has made a scene,
// every unassigned serialized reference is filled as a scene would have it, and Instantiate clones a tree
// (or a texture's pixels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    static class Serialized
    {
        static readonly Assembly stubs = typeof(Serialized).Assembly;

        public static bool IsGameType(Type t) => t.Assembly != stubs;

        /// <summary>Public fields and [SerializeField] ones, as Unity's serializer sees them.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.Name.Contains('<'))
                        yield return f;
        }
    }

    static class SceneFiller
    {
        public static void Fill(List<Component> built)
        {
            for (int i = 0; i < built.Count; i++)
            {
                Component c = built[i];
                if (c.destroyed || !Serialized.IsGameType(c.GetType())) continue;
                foreach (var f in Serialized.Fields(c.GetType()))
                    if (f.GetValue(c) == null && !Engine.unassigned.Contains((c, f.Name))) f.SetValue(c, Make(f.FieldType, f.Name, c, 0));
            }
        }

        // What an unassigned field holds once a scene has been loaded.
        static object Make(Type type, string name, Component owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;   // Unity keeps no multidimensional arrays
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (Serialized.IsGameType(type))
                {
                    // An empty component reference takes the first live component of the same game
                    // type, or failing that a new child object that carries the component. In
                    // Unity, a reference left empty in the scene stays null.
                    var existing = UnityEngine.Object.Live<Component>(true).FirstOrDefault(type.IsInstanceOfType);
                    if (existing != null) return existing;
                }
                if (type.IsAbstract) return null;
                var child = new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                return child.AddComponent(type);
            }
            if (type == typeof(GameObject))
            {
                var child = new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                return child;
            }
            if (type == typeof(Sprite)) return Sprite.Create(Blank(), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return Blank();
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                return type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
            // Nested serializable classes are filled only to a depth of 7 in this stub, whereas
            // Unity's serializer goes down to 10 levels.
            if (depth < 7 && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                foreach (var f in Serialized.Fields(type))
                    if (f.GetValue(value) == null) f.SetValue(value, Make(f.FieldType, f.Name, owner, depth + 1));
                return value;
            }
            return null;
        }

        static Texture2D Blank()
        {
            var texture = new Texture2D(1, 1) { name = "placeholder" };
            texture.SetPixel(0, 0, Color.white);
            return texture;
        }
    }

    static class Cloner
    {
        public static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent)
        {
            if (original is Texture2D texture)                        // a texture: a copy of its pixels
            {
                var pixels = new Texture2D(texture.width, texture.height) { name = texture.name, filterMode = texture.filterMode };
                pixels.SetPixels(texture.GetPixels());
                return pixels;
            }
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
            var made = new List<Component>();
            GameObject copy = CopyTree(source, parent, map, made);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            foreach (var comp in made)
                if (!comp.destroyed && comp.gameObject.activeInHierarchy) Engine.Activate(comp);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<UnityEngine.Object, UnityEngine.Object> map, List<Component> made)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            copy.transform.SetParent(parent, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var comp in source.components)
            {
                if (comp is Transform) continue;
                var clone = (Component)Activator.CreateInstance(comp.GetType(), true);
                map[comp] = clone;
                made.Add(clone);
            }
            // Attach after the whole tree's map is known, without waking: Clone wakes them once fields are copied.
            foreach (var comp in source.components)
                if (comp is not Transform) copy.Attach((Component)map[comp], false);
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map, made);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            // Every field that is not readonly and not NonSerialized is copied, including private
            // fields that are not serialized. Unity's Instantiate copies only serialized fields
            // and leaves the rest at their initial values.
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            if (value is UnityEngine.Object o && map.TryGetValue(o, out var inside)) return inside;
            if (value is UnityEngine.Events.ICopiedOnInstantiate serialized)
                return serialized.Copy(d => d.Target is UnityEngine.Object target && map.TryGetValue(target, out var copy) ? Delegate.CreateDelegate(d.GetType(), copy, d.Method) : d);
            if (value is Array array && typeof(UnityEngine.Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(UnityEngine.Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
