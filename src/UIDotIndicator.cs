/*
 * A row of page dots for the chapter list. SetStages spawns and centres one dot per chapter,
 * SetIndex sets the bright dot at once, and MoveIndicator cross-fades the bright dot to a
 * neighbour. Unlock swaps a dot's lock sprite for the dot sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDotIndicator : MonoBehaviour
{
    public float ItemMargin = 40f;
    public GameObject DotPrefab;

    [Range(0f, 1f)]
    public float FadeAlpha = 0.3f;

    [Range(0f, 1f)]
    public float FadeTime = 0.4f;
    public RectTransform ownTransform;

    private UIDotComponent[] items;
    private bool isMoving;
    public int currIdx;
    
    public void SetStages(List<Chapter> chapterList)
    {
        int count = chapterList.Count;
        items = new UIDotComponent[count];
        // Centres the row, e.g. 5 dots with margin 40 span 160, so in a 400-wide rect the first
        // dot sits at (400 - 160) / 2 = 120.
        float startPos = (ownTransform.rect.width - ItemMargin * (count-1) ) / 2;
        for (int i = 0; i < count; i ++)
        {
            GameObject go = Instantiate(DotPrefab, ownTransform);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            UIDotComponent dot = go.GetComponent<UIDotComponent>();
            items[i] = dot;

            dot.SetImage(chapterList[i].isPurchased);            
            
            float posX = startPos + i * ItemMargin;
            rectTransform.anchoredPosition3D = new Vector3(posX, 0, 0);
            // currIdx must be set before SetStages for the right dot to start bright.
            if (i == currIdx)
                dot.SetAlpha(1f);
            else
                dot.SetAlpha(FadeAlpha);
        }
    }

    public void MoveIndicator(int targetIdx, bool isRight)
    {
        // Ignored while a fade runs or when the target is already current.
        if (isMoving || targetIdx == currIdx) return;
        StartCoroutine(FadeAnimation(targetIdx, isRight, FadeTime));
    }

    public void Unlock(int index)
    {
        Debug.Log("Unlock : " + index);
        items[index].SetImage(true);
    }

    public void SetIndex(int idx)
    {
        currIdx = idx;
        for (int i = 0; i < items.Length; i++)
        {
            if (i == currIdx)
                items[i].SetAlpha(1f);
            else
                items[i].SetAlpha(FadeAlpha);
        }
    }

    IEnumerator FadeAnimation(int targetIdx, bool isRight, float fadeTime)
    {
        isMoving = true;

        // The dot being left is taken as adjacent: one left of the target when moving right, one
        // right when moving left.
        int fadeIdx = -1;
        if (isRight)
            fadeIdx = targetIdx - 1;
        else
            fadeIdx = targetIdx + 1;

        for (float elapsedTime = 0f; elapsedTime < fadeTime; elapsedTime += Time.deltaTime)
        {
            // The eased amount goes from 0 to 1 - FadeAlpha. It is added to the target's alpha and
            // subtracted from 1 for the old dot, so with FadeAlpha 0.3 both dots move between 0.3
            // and 1.
            float easedAlpha = garvirel.Ease.EaseInCubic(elapsedTime, 0, 1 - FadeAlpha, fadeTime);

            items[targetIdx].SetAlpha(FadeAlpha + easedAlpha);
            items[fadeIdx].SetAlpha(1 - easedAlpha);
            yield return null;
        }

        // Exact end values are set here, because the loop stops just short of fadeTime.
        items[targetIdx].SetAlpha(1f);
        items[fadeIdx].SetAlpha(FadeAlpha);

        currIdx = targetIdx;

        isMoving = false;
    }

    
}
