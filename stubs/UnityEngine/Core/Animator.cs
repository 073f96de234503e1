// Stand-in for the Unity engine's Animator (not Unity's code), plain: per layer a state machine whose states have a
// length in seconds (no clips, no blending). The current state's normalized time advances by deltaTime / length,
// transitions follow their conditions, animation events call a method by name. The scene builder makes the states
// with UnityHost.Host.AddState / AddTransition / AddEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        /// <summary>
        /// Unity's enum also has the value 1, which updates the animator in step with physics; this
        /// stub lacks it, and any value other than UnscaledTime advances by Time.deltaTime.
        /// </summary>
        Normal = 0, UnscaledTime = 2
    }

    /// <summary>
    /// Empty here: unlike Unity's AnimationClip it has no length, frame rate or events, and the
    /// stub's Animator never uses it.
    /// </summary>
    public class AnimationClip : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }

        /// <summary>The state's name, or "Layer.State".</summary>
        public bool IsName(string name) => m_Name != null && Animator.ShortName(name) == m_Name;
    }

    public struct AnimatorTransitionInfo
    {
        internal string m_From, m_To;

        /// <summary>"From -> To" (each side may carry its layer's name).</summary>
        public bool IsName(string name)
        {
            int arrow = name.IndexOf(" -> ", StringComparison.Ordinal);
            // ShortName drops any layer prefix without checking it, so "WrongLayer.A -> B" still
            // matches a transition from A to B; Unity's IsName compares the full path and would
            // not match.
            return m_From != null && arrow > 0 && Animator.ShortName(name.Substring(0, arrow)) == m_From &&
                   Animator.ShortName(name.Substring(arrow + 4)) == m_To;
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        internal class State
        {
            public string name;
            public float length;
            public List<(float time, string method)> events = new List<(float, string)>();
        }

        [Serializable]
        internal class Transition
        {
            public string from, to, condition;
            public float duration;
        }

        [Serializable]
        internal class Layer
        {
            public List<State> states = new List<State>();
            public List<Transition> transitions = new List<Transition>();
            [NonSerialized] public State current, next;
            [NonSerialized] public float time, nextTime, elapsed, duration;
            [NonSerialized] public bool entered, nextEntered;

            /// <summary>The current state; the first state (the default) until one is played.</summary>
            public State Current
            {
                get
                {
                    if (current == null && states.Count > 0) Enter(states[0], 0f);
                    return current;
                }
            }

            public void Enter(State state, float normalizedTime) => (current, time, next, entered) = (state, normalizedTime, null, true);
            public State Find(string name) => states.Find(s => s.name == name);
        }

        internal List<Layer> m_Layers = new List<Layer>();
        [NonSerialized] private Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
        [NonSerialized] private HashSet<string> m_Triggers = new HashSet<string>();
        [NonSerialized] private bool m_RanBefore;
        public AnimatorUpdateMode updateMode { get; set; }

        internal static string ShortName(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot >= 0 ? name.Substring(dot + 1) : name;
        }

        // ---- set-up by the host ----

        internal void AddState(string state, float length, int layer)
        {
            while (m_Layers.Count <= layer) m_Layers.Add(new Layer());
            m_Layers[layer].states.Add(new State { name = state, length = length });
        }

        internal void AddTransition(string from, string to, string condition, float duration)
        {
            var layer = m_Layers.Find(l => l.Find(to) != null && (from == "Any" || l.Find(from) != null)) ??
                        throw new ArgumentException($"Animator of {name} has no states {from} and {to} in one layer");
            layer.transitions.Add(new Transition { from = from, to = to, condition = condition, duration = duration });
        }

        internal void AddEvent(string state, float normalizedTime, string method)
        {
            var found = m_Layers.ConvertAll(l => l.Find(state)).Find(st => st != null) ?? throw new ArgumentException($"Animator of {name} has no state {state}");
            found.events.Add((normalizedTime, method));
        }

        /// <summary>Re-enabled after running before: back to the default states, parameters cleared (as Unity rebinds).</summary>
        internal override void OnRunning(bool running)
        {
            if (running && m_RanBefore)
            {
                m_Layers.ForEach(layer => layer.current = layer.next = null);
                m_Parameters.Clear();
                m_Triggers.Clear();
            }
            m_RanBefore |= running;
        }

        // ---- the scripts' calls ----

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var state = ShortName(stateName);
            int index = layer >= 0 ? layer : m_Layers.FindIndex(l => l.Find(state) != null);
            var found = index >= 0 && index < m_Layers.Count ? m_Layers[index].Find(state) : null;
            if (found == null)
            {
                Debug.LogWarning($"Animator.GotoState: State could not be found ({stateName}) on {name}");
                return;
            }
            var l = m_Layers[index];
            if (!float.IsNegativeInfinity(normalizedTime) || l.Current != found || l.next != null) l.Enter(found, Math.Max(0f, normalizedTime));
        }

        /// <summary>
        /// Parameters need no declaring here: an unknown name reads as 0 (false) and setting one
        /// creates it, where Unity logs a warning that the parameter does not exist.
        /// </summary>
        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public bool GetBool(string name) => GetFloat(name) != 0f || m_Triggers.Contains(name);
        public void SetBool(string name, bool value) => m_Parameters[name] = value ? 1f : 0f;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public void SetTrigger(string name) => m_Triggers.Add(name);
        private Layer LayerAt(int index) => index >= 0 && index < m_Layers.Count ? m_Layers[index] : null;

        /// <summary>Layers are not blended, so a weight changes nothing.</summary>
        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

        /// <summary>During a transition the current state is still the one it leaves, as in Unity.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var layer = LayerAt(layerIndex);
            var state = layer?.Current;
            return state == null ? default : new AnimatorStateInfo { m_Name = state.name, normalizedTime = layer.time };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            var layer = LayerAt(layerIndex);
            return layer?.next == null ? default
                : new AnimatorTransitionInfo { m_From = layer.current.name, m_To = layer.next.name };
        }

        // ---- the frame ----

        internal void Advance()
        {
            float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            for (int i = 0; i < m_Layers.Count && !m_Destroyed; i++)
            {
                Tick(m_Layers[i], dt);
            }
        }

        private static float Rate(State state, float dt) => dt / Math.Max(state.length, 1e-4f);

        private void Tick(Layer layer, float dt)
        {
            var state = layer.Current;
            if (state == null) return;
            float before = layer.time;
            layer.time += Rate(state, dt);
            if (layer.next != null)
            {
                // the state it goes to plays along (its events too) until the transition's duration is over
                var (to, nextBefore, first) = (layer.next, layer.nextTime, layer.nextEntered);
                layer.nextEntered = false;
                layer.nextTime += Rate(to, dt);
                layer.elapsed += dt;
                if (layer.elapsed >= layer.duration) (layer.current, layer.time, layer.next, layer.entered) = (to, layer.nextTime, null, false);
                Fire(to, nextBefore, layer.nextTime, first);
                return;
            }
            bool inclusive = layer.entered;
            layer.entered = false;
            Fire(state, before, layer.time, inclusive);
            if (layer.current == state && layer.next == null && !m_Destroyed) FollowTransitions(layer);
        }

        /// <summary>Calls the events of the state whose time lies in (from, to] ([from, to] on the state's first frame).</summary>
        private void Fire(State state, float from, float to, bool inclusive)
        {
            foreach (var (time, method) in state.events.ToArray())
            {
                if ((inclusive ? time >= from : time > from) && time <= to && !m_Destroyed && !Engine.SendToObject(m_GameObject, method, null))
                {
                    Debug.LogError($"AnimationEvent '{method}' on state '{state.name}' has no receiver!");
                }
            }
        }

        private void FollowTransitions(Layer layer)
        {
            foreach (var t in layer.transitions)
            {
                bool any = t.from == "Any";
                var to = layer.Find(t.to);
                if ((any ? t.to == layer.current.name : t.from != layer.current.name) || to == null || !Holds(t.condition, layer, any)) continue;
                if (t.duration <= 0f) layer.Enter(to, 0f);
                else (layer.next, layer.nextTime, layer.elapsed, layer.duration, layer.nextEntered) = (to, 0f, 0f, t.duration, true);
                return;
            }
        }

        /// <summary>"param" (bool true or trigger set, which it uses up), "!param", or none: the state's end (normalized
        /// time 1).</summary>
        private bool Holds(string condition, Layer layer, bool any)
        {
            if (string.IsNullOrEmpty(condition)) return !any && layer.time >= 1f;
            if (condition.StartsWith("!", StringComparison.Ordinal)) return !GetBool(condition.Substring(1).Trim());
            return m_Triggers.Remove(condition) || GetFloat(condition) != 0f;
        }
    }
}
