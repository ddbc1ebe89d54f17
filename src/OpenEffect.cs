/*
 * Plays a one-shot effect: Play stores a callback and activates the object, and OnCoveredLight
 * runs that callback, then hides the object two seconds later.
 */
using UnityEngine;
using System.Collections;
using System;

public class OpenEffect : MonoBehaviour
{
    Action callback;

    public void Play(Action callback)
    {
        if (gameObject.activeSelf)
        {
            // When already active, only the pending callback is replaced.
            this.callback = callback;
        }
        else
        {
            this.callback = callback;
            gameObject.SetActive(true);
        }
    }

    public void OnCoveredLight()
    {
        if (callback != null)
        {
            callback();
        }
        StartCoroutine(WaitSetActive());
    }

    IEnumerator WaitSetActive()
    {
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
    }


}
