/*
 * Shows the current ad box from GameDataManager as a 3D model with a countdown. CreateCurrentAdBox
 * runs on enable. It builds the model for the box type and picks Empty, Progressing or Completed
 * from the end date. Update then polls each frame: it switches to Empty when the box is gone, to
 * Completed when the end date passes, and otherwise refreshes percent and the time text. Every
 * change goes through Switch, which also passes the state on to the model.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using MoreMountains.Tools;
using MiveVex;
using SimpleUI.ThreeD;

public class ADBoxDisplay : MonoBehaviour
{
    public enum Progress
    {
        New,
        Progressing,
        Completed,
        Empty,
        Opening,
    }
    protected Progress currProgress;
    protected AdboxContainer currAdboxModel;

    public CanvasMeshElement ModelViewer;
    public Transform ModelContainer;
    public TextMeshProUGUI TimeText;

    public GameObject[] BoxPrefabs;
    protected GameObject currentSelectedBoxObject;
    protected float percent;

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        CreateCurrentAdBox();
    }

    protected void CreateCurrentAdBox()
    {
        AdBox adbox = GameDataManager.Instance.CurrentAdBox;
        long currTime = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
        if (adbox == null)
        {
            DestroyCurrentSelectedBox();
            Switch(Progress.Empty);
        }
        else
        {
            // An end date at or before now counts as finished, so a box whose time ran out while
            // this was disabled shows Completed at once.
            if (adbox.endDate <= currTime)
            {
                CreateCurrentSelectedBox(adbox.type);
                Switch(Progress.Completed);
            }
            else
            {
                CreateCurrentSelectedBox(adbox.type);
                Switch(Progress.Progressing);
            }
        }
    }

    protected virtual void Update()
    {
        AdBox adbox = GameDataManager.Instance.CurrentAdBox;

        // With no box, Empty and Opening are left as they are, so the switch to Empty happens once
        // rather than every frame.
        if (adbox == null && currProgress != Progress.Empty && currProgress != Progress.Opening)
        {
            Switch(Progress.Empty);
        }
        else if (adbox != null && currProgress == Progress.Progressing)
        {
            long endTime = GameDataManager.Instance.CurrentAdBox.endDate;
            long nowTime = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);

            if (endTime <= nowTime)
            {
                Switch(Progress.Completed);
            }
            else
            {
                long remainTime = endTime - nowTime;
                long totalTime = 0;

                // Total duration in milliseconds by type; any type other than the three named
                // falls back to six hours.
                if (GameDataManager.Instance.CurrentAdBox.type == (int)AdBox.AdBoxType.Min5)// 5m
                    totalTime = 300000;
                else if (GameDataManager.Instance.CurrentAdBox.type == (int)AdBox.AdBoxType.Min30)// 30m
                    totalTime = 1800000;
                else if (GameDataManager.Instance.CurrentAdBox.type == (int)AdBox.AdBoxType.Min120)// 2H
                    totalTime = 7200000;
                else// 6H
                    totalTime = 21600000;

                // Example: a Min5 box with 60000 ms left gives 1 - 60000/300000 = 0.8, and the
                // text below reads 00:01:00. Hours ignore whole days, which the longest six-hour
                // total never reaches.
                percent = 1f - (remainTime / (float)totalTime);

                TimeSpan timeSpan = TimeSpan.FromMilliseconds(remainTime);
                TimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
     }

    protected virtual GameObject CreateCurrentSelectedBox(int type)
    {
        DestroyCurrentSelectedBox();
        // The box type is used directly as an index, so it must lie within BoxPrefabs or this
        // throws.
        currentSelectedBoxObject = Instantiate(BoxPrefabs[type], ModelContainer);
        Transform t = currentSelectedBoxObject.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        currAdboxModel = currentSelectedBoxObject.GetComponent<AdboxContainer>();
        currAdboxModel.DisableFX();

        // Set viewer
        ModelViewer.rendererToScale = new Renderer[1];
        ModelViewer.rendererToScale[0] = currAdboxModel.UIRendererForScaling;
        ModelViewer.ScaleRenderer(1f);
        return currentSelectedBoxObject;
    }

    protected void DestroyCurrentSelectedBox()
    {
        if (currentSelectedBoxObject != null)
        {
            // Hidden first because Destroy only takes effect at the end of the frame.
            currentSelectedBoxObject.gameObject.SetActive(false);
            Destroy(currentSelectedBoxObject);
        }
    }

    protected virtual void Switch(Progress newProgress)
    {
        currProgress = newProgress;
        if(currAdboxModel)
        {
            currAdboxModel.SetTrigger(newProgress);
        }
    }
}
