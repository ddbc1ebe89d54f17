// The host's builder of the board and character overlays of main_runtime.
using UnityEngine;

namespace Host
{
    public static class MenuShops
    {
        public static void Build()
        {
        }
    }
}
