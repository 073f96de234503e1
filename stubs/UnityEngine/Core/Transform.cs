// Stand-in for the Unity engine's Transform and RectTransform (not Unity's code): local position, rotation and
// scale under a parent, the world values computed from them, the child list and the usual moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self exists here, while Unity's enum also has World; Rotate ignores relativeTo and
    /// always turns about the local axis.
    /// </summary>
    public enum Space
    {
        Self = 1
    }

    /// <summary>
    /// Carries fewer members than Unity's Transform: no public localScale, eulerAngles, right, up
    /// or childCount.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        /// <summary>The scales multiplied up the parents (rotation not taken into account).</summary>
        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) => (this.position, this.rotation) = (position, rotation);
        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent => m_Parent;
        public Transform root => m_Parent is null ? this : m_Parent.root;

        public Transform GetChild(int index) =>
            index >= 0 && index < m_Children.Count ? m_Children[index] : throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Moves under parent (null: a root), keeping the world position, rotation and scale when
        /// worldPositionStays, else the local ones; activation follows the new parent.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError($"Cannot make '{name}' a child of itself or of its own children.");
                return;
            }
            Attach(parent, worldPositionStays);
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform parent, bool worldPositionStays)
        {
            var (worldPosition, worldRotation, worldScale) = (position, rotation, lossyScale);
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            if (!(parent is null))
            {
                parent.m_Children.Add(this);
                gameObject.m_DontDestroy = false;
            }
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            m_LocalScale = parent is null ? worldScale : Divide(worldScale, parent.lossyScale);
        }

        public bool IsChildOf(Transform parent) => this == parent || !(m_Parent is null) && m_Parent.IsChildOf(parent);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent is null ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p) =>
            Divide(Quaternion.Inverse(m_LocalRotation) * ((m_Parent is null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition), m_LocalScale);
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => m_LocalRotation *= Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
    }

    /// <summary>
    /// Holds only sizeDelta, with no anchors, pivot or rect, unlike Unity's RectTransform.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
