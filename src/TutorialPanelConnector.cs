/*
 * Activates the tutorial panel after a half-second delay and closes it on the first click of an
 * invisible button, which then runs the given action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using UnityEngine.UI;

public class TutorialPanelConnector : MonoBehaviour
{
    public Button InvisibleBtn;

    public void OpenPanel(System.Action onClickAction)
    {
        Timing.RunCoroutine(OpenAfter(0.5f));

        // The listener deactivates the panel and removes itself and all other listeners before
        // invoking, so the action runs once per OpenPanel.
        InvisibleBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            InvisibleBtn.onClick.RemoveAllListeners();
            onClickAction.Invoke();
        });
    }

    IEnumerator<float> OpenAfter(float delay)
    {
        yield return Timing.WaitForSeconds(delay);
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        InvisibleBtn.onClick.RemoveAllListeners();
    }
}
