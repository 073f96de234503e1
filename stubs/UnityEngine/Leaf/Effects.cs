// Stand-in for the Unity engine's ParticleSystem, TrailRenderer, RenderSettings and Gizmos (not Unity's code):
// effects keep their play and emission state but simulate and draw nothing; Gizmos (editor drawing) do nothing.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private float m_RateOverTime = 10f;

        // Null until Play or Stop is called: the system then plays when its object is active if it plays on awake.
        [NonSerialized] private bool? _playing;
        [NonSerialized] private int _particleCount;

        public bool isPlaying => gameObject.activeInHierarchy && (_playing ?? m_PlayOnAwake);
        public bool isStopped => !isPlaying;
        public bool isEmitting => isPlaying && m_EmissionEnabled;

        /// <summary>Particles alive: only Emit adds some (nothing is simulated), Clear removes them.</summary>
        public int particleCount => _particleCount;

        public bool enableEmission { get => m_EmissionEnabled; set => m_EmissionEnabled = value; }
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public void Play(bool withChildren = true) => ForEach(withChildren, p => p._playing = true);

        public void Stop(bool withChildren = true) => ForEach(withChildren, p => p._playing = false);

        public void Clear(bool withChildren = true) => ForEach(withChildren, p => p._particleCount = 0);

        public void Emit(int count) => _particleCount += Math.Max(0, count);

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            action(this);
            if (!withChildren)
            {
                return;
            }
            foreach (var child in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (!ReferenceEquals(child, this))
                {
                    action(child);
                }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) => this.constant = constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) => _system = system;

            public bool enabled { get => _system.m_EmissionEnabled; set => _system.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _system.m_RateOverTime; set => _system.m_RateOverTime = value.constant; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) => _system = system;

            public bool playOnAwake { get => _system.m_PlayOnAwake; set => _system.m_PlayOnAwake = value; }
            public bool loop { get => _system.m_Looping; set => _system.m_Looping = value; }
            public float duration { get => _system.m_Duration; set => _system.m_Duration = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private bool m_Emitting = true;

        /// <summary>How long, in seconds, a point of the trail lasts.</summary>
        public float time { get => m_Time; set => m_Time = value; }
        public bool emitting { get => m_Emitting; set => m_Emitting = value; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Material skybox { get; set; }
    }

    /// <summary>Editor-only scene drawing: nothing is drawn outside the editor.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
