// The host's builder of the 'main_runtime' scene.
using UnityEngine;

namespace Host
{
    public static class MenuScene
    {
        public static void Build()
        {
            Persistent.Ensure();
        }

        public static GameObject Prefab(string path)
        {
            return null;
        }
    }
}
