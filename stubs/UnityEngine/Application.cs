// Stand-in for Unity's UnityEngine.Application and Screen: a phone player; OpenURL prints the address.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this stub fixes persistentDataPath to the program's base folder and isPlaying
    /// to true, even outside play mode.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = 50;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string persistentDataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
        }
    }

    /// <summary>
    /// Fixed at 1080 by 1920 in this stub, whereas Unity reports the real screen or window size.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }
}
