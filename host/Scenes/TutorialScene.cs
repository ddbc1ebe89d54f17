// The host's builder of the 'Tutorial-Arctic' scene.
using UnityEngine;

namespace Host
{
    public static class TutorialScene
    {
        public static void Build()
        {
            Persistent.Ensure();
        }
    }
}
