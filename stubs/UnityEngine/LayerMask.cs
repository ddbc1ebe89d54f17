// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers, with the project's fixed layer table.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the layers the game's code names.
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground", "player", "Penguin", "Line Run",
        };

        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask result;
            result.mask = intVal;
            return result;
        }

        // -1 for a name not in the table.
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }
}
