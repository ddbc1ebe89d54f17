// The host's builder of the 'Opening' scene: the opening animation's object with its OpeningController.
using UnityEngine;

namespace Host
{
    public static class OpeningScene
    {
        public static void Build()
        {
            Persistent.Ensure();
            GameObject opening = new GameObject("Opening");
            opening.AddComponent<Animator>();
            opening.AddComponent<OpeningController>();
        }
    }
}
