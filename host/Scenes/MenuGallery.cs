// The host's builder of the gallery overlay of main_runtime.
using UnityEngine;

namespace Host
{
    public static class MenuGallery
    {
        public static void Build()
        {
        }
    }
}
