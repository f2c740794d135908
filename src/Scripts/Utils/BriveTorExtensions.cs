using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BriveTor.ExtensionMethods
{
    /// <summary>Helpers for collections and components.</summary>
    public static class BriveTorExtensions
    {
        /// <summary>A random element; the default value for an empty list.</summary>
        public static T Random<T>(this IList<T> list) => list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)];

        /// <summary>
        /// Same as Random: an empty list gives the default value rather than throwing.
        /// </summary>
        public static T RandomObject<T>(this IList<T> list) => list.Random();

        /// <summary>The element with the smallest key; the default value when there is none.</summary>
        public static T MinObject<T>(this IEnumerable<T> items, Func<T, float> key) => items.OrderBy(key).FirstOrDefault();

        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            // Copies first, so the action may add to or remove from the source without breaking
            // the loop.
            foreach (T item in items.ToList()) action(item);
        }

        /// <summary>Runs the action on each item, under a label for the log.</summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T> action, string label)
        {
            Debug.Log(label);
            items.Each(action);
        }

        /// <summary>The index of the first item that matches; -1 when none does.</summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            int i = 0;
            foreach (T item in items)
            {
                if (match(item)) return i;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Adds a component only when none of that type is already there.
        /// </summary>
        public static T GetOrAddComponent<T>(this Component component) where T : Component =>
            component.TryGetComponent(out T found) ? found : component.gameObject.AddComponent<T>();

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component =>
            gameObject.TryGetComponent(out T found) ? found : gameObject.AddComponent<T>();

        /// <summary>
        /// Destroys at once, unlike Object.Destroy, which waits for the end of the frame.
        /// </summary>
        public static void DestroyImmediate(this Object obj) => Object.DestroyImmediate(obj);

        /// <summary>Fades the group in (to half when <paramref name="half"/>), then out, then removes its object.</summary>
        public static void FadeInOut(this CanvasGroup group, bool half = false, float duration = 1f)
        {
            // Starts invisible. Each half takes duration / 2 (0.5 s in and 0.5 s out for 1 s), and
            // the object is destroyed when it ends.
            group.alpha = 0f;
            DOTween.Sequence()
                .Append(group.DOFade(half ? 0.5f : 1f, duration / 2f))
                .Append(group.DOFade(0f, duration / 2f))
                .OnComplete(() => Object.Destroy(group.gameObject));
        }
    }
}
