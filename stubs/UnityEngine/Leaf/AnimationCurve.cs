// Stand-in for the Unity engine's AnimationCurve and Keyframe (not Unity's code): keys sorted by time,
// evaluated by straight lines between keys and held flat past the first and last.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        public float time => m_Time;
        public float value => m_Value;
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        /// <summary>A copy of the keys, in time order; setting replaces them all.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[]) m_Keys.Clone();
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[]) value.Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>The value at time: linear between the two keys around it, the end key's value outside; 0 with no key.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (var i = 1; i < m_Keys.Length; i++)
            {
                var next = m_Keys[i];
                if (time <= next.time)
                {
                    var previous = m_Keys[i - 1];
                    var span = next.time - previous.time;
                    return span <= 0f ? next.value : Mathf.LerpUnclamped(previous.value, next.value, (time - previous.time) / span);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }
}
