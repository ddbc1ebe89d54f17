// The host's builder of the ad box display and overlay, the free-play button and the ad balloon of main_runtime.
using UnityEngine;

namespace Host
{
    public static class MenuBoxes
    {
        public static void Build()
        {
        }
    }
}
