// Stand-in for the Unity engine's coroutine types (not Unity's code): Coroutine and the yield instructions
// (WaitForSeconds in game time, WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction). The engine's
// scheduler steps them (see Engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal bool m_Done;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal int m_Frame;
        internal double m_Until;
        internal object m_Wait; // null: the next frame at m_Until or later; else what it waits for

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;
        public WaitForSecondsRealtime(float time) => waitTime = time;
        public float waitTime { get; set; }

        /// <summary>Counts unscaled time from its first check; may be yielded again afterwards.</summary>
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0) m_WaitUntil = Time.s_Unscaled + waitTime;
                if (Time.s_Unscaled < m_WaitUntil - 1e-6) return true;
                m_WaitUntil = -1;
                return false;
            }
        }
    }
}
