// Stand-in for Unity's UnityEngine.Camera: finds the main camera; renders nothing.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (any == null)
                    {
                        any = camera;
                    }
                }
                return any;
            }
        }
    }
}
