// Stand-in for the More Mountains Infinite Runner Engine asset's GameManager (outside code): the run's status, pause
// and resume.
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class GameManager : Singleton<GameManager>
    {
        public enum GameStatus
        {
            BeforeGameStart,
            GameInProgress,
            GameOver
        }

        /// <summary>
        /// Whole seconds counted down, in real time, before play resumes.
        /// </summary>
        [Header("Pause")]
        public int UnPauseCountdownSeconds = 3;

        public GameStatus Status { get; protected set; }
        public bool Paused { get; protected set; }

        public virtual void SetStatus(GameStatus newStatus)
        {
            Status = newStatus;
        }

        /// <summary>
        /// Pausing stops time and shows the pause screen; the status stays as it was, so spawners keep their place.
        /// </summary>
        public virtual void Pause()
        {
            if (Paused)
            {
                return;
            }
            Paused = true;
            Time.timeScale = 0f;
            GUIManager.Instance.SetPause(true);
        }

        public virtual void UnPauseByCountdown()
        {
            if (!Paused)
            {
                return;
            }
            GUIManager.Instance.SetPause(false);
            StartCoroutine(CountdownThenUnPause());
        }

        protected virtual IEnumerator CountdownThenUnPause()
        {
            for (int second = UnPauseCountdownSeconds; second > 0; second--)
            {
                GUIManager.Instance.SetCountdownText(second.ToString());
                yield return new WaitForSecondsRealtime(1f);
            }
            GUIManager.Instance.SetCountdownText(null);
            Time.timeScale = 1f;
            Paused = false;
        }
    }
}
