// A stand-in for the Unity engine: Animator parameters, the state last played and host-fed root motion.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        // Root motion of this frame; the host sets it.
        public Vector3 deltaPosition { get; set; }

        public string PlayedState { get; private set; }
        public int PlayedLayer { get; private set; }
        public float PlayedTime { get; private set; }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        // A trigger stays set (GetBool reads true) until something resets it.
        public void SetTrigger(string name) => bools[name] = true;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            PlayedState = stateName;
            PlayedLayer = layer;
            PlayedTime = normalizedTime;
        }
    }
}
