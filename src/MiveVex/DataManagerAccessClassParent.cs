/*
 * A base for components that need game data: Awake stores the GameDataManager singleton when it
 * exists, otherwise the SceneTestGameDataManager instance.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex
{
    public class DataManagerAccessClassParent : MonoBehaviour
    {
        protected DataManagerBase dataManager;

        protected virtual void Awake()
        {
            if (Singleton<GameDataManager>.IsExist())
                dataManager = Singleton<GameDataManager>.Instance;
            else
                dataManager = Singleton<SceneTestGameDataManager>.Instance;
        }
    }
}
