// Stand-in for the More Mountains Infinite Runner Engine asset's GUIManager (outside code): shows and hides the run's
// screens.
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class GUIManager : Singleton<GUIManager>
    {
        [Header("Screens")]
        public GameObject InGameUIScreen;
        public GameObject PauseScreen;
        public GameObject GameOverScreen;
        public TextMeshProUGUI CountdownText;

        public virtual void SetPause(bool state)
        {
            if (PauseScreen != null)
            {
                PauseScreen.SetActive(state);
            }
        }

        public virtual void SetGameOverScreen(bool state)
        {
            if (GameOverScreen != null)
            {
                GameOverScreen.SetActive(state);
            }
        }

        /// <summary>
        /// Shows the countdown text, or hides it for null.
        /// </summary>
        public virtual void SetCountdownText(string text)
        {
            if (CountdownText != null)
            {
                CountdownText.gameObject.SetActive(text != null);
                CountdownText.text = text ?? "";
            }
        }
    }
}
