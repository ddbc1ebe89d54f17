// Stand-in for the More Mountains Infinite Runner Engine asset's LoadingSceneManager (outside code): loads a scene,
// with the studio's form that also names the chapter to play and a call for when the scene is up.
using System;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class LoadingSceneManager : MonoBehaviour
    {
        /// <summary>
        /// The chapter named by the last load that named one.
        /// </summary>
        public static Chapter LoadingChapter { get; private set; }

        protected Action _onLoaded;

        public static void LoadScene(string sceneToLoad)
        {
            LoadScene(sceneToLoad, null, null);
        }

        /// <summary>
        /// Time runs again in the new scene. onLoaded runs in the first frame after the load, from a helper object that
        /// outlives the load.
        /// </summary>
        public static void LoadScene(string sceneToLoad, Action onLoaded, Chapter chapter)
        {
            if (chapter != null)
            {
                LoadingChapter = chapter;
            }
            Time.timeScale = 1f;
            if (onLoaded != null)
            {
                GameObject helper = new GameObject("LoadingSceneManager");
                DontDestroyOnLoad(helper);
                helper.AddComponent<LoadingSceneManager>()._onLoaded = onLoaded;
            }
            Engine.LoadScene(sceneToLoad);
        }

        protected virtual void Update()
        {
            Action onLoaded = _onLoaded;
            _onLoaded = null;
            Destroy(gameObject);
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }
}
