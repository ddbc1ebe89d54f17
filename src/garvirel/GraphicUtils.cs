/*
 * Fades colour properties on a set of materials toward targets over a duration. LerpColor wraps a
 * single property into the array form. LerpRoutine reads every start colour once, then Apply
 * blends each frame by elapsed time over duration. Stopping or disabling the runner leaves the
 * colours wherever the fade reached.
 */
using System.Collections;
using UnityEngine;

namespace garvirel
{
    /// <summary>
    /// Colour blends of material properties over time, run as a coroutine on the given behaviour.
    /// </summary>
    public static class GraphicUtils
    {
        public static void LerpColor(int propertyId, Color targetColor, float duration, MonoBehaviour coroutineRunner, Material[] materials)
        {
            LerpMultiColor(new[] { propertyId }, new[] { targetColor }, duration, coroutineRunner, materials);
        }

        /// <summary>
        /// Each property i of every material goes from its current colour to targetColors[i].
        /// </summary>
        public static void LerpMultiColor(int[] propertyIds, Color[] targetColors, float duration, MonoBehaviour coroutineRunner, Material[] materials)
        {
            coroutineRunner.StartCoroutine(LerpRoutine(propertyIds, targetColors, duration, materials));
        }

        private static IEnumerator LerpRoutine(int[] propertyIds, Color[] targetColors, float duration, Material[] materials)
        {
            // Row m and column p hold material m's start colour for property p. Each step blends
            // from these, not from the previous step's result.
            var startColors = new Color[materials.Length, propertyIds.Length];
            for (int m = 0; m < materials.Length; m++)
            {
                for (int p = 0; p < propertyIds.Length; p++)
                {
                    startColors[m, p] = materials[m].GetColor(propertyIds[p]);
                }
            }

            // With duration 0.5 and 0.2 s frames, the ratios are 0, 0.4 and 0.8, then the final 1.
            // A duration of 0 or less skips the loop and sets the targets at once.
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                Apply(propertyIds, startColors, targetColors, materials, t / duration);
                yield return null;
            }
            // Ends exactly on the targets.
            Apply(propertyIds, startColors, targetColors, materials, 1f);
        }

        private static void Apply(int[] propertyIds, Color[,] startColors, Color[] targetColors, Material[] materials, float ratio)
        {
            for (int m = 0; m < materials.Length; m++)
            {
                for (int p = 0; p < propertyIds.Length; p++)
                {
                    // targetColors is indexed by property alone, so every material gets the same
                    // target.
                    materials[m].SetColor(propertyIds[p], Color.Lerp(startColors[m, p], targetColors[p], ratio));
                }
            }
        }
    }
}
