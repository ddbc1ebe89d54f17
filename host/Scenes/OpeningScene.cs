// The host's builder of the 'Opening' scene.
using UnityEngine;

namespace Host
{
    public static class OpeningScene
    {
        public static void Build()
        {
            Persistent.Ensure();
        }
    }
}
