/*
 * Holds the chapter list and answers ID lookups and aggregate progress queries over it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterData
{
	public float version;
	public List<Chapter> chapterList;

	public Chapter GetChapterByID(int chapterID)
	{
		for (int i = 0; i < chapterList.Count; i++)
		{
			if (chapterList[i].chapterID == chapterID)
			{
				return chapterList[i];
			}
		}
		return null;
	}

	public int GetUIOrderIndexByID(int chapterID)
	{
		for (int i = 0; i < chapterList.Count; i++)
		{
			if (chapterList[i].chapterID == chapterID)
			{
				return i;
			}
		}
		// An ID that is not found returns 1, not a sentinel value.
		return 1;
	}

	public void SortBySortingOrder()
	{
		// The order comes from Chapter's own comparison.
		chapterList.Sort();
	}

	public int GetTotalCompleteImageCount()
	{
		int count = 0;
		foreach (var chapter in chapterList)
		{
			count += chapter.GetCompleteButNotRewardedImageCount ();
		}

		return count;
	}

	public float GetTotalCompleteProgressPercent()
	{
		float totalCurrent = 0;
		float totalGoal = 0;
		foreach (var chapter in chapterList)
		{
			if (!chapter.isInfinityMode)
			{
				// Distance is capped at the goal, so a chapter past its goal counts as full. For
				// example, a high of 1500 against a goal of 1000 adds 1000.
				float current = Mathf.Clamp(chapter.highDistance, 0, chapter.goalDistance);
				totalCurrent += current;
				totalGoal += chapter.goalDistance;
			}
		}

		// Infinity-mode chapters are left out of both sums.
		return totalCurrent / totalGoal * 100f;
	}
}
