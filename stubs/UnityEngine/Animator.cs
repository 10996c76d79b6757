// Plain stand-in for Unity's Animator: parameters and a current state. The host gives the states and
// their animation events; entering a state schedules its events, which call a method by name on
// every script of the animator's GameObject.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class State
        {
            public string name, repeatWhile;
            public (float time, string method)[] events;
            public float length => events.Length == 0 ? 0 : events.Max(e => e.time);
        }

        List<State> states = new List<State>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        State current;
        float stateTime;

        /// <summary>Stand-in only: the host gives a state and its animation events (seconds, method name). The first
        /// state given is the default one; a state with repeatWhile repeats its events while that float is not 0.</summary>
        public void AddState(string name, string repeatWhile, params (float time, string method)[] events)
        {
            states.Add(new State { name = name, repeatWhile = repeatWhile, events = events });
            if (current == null) current = states[0];
        }

        /// <summary>Stand-in only: the state the animator is in, for the host to show.</summary>
        public string state => current?.name;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value) Play(name);
        }

        public void SetTrigger(string name) => Play(name);

        public void Play(string stateName)
        {
            var next = states.FirstOrDefault(s => s.name == stateName);
            if (next == null || next == current) return;
            current = next;
            stateTime = 0;
        }

        internal void Step()
        {
            if (!enabled || current == null || current.events.Length == 0) return;
            if (current.repeatWhile != null && GetFloat(current.repeatWhile) == 0) return;
            float before = stateTime;
            stateTime += Time.deltaTime;
            State playing = current;
            foreach (var e in playing.events.Where(e => e.time > before && e.time <= stateTime))
                Engine.SendToAll(gameObject, e.method, null);
            if (current != playing || stateTime < playing.length) return;
            if (playing.repeatWhile != null) stateTime = 0;
            else { current = states[0]; stateTime = 0; }
        }
    }
}
