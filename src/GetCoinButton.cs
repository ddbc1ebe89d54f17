/*
 * Runs a repeating coin reward timer. Update counts elapsedTime up while the wait button shows a
 * fill and the remaining time, and ChangeButton swaps to the reward button once WaitSecond has
 * passed. GetCoin adds CoinMount coins through dataManager, refreshes TopStatusUI and restarts the
 * wait, which resets elapsedTime to zero.
 */
using MiveVex;
using SoftCore.Hashed;
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GetCoinButton : DataManagerAccessClassParent
{
    [Range(0, 50000)]
    public int CoinMount = 10000;

    [Range(1, 86400)]
    public int WaitSecond = 1;

    public TopStatus TopStatusUI;

    public GameObject WaitButton;
    public GameObject RewardButton;

    public Image WaitProgressImage;

    public TextMeshProUGUI WaitCoinText;
    public TextMeshProUGUI WaitTimeText;

    public TextMeshProUGUI RewardCoinText;

    private bool isWaiting = true;
    private float elapsedTime;

    private StringBuilder timeStrBuilder;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        timeStrBuilder = new StringBuilder();

        string coin = CoinMount.ToString();
        this.WaitCoinText.text = coin;
        this.RewardCoinText.text = coin;

        // The wait restarts from zero each time this component starts.
        ChangeButton(true);
    }

    private void Update()
    {
        if (this.isWaiting)
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime >= WaitSecond)
            {
                ChangeButton(false);
            }
            else
            {
                // The fill runs from 0 to 1; with WaitSecond 60 and 15 seconds elapsed it is 0.25.
                WaitProgressImage.fillAmount = elapsedTime / WaitSecond;

                float remainSecond = WaitSecond - elapsedTime;
                // Remaining time is split by truncation: 3725.4 seconds gives hour 1, a 125.4
                // remainder, min 2 and sec 5, shown as 01:02:05.
                int hour = (int)(remainSecond / 3600f);
                float reHour = remainSecond % 3600f;
                int min = (int)(reHour / 60f);
                int sec = (int)(reHour % 60f);
                timeStrBuilder.AppendFormat("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);

                string remainTime = timeStrBuilder.ToString();
                WaitTimeText.text = remainTime;
                // The builder is emptied after each use, so the next frame appends onto an empty
                // buffer.
                timeStrBuilder.Remove(0, remainTime.Length);
            }
        }
    }

    private void ChangeButton(bool isWaiting)
    {
        if (isWaiting)
        {
            this.WaitButton.SetActive(true);
            this.RewardButton.SetActive(false);
            this.isWaiting = isWaiting;
            this.elapsedTime = 0f;
        }
        else
        {
            this.WaitButton.SetActive(false);
            this.RewardButton.SetActive(true);
            this.isWaiting = isWaiting;
        }
    }

    public void GetCoin()
    {
        dataManager.AddCoinByTest(CoinMount);
        this.TopStatusUI.UpdateUI();

        ChangeButton(true);
    }
}
