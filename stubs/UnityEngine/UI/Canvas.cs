// Stand-in for the Unity engine's Canvas (not Unity's code): the root of a UI; nothing is laid out or drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2,
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }

        /// <summary>Brings the canvases' layout up to date: nothing is laid out here.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }
}
