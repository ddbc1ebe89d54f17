/*
 * Reads and writes one-time tutorial flags through Unity's PlayerPrefs. Each key comes from nameof
 * on its property, so renaming a property changes its key and drops the saved value. A missing key
 * reads as not seen. SetFlag never calls PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// One-time hint flags, saved in PlayerPrefs as 0 or 1 under their own names.
/// </summary>
public static class MyPlayerPrefs
{
    public static bool HaveSeenLevelUpTutorial
    {
        get { return GetFlag(nameof(HaveSeenLevelUpTutorial)); }
        set { SetFlag(nameof(HaveSeenLevelUpTutorial), value); }
    }

    public static bool HaveSeenLevelUpTutorialInGameUI
    {
        get { return GetFlag(nameof(HaveSeenLevelUpTutorialInGameUI)); }
        set { SetFlag(nameof(HaveSeenLevelUpTutorialInGameUI), value); }
    }

    public static bool HaveSeenTutorialBox
    {
        get { return GetFlag(nameof(HaveSeenTutorialBox)); }
        set { SetFlag(nameof(HaveSeenTutorialBox), value); }
    }

    public static bool HaveSeenTutorialBoxOpen
    {
        get { return GetFlag(nameof(HaveSeenTutorialBoxOpen)); }
        set { SetFlag(nameof(HaveSeenTutorialBoxOpen), value); }
    }

    public static bool HaveSeenNewBoard
    {
        get { return GetFlag(nameof(HaveSeenNewBoard)); }
        set { SetFlag(nameof(HaveSeenNewBoard), value); }
    }

    public static bool HaveSeenFirstStartTutorial
    {
        get { return GetFlag(nameof(HaveSeenFirstStartTutorial)); }
        set { SetFlag(nameof(HaveSeenFirstStartTutorial), value); }
    }

    private static bool GetFlag(string key)
    {
        // Only a stored 1 reads as true. A missing key gives the default 0, and any other stored
        // number, such as 2, also reads as false.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private static void SetFlag(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
