// The host's builder of the board and character overlays of main_runtime.
using UnityEngine;

namespace Host
{
    public static class MenuShops
    {
        public static void Build()
        {
        }

        /// <summary>The board and character prefabs that the data files name, or null.</summary>
        public static GameObject Prefab(string path)
        {
            return null;
        }
    }
}
