// Stand-in for Unity's UnityEngine.Display: one screen, the main one, always active.
namespace UnityEngine
{
    public class Display
    {
        public static Display[] displays = { new Display() };

        public static Display main
        {
            get { return displays[0]; }
        }

        public bool active
        {
            get { return true; }
        }

        public void Activate()
        {
        }
    }
}
