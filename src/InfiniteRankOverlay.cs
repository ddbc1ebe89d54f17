/*
 * Fills a weekly leaderboard panel from a GameDataManager leaderboard response. The callback
 * blanks the six rank rows and the player's score, restarts a once-per-second countdown to the
 * week's end, then fills the rows from one of two response layouts. SetRankListItem formats each
 * row. When a row's userId equals the response's userID, it marks that row as the player's and
 * writes their score; otherwise MyScoreText stays "-". OnDestroy stops the countdown.
 */
using JsonFx.Json;
using MiveVex;
using MovementEffects;
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;

public class InfiniteRankOverlay : MonoBehaviour
{
	public TextMeshProUGUI MyRankText;
	public TextMeshProUGUI MyScoreText;
	public RankListItem[] RankListItems;
    public TextMeshProUGUI TimeText;

    private long endDate;
    private CoroutineHandle handler;

    public void SetRankData()
	{
		Singleton<GameDataManager>.Instance.GetInfinityLeaderboard((scriptData) =>
		{
			// A missing scoreExist flag counts as false and selects the second layout.
			bool scoreExist = scriptData.GetBoolean("scoreExist") ?? false;

            string userID = scriptData.GetString("userID");

            //reset
            this.RankListItems[0].SetText("-", "-", "-", false);
            this.RankListItems[1].SetText("-", "-", "-", false);
			this.RankListItems[2].SetText("-", "-", "-", false);
			this.RankListItems[3].SetText("-", "-", "-", false);
			this.RankListItems[4].SetText("-", "-", "-", false);
			this.RankListItems[5].SetText("-", "-", "-", false);
			this.MyScoreText.text = "-";

            // A missing weekCount or weekEnd becomes 0 and is passed to the countdown as is.
            int weekCount = scriptData.GetInt("weekCount") ?? 0;
            long endDateTime = scriptData.GetLong("weekEnd") ?? 0;
            
            // The countdown of an earlier call is stopped, so OnDestroy stops the only one left.
            Timing.KillCoroutines(this.handler);
            this.handler = Timing.RunCoroutine(this.printRemainTime(weekCount, endDateTime));

            TimeText.gameObject.SetActive(true);

            //scoreExist -> data에서, scoreExist == false -> 이벤트에서
            if (scoreExist)
            {
                List<GSData> topRankerDataList = scriptData.GetGSData("data").GetGSDataList("first");

                int index = 0;
                if (topRankerDataList != null)
                {
                    foreach(GSData topRankerData in topRankerDataList) {
                        SetRankListItem(this.RankListItems[index], topRankerData, userID);
                        index++;
                    }
                }

                List<GSData> dataList = scriptData.GetGSData("data").GetGSDataList("data");
                foreach (GSData data in dataList)
                {
                    int rank = data.GetInt("rank") ?? 0;
                    // After the top rankers, only entries ranked above 3 fill the next rows, up to
                    // row 5. With three top rankers and ranks 2, 4, 5, 6 and 7, rank 2 is skipped,
                    // ranks 4 to 6 take rows 3 to 5, and rank 7 is dropped.
                    if ((rank > 3) && (index <= 5))
                    {
                        SetRankListItem(this.RankListItems[index], data, userID);
                        index++;
                    }
                }
            }
            else
            {
                // This layout fills the top-ranker rows the same way. It then takes row 3 from the
                // first entry of top3And100's data list and row 4 from the first entry of
                // thousand's data list, and a row stays at "-" when its list is empty.
                List<GSData> topRankerDataList = scriptData.GetGSData("data").GetGSData("top3And100").GetGSDataList("first");

                int index = 0;
                if (topRankerDataList != null)
                {
                    foreach (GSData topRankerData in topRankerDataList)
                    {
                        SetRankListItem(this.RankListItems[index], topRankerData, userID);
                        index++;
                    }
                }

                List<GSData> dataList100th = scriptData.GetGSData("data").GetGSData("top3And100").GetGSDataList("data");
                if (dataList100th.Count != 0)
                {
                    SetRankListItem(this.RankListItems[3], dataList100th[0], userID);
                }

                List<GSData> dataList1001th = scriptData.GetGSData("data").GetGSData("thousand").GetGSDataList("data");
                if (dataList1001th.Count != 0)
                {
                    SetRankListItem(this.RankListItems[4], dataList1001th[0], userID);
                }

                List<GSData> dataListLast = scriptData.GetGSData("data").GetGSData("thousand").GetGSDataList("data");
                if (dataListLast.Count != 0)
                {
                    SetRankListItem(this.RankListItems[5], dataListLast[0], userID);
                }
            }
		});
	}

    public void OnDestroy()
    {
        // Ends the endless printRemainTime loop started by the last SetRankData call.
        Timing.KillCoroutines(this.handler);
    }

    IEnumerator<float> printRemainTime(int weekCount, long endDateTime)
    {
        while (true)
        {
            // Redrawn every second so the remaining-time text keeps moving, e.g. "WEEK 3 ( ... )"
            // with the time from GetRemainTimeAndDays.
            this.TimeText.text = string.Format("WEEK {0} ( {1} )", weekCount, MiveVexUtil.GetRemainTimeAndDays(endDateTime));
            yield return Timing.WaitForSeconds(1f);
        }
    }

    private string GetUsername(GSData data)
    {
        string username = data.GetString("userName");

        // An empty userName falls back to "Guest" plus the first four characters of userId, so
        // userId "a1b2c3" shows as "Guesta1b2".
        if (username == "")
        {
            string userId = data.GetString("userId");

            return "Guest" + userId.Substring(0, 4);
        }

        return username;
    }

    private void SetRankListItem(RankListItem listItem, GSData data, string userID)
	{
		// A missing rank or score shows as 0.
		int? rank = data.GetInt("rank") ?? 0;
		string username = GetUsername(data);
		int? score = data.GetInt("score") ?? 0;
		bool isPlayerData = false;
		if (userID == data.GetString("userId"))
		{
			isPlayerData = true;
			this.MyScoreText.text = MiveVexUtil.NumericFormatCommaString(score ?? 0);
		}

		listItem.SetText(MiveVexUtil.NumericFormatCommaString(rank ?? 0), username, MiveVexUtil.NumericFormatCommaString(score ?? 0), isPlayerData);
	}

	private void Update()
	{
		if (TimeText)
		{
            long nowDateTime = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
		}
	}
}
