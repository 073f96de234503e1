// Stand-in for the Unity engine's ParticleSystem, TrailRenderer, RenderSettings and Gizmos (not Unity's code):
// effects keep their emission switch but play, simulate and draw nothing; Gizmos (editor drawing) do nothing.

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Set by the scene's builder (Host.Set); nothing plays here, so nothing reads it.
#pragma warning disable 414
        [SerializeField] private bool m_PlayOnAwake = true;
#pragma warning restore 414
        [SerializeField] private bool m_EmissionEnabled = true;

        public bool enableEmission { get => m_EmissionEnabled; set => m_EmissionEnabled = value; }

        public void Play(bool withChildren = true)
        {
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    public static class RenderSettings
    {
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    /// <summary>Editor-only scene drawing: nothing is drawn outside the editor.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
