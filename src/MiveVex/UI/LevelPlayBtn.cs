/*
 * Starts a chapter from a collider-bearing button: it stores chapterID as the selected chapter,
 * then loads the scene named by sceneName and passes that selected chapter to LoadingSceneManager.
 */
using MovementEffects;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace MiveVex.UI
{
    /// <summary>
    /// 플레이 선택 버튼 클래스
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class LevelPlayBtn : MonoBehaviour
    {
        public int chapterID;
        public SceneField sceneName;
        
        public void GotoLevel()
        {
            // Must be set first, because GetSelectedChapter on the next line reads this id.
            GameDataManager.Instance.userData.selectChapterID = chapterID;
            LoadingSceneManager.LoadScene (sceneName.SceneName,null,GameDataManager.Instance.userData.GetSelectedChapter ());
        }
    }
}
