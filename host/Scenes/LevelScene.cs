// The host's builder of the 'Arctic' scene.
using UnityEngine;

namespace Host
{
    public static class LevelScene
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
