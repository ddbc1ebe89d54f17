// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo: keeps its parameters; every state lasts one second.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly float time;

        internal AnimatorStateInfo(float normalizedTime)
        {
            time = normalizedTime;
        }

        public float normalizedTime
        {
            get { return time; }
        }
    }

    public class Animator : Behaviour
    {
        private const float StateLength = 1f;

        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, int> ints = new Dictionary<int, int>();
        // Bools and triggers share one table, as in Unity; a trigger stays set until ResetTrigger.
        private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private float stateStart;
        private int owner;

        public Animator()
        {
            owner = GetInstanceID();
            stateStart = Time.time;
        }

        // FNV-1a: the same name gives the same id in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        // A copy made by Instantiate starts over with default parameters.
        private void Own()
        {
            if (owner != GetInstanceID())
            {
                floats = new Dictionary<int, float>();
                ints = new Dictionary<int, int>();
                bools = new Dictionary<int, bool>();
                stateStart = Time.time;
                owner = GetInstanceID();
            }
        }

        // A trigger or a changed bool or int starts a new state.
        private void NewState()
        {
            stateStart = Time.time;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            Own();
            bools[id] = true;
            NewState();
        }

        public void ResetTrigger(string name)
        {
            Own();
            bools[StringToHash(name)] = false;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            Own();
            if (GetBool(id) != value)
            {
                NewState();
            }
            bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            Own();
            bool value;
            // A parameter that was never set reads as false here, and any Set call adds it. Unity
            // instead warns when the controller has no parameter of that name.
            return bools.TryGetValue(id, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            Own();
            if (GetInteger(id) != value)
            {
                NewState();
            }
            ints[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            Own();
            int value;
            return ints.TryGetValue(id, out value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            Own();
            floats[StringToHash(name)] = value;
        }

        public float GetFloat(string name)
        {
            Own();
            float value;
            return floats.TryGetValue(StringToHash(name), out value) ? value : 0f;
        }

        // normalizedTime grows from 0 by one per second of game time since the state began.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Own();
            // The layerIndex is ignored, so every layer reports this one state; Unity keeps a
            // separate state for each layer.
            return new AnimatorStateInfo((Time.time - stateStart) / StateLength);
        }
    }
}
