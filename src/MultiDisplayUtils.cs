using UnityEngine;

public class MultiDisplayUtils : MonoBehaviour
{
    // Returns true if the app has multiple active displays, and false if there is only one active display.
    public static bool IsMultiDisplay()
    {
        if (Display.displays.Length == 1)
        {
            return false;
        }
        // Index 0 is the primary display; only an active display beyond it counts as
        // multi-display.
        for (int i = 1; i < Display.displays.Length; i++)
        {
            if (Display.displays[i].active)
            {
                return true;
            }
        }
        return false;
    }
}
