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
        [SerializeField] private float m_InTangent;
        [SerializeField] private float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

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

        public int length => m_Keys.Length;

        public Keyframe this[int index] => m_Keys[index];

        public int AddKey(float time, float value)
        {
            var list = keys;
            Array.Resize(ref list, list.Length + 1);
            list[list.Length - 1] = new Keyframe(time, value);
            keys = list;
            return Array.FindIndex(m_Keys, k => k.time == time);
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
            var slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }
    }
}
