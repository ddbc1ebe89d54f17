/*
 * Lazily builds a static array of tutorials, currently holding one entry. Each tutorial's
 * completion flag is stored in PlayerPrefs under the key followed by its index. GetCurrentTarget
 * returns the first incomplete tutorial, or the last one once all are done.
 */
using UnityEngine;

public class Tutorial
{
	public int index;

	private const string key = "IsTutorialComplete";
	private static Tutorial[] array;

	public static Tutorial[] GetTutorialArray()
	{
		if (array == null)
		{
			array = new Tutorial[1];
			for (int i = 0; i < 1; i++)
			{
				array[i] = new Tutorial();
				array[i].index = i;
			}
		}

		return array;
	}

	public bool IsComplete
	{
		// The key for index 0 is IsTutorialComplete0, and any stored value other than 1 reads as
		// incomplete.
		get { return !(PlayerPrefs.GetInt(string.Format("{0}{1}", key, this.index), 0) != 1); } 
		set { PlayerPrefs.SetInt(string.Format("{0}{1}", key, this.index), value ? 1 : 0); }
	}

	public static Tutorial GetTutorial(int index)
	{
		if (index < GetTutorialArray().Length)
		{
			return GetTutorialArray()[index];
		}

		return null;
	}

	public static Tutorial GetCurrentTarget()
	{
		for (int i = 0; i < GetTutorialArray().Length; i++)
		{
			if (!GetTutorialArray()[i].IsComplete)
			{
				return GetTutorialArray()[i];
			}
		}

		// 모두 완료했을 경우
		return GetTutorialArray()[GetTutorialArray().Length - 1];
	}

	public static bool IsAllComplete()
	{
		bool complete = true;
		for (int i = 0; i < GetTutorialArray().Length; i++)
		{
			if (!GetTutorialArray()[i].IsComplete)
			{
				complete = false;
				break;
			}
		}
		return complete;
	}
}
