// The host's scene table: for each scene name the game loads, a builder that makes the objects its scripts expect.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Scenes
    {
        public const string FirstScene = "main_runtime";

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
        {
            { "main_runtime", MenuScene.Build },
            { "Opening", OpeningScene.Build },
            { "Arctic", LevelScene.Build },
            { "Tutorial-Arctic", TutorialScene.Build },
            { "Debug", DebugScene.Build },
        };

        public static void Build(string name)
        {
            if (builders.TryGetValue(name, out Action build))
            {
                build();
            }
            else
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the host's scene table");
            }
        }
    }

    /// <summary>The managers that the first scene makes and that live on (DontDestroyOnLoad).</summary>
    public static class Persistent
    {
        public static void Ensure()
        {
            Make<GameDataManager>();
            Make<MiveVex.AdManager>();
            Make<LanguageManager>();
            Make<MoreMountains.InfiniteRunnerEngine.SoundManager>();
        }

        private static void Make<T>() where T : Component
        {
            if (Object.FindObjectOfType<T>() == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                go.AddComponent<T>();
                Object.DontDestroyOnLoad(go);
            }
        }
    }

    /// <summary>The host's prefab table: the prefab paths that the data files and scripts name.</summary>
    public static class Prefabs
    {
        private static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
        // each scene's file builds the prefabs that its scripts and data name, or returns null
        private static readonly Func<string, GameObject>[] providers = { MenuShops.Prefab, MenuScene.Prefab, LevelScene.Prefab };

        public static void Clear()
        {
            made.Clear();
        }

        public static GameObject Get(string path)
        {
            if (!made.TryGetValue(path, out GameObject prefab) || prefab == null)
            {
                foreach (Func<string, GameObject> provider in providers)
                {
                    prefab = prefab ?? provider(path);
                }
                if (prefab == null)
                {
                    return null;
                }
                made[path] = prefab;
            }
            return prefab;
        }
    }
}
