using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The ad box model: its animator follows the box's progress (one trigger per ADBoxDisplay.Progress
/// name), its effects glow while the box is ready, and the opening animation calls back at its end.
/// </summary>
public class AdboxContainer : MonoBehaviour
{
    [Header("Model")]
    public Renderer UIRendererForScaling;
    public Animator BoxAnimator;

    [Header("Effects")]
    public GameObject[] CompletedFX = new GameObject[0];
    public GameObject[] OpeningFX = new GameObject[0];
    public float OpeningAnimTime = 1.5f;

    public void DisableFX()
    {
        SetFX(CompletedFX, false);
        SetFX(OpeningFX, false);
    }

    public void SetTrigger(ADBoxDisplay.Progress progress)
    {
        BoxAnimator.SetTrigger(progress.ToString());
        SetFX(CompletedFX, progress == ADBoxDisplay.Progress.Completed);
    }

    public void PlayOpeningAnim(Action onFinished)
    {
        StartCoroutine(OpeningAnim(onFinished));
    }

    private IEnumerator OpeningAnim(Action onFinished)
    {
        SetTrigger(ADBoxDisplay.Progress.Opening);
        SetFX(OpeningFX, true);
        yield return new WaitForSeconds(OpeningAnimTime);
        DisableFX();
        onFinished();
    }

    private static void SetFX(GameObject[] effects, bool isOn)
    {
        foreach (var fx in effects)
        {
            fx.SetActive(isOn);
        }
    }
}
