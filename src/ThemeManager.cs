using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The running theme: how often each item appears in a run, and the colour sets of the
/// acrobatic swipes (left, right, up, then down as the last).
/// </summary>
public class ThemeManager : Singleton<ThemeManager>
{
    [Serializable]
    public class ItemAsset
    {
        public float ArtifactPercent = GlobalProperties.artifactPercent;
        public float MagnetPercent = GlobalProperties.magnetPercent;
        public float HeartPercent = GlobalProperties.heartPercent;
        public float FlyPercent = GlobalProperties.flyPercent;
        public float AdBoxPercent = GlobalProperties.adBoxPercent;
    }

    [Serializable]
    public class Theme
    {
        public ItemAsset itemAsset = new ItemAsset();
        public Color[] colors = { new Color(1f, 0.2f, 0.4f, 1f), new Color(0.2f, 0.6f, 1f, 1f), new Color(1f, 0.85f, 0.2f, 1f), new Color(0.3f, 0.9f, 0.5f, 1f) };
    }

    [Header("Theme")]
    public Theme theme = new Theme();
    public ColorSet[] runtimeColorSets;

    private static readonly Dictionary<Material, Material> _materialCache = new Dictionary<Material, Material>();

    protected override void Awake()
    {
        base.Awake();
        runtimeColorSets = new ColorSet[theme.colors.Length];
        for (int i = 0; i < theme.colors.Length; i++)
        {
            runtimeColorSets[i] = new ColorSet { color = theme.colors[i] };
        }
    }

    /// <summary>
    /// One runtime copy per source material, so theme colour changes never touch the shared asset.
    /// </summary>
    public static Material RuntimeMaterialCache(Material source)
    {
        if (!_materialCache.TryGetValue(source, out Material copy) || copy == null)
        {
            copy = new Material(source);
            _materialCache[source] = copy;
        }
        return copy;
    }
}
