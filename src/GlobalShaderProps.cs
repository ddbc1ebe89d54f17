using UnityEngine;

/// <summary>
/// Shader property ids shared by the menu background, the fog and the board materials.
/// </summary>
public static class GlobalShaderProps
{
    public static readonly int TintColor = Shader.PropertyToID("_TintColor");
    public static readonly int Brightness = Shader.PropertyToID("_Brightness");
    public static readonly int TopColor = Shader.PropertyToID("_TopColor");
    public static readonly int BottomColor = Shader.PropertyToID("_BottomColor");
    public static readonly int FogColor = Shader.PropertyToID("_FogColor");
}
