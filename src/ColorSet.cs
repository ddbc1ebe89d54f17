using UnityEngine;

/// <summary>
/// One colour of a stage's or theme's palette.
/// </summary>
[System.Serializable]
public class ColorSet
{
    public Color color;
}
