/*
 * Serializable holder of a scene asset reference and its name. It exposes the name read-only and
 * converts implicitly to string so it can go wherever a scene name is expected.
 */
using System;
using MovementEffects;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace MiveVex.UI
{
    [Serializable]
    public class SceneField
    {
        [SerializeField] private UnityEngine.Object m_SceneAsset;
        [SerializeField] private string m_SceneName = "";
        public string SceneName
        {
            get { return m_SceneName; }
        }

        // makes it work with the existing Unity methods (LoadLevel/LoadScene)
        public static implicit operator string(SceneField sceneField)
        {
            // Reads SceneName from the instance, so converting a null SceneField throws.
            return sceneField.SceneName;
        }
    }
}
