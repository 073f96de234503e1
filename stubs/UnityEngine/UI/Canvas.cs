// Stand-in for the Unity engine's Canvas and CanvasGroup (not Unity's code): the root of a UI, and a group setting
// alpha and interactivity for what is under it; nothing is laid out or drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Camera m_Camera;

        /// <summary>Raised before canvases are brought up to date (each ForceUpdateCanvases).</summary>
        public static event WillRenderCanvases willRenderCanvases;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }

        public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
    }

    /// <summary>Alpha and interactivity for everything under it.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}
