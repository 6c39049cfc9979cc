using UnityEngine;

/// <summary>
/// Counters kept in PlayerPrefs under the keys that MainMenu.ApplyStats reads, saved at each change.
/// </summary>
public static class Stats
{
    public static int matchesPlayed
    {
        get { return PlayerPrefs.GetInt("matchesPlayed"); }
        set { PlayerPrefs.SetInt("matchesPlayed", value); }
    }

    public static int fingerSwipes
    {
        get { return PlayerPrefs.GetInt("fingerSwiped"); }
        set { PlayerPrefs.SetInt("fingerSwiped", value); }
    }

    public static int pickupsPicked
    {
        get { return PlayerPrefs.GetInt("pickupsPicked"); }
        set { PlayerPrefs.SetInt("pickupsPicked", value); }
    }

    public static int playersDestroyed
    {
        get { return PlayerPrefs.GetInt("playersDestroyed"); }
        set { PlayerPrefs.SetInt("playersDestroyed", value); }
    }
}
