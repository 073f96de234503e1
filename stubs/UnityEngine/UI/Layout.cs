// Stand-in for the Unity engine's layout groups and RectOffset (not Unity's code): the grid's settings
// (cell size, spacing, padding) that scripts read to size their lists; children are not moved.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int top { get; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding => m_Padding;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
