// The host's builder of the 'Debug' scene: the test coroutines (keys a and b) and the networked breakable land.
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Host
{
    public static class DebugScene
    {
        public static void Build()
        {
            CoroutineTest1 test1 = new GameObject("CoroutineTest1").AddComponent<CoroutineTest1>();
            test1.b = new GameObject("CoroutineTest2").AddComponent<CoroutineTest2>();

            // one local host: the land's server and its own client
            GameObject go = new GameObject("BreakLand", typeof(BoxCollider2D), typeof(NetworkIdentity));
            GameObject land = Label("land_breakable", "land", go.transform);
            Label("Particle_sq", "particles", go.transform);
            BreakLand breakLand = go.AddComponent<BreakLand>();

            // what a networked caller would do: an RPC from the server, or a change of the synced isOn
            Button("CallRpcSwitch").onClick.AddListener(() => breakLand.CallRpcSwitch(!land.activeSelf));
            Button("NetworkisOn").onClick.AddListener(() => breakLand.NetworkisOn = !breakLand.isOn);
        }

        // A child whose text stands in for its art, so the screen shows whether it is visible.
        private static GameObject Label(string name, string text, Transform parent)
        {
            GameObject go = SceneParts.Child(name, parent).gameObject;
            go.AddComponent<Text>().text = text;
            return go;
        }

        private static Button Button(string name)
        {
            return new GameObject(name).AddComponent<Button>();
        }
    }
}
