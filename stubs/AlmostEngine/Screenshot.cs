// Stand-in for Almost Engine's "Ultimate Screenshot Creator" (AlmostEngine.Screenshot): takes no screenshots.
using System.Collections.Generic;
using UnityEngine;

namespace AlmostEngine.Screenshot
{
    public class ScreenshotManager : MonoBehaviour
    {
        public ScreenshotConfig m_Config = new ScreenshotConfig();
    }

    public class ScreenshotConfig
    {
        public List<ScreenshotResolution> m_Resolutions = new List<ScreenshotResolution> { new ScreenshotResolution() };

        public ScreenshotResolution GetFirstActiveResolution()
        {
            return m_Resolutions.Find(resolution => resolution.m_Active);
        }
    }

    public class ScreenshotResolution
    {
        public bool m_Active = true;
        /// <summary>
        /// The last capture; stays null since nothing is captured.
        /// </summary>
        public Texture2D m_Texture;
    }
}
