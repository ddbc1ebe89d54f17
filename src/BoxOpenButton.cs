/*
 * Turns the ad box display into a button whose fill image, badge and timer text follow the box
 * state, and which asks GameDataManager to open the box. Each frame it rebuilds the model when the
 * current box object has changed, lets the base class update the countdown, then copies percent
 * into the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using MoreMountains.Tools;
using MiveVex;
using SimpleUI.ThreeD;
using System;

public class BoxOpenButton : ADBoxDisplay
{
    public Image ProgressImage;
    public Image BadgeImage;

    public Color CompleteColor;
    public Color ProgressColor;
    public Sprite CompleteSprite;
    public Sprite NewBoxSprite;

    private AdBox _lastAdsBox;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update ()
    {
        // Reference comparison: a new box object, or the box becoming null, rebuilds the model and
        // state before the base update runs.
        if(_lastAdsBox != GameDataManager.Instance.CurrentAdBox)
        {
            CreateCurrentAdBox();
        }

        base.Update();

        if(currProgress == Progress.Progressing)
        {
            ProgressImage.fillAmount = percent;
        }

        // Stored last so the next frame compares against the box seen now.
        _lastAdsBox = GameDataManager.Instance.CurrentAdBox;
    }

    public void OpenInventory()
    {
        // Success goes to OpenRewardPopup and failure to FailPopup, and neither changes this
        // display.
        GameDataManager.Instance.OpenAdBox(OpenRewardPopup, FailPopup);
    }

    private void OpenRewardPopup(AdBoxReward reward)
    {
        // AD Box는 이제 더이상 Main에서 리워드를 보여주지 않는다
    }

    private void FailPopup(string error)
    {

    }

    protected override void Switch(Progress newProgress)
    {
        base.Switch(newProgress);
        switch (newProgress)
        {
            case Progress.New:
                ProgressImage.enabled = false;
                BadgeImage.enabled = true;
                BadgeImage.sprite = NewBoxSprite;
                TimeText.enabled = false;
                break;
            case Progress.Progressing:
                ProgressImage.enabled = true;
                ProgressImage.color = ProgressColor;
                BadgeImage.enabled = false;
                TimeText.enabled = true;
                break;
            case Progress.Completed:
                ProgressImage.enabled = true;
                ProgressImage.color = CompleteColor;
                ProgressImage.fillAmount = 1f;
                BadgeImage.enabled = true;
                BadgeImage.sprite = CompleteSprite;
                TimeText.enabled = false;
                break;
            case Progress.Empty:
                // Hiding the object stops Update; the inherited OnEnable rebuilds the state when
                // it is shown again.
                gameObject.SetActive(false);
                ProgressImage.enabled = false;
                BadgeImage.enabled = false;
                TimeText.enabled = false;
                break;
        }
    }
}
