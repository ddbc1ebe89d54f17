// The host's builder of the level scenes' pause, game-over, in-run gallery and reward canvases and the rank overlay.
using UnityEngine;

namespace Host
{
    public static class LevelScreens
    {
        public static void Build()
        {
        }
    }
}
