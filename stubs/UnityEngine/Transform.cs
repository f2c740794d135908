// Stand-in for UnityEngine.Transform and RectTransform: a parent/child tree with local position,
// rotation (Euler angles) and scale. Every GameObject carries a RectTransform, as UI objects do.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's place in a parent/child tree and gets world values by walking up the
    /// parents: world scale multiplies the local scales, and world position adds the parent's
    /// position to the local position times the parent's world scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 euler;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform)) return;
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            // Unlike Unity, the parent's rotation does not turn the child's offset; only the
            // parent's position and scale apply.
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Vector3 eulerAngles
        {
            // Angles add axis by axis here, where Unity combines the rotations as quaternions.
            get => Normalize(parentTransform == null ? euler : parentTransform.eulerAngles + euler);
            set => euler = parentTransform == null ? value : value - parentTransform.eulerAngles;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }

        static Vector3 Normalize(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));
        static float Wrap(float a) => ((a % 360f) + 360f) % 360f;

        public void Rotate(Vector3 eulers) => euler += eulers;
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>The lower left and upper right corners' offsets from the anchors; kept, not laid out.</summary>
        public Vector2 offsetMin, offsetMax;

        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }

        /// <summary>The size: sizeDelta plus the stretch of the anchors over the parent's rect.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    size += new Vector2((anchorMax.x - anchorMin.x) * pr.width, (anchorMax.y - anchorMin.y) * pr.height);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>A screen point in the rectangle's local space (a Screen Space Overlay canvas: no camera, no rotation).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 d = (Vector3)screenPoint - rect.position, s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y);
            return true;
        }
    }
}
