// The host's builder of the shop overlay of main_runtime (store items, package panel, offer popups).
using UnityEngine;

namespace Host
{
    public static class MenuStore
    {
        public static void Build()
        {
        }
    }
}
