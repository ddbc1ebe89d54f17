/*
 * Asset holding per-stage display settings, created from the editor's asset menu; each UIStage
 * pairs a model prefab with a fog colour, a background gradient, a lock flag and colour sets.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[CreateAssetMenu(menuName = "UIStageAsset")]
public class UIStageAsset : ScriptableObject
{
    public UIStage[] stages;

    [System.Serializable]
    public class UIStage
    {
        public string name;
        public GameObject modelPrefab;
        public Color fogColor;
        public Gradient backGradient;
        public bool isLocked;
        public ColorSet[] ColorSets;
    }
}
