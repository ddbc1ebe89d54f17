/*
 * Holds a board model's renderers and its particle object: it routes the colour renderers'
 * materials through ThemeManager's cache, tints the main renderer, and turns particles and colour
 * objects off.
 */
using UnityEngine;

public class Board : MonoBehaviour
{
    public int index;

    public string Name;

    public Renderer[] BoardColorRenderer;
    public MeshRenderer BoardRenderer;

    public GameObject ParticleObject;

    public void SetRuntimeMaterials()
    {
        for (int i = 0; i < BoardColorRenderer.Length; i++)
        {
            var r = BoardColorRenderer[i];

            if (r == null)
            {
                continue;
            }

            // sharedMaterials returns a copy of the array, so the replaced entries only take
            // effect once the array is assigned back below.
            var mats = r.sharedMaterials;
            for (int j = 0; j < mats.Length; j++)
            {
                mats[j] = ThemeManager.RuntimeMaterialCache(mats[j]);
            }
            r.sharedMaterials = mats;
        }
    }

    public void SetTintColor(Color tintColor)
    {
        // Reading .material gives this renderer its own material instance, so the tint does not
        // reach other boards that share the material.
        BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, tintColor);
    }

    public void ParticleOff()
    {
        if (ParticleObject)
        {
            ParticleObject.SetActive(false);
        }

        if (BoardColorRenderer != null)
        {
            for (int i = 0; i < BoardColorRenderer.Length; i++)
            {
                // Null entries are skipped, as in SetRuntimeMaterials.
                if (BoardColorRenderer[i] != null)
                {
                    BoardColorRenderer[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
