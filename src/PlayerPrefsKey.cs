using UnityEngine;
using System;

/// <summary>
/// The saved state of the game, kept in PlayerPrefs under the names of its properties.
/// </summary>
public static class PlayerPrefsKey {

    public const int PetDeadDay = 7;
    public const int RevivalCoin = 500;
    public const string UnityRewardID = "rewardedVideo";
    public const int TrainTimesPerDay = 3;

    // A login reward is pending once per start of the game; ShowLoginRewardPanel clears it.
    public static bool isReward = true;

    public static string PetName
    {
        get => PlayerPrefs.GetString("PetName", string.Empty);
        set => PlayerPrefs.SetString("PetName", value);
    }

    // 0 Common, 1 Legend, 2 Epic.
    public static int PetType
    {
        get => PlayerPrefs.GetInt("PetType", 0);
        set => PlayerPrefs.SetInt("PetType", value);
    }

    // The pet's age in years.
    public static int PlayerLevel
    {
        get => PlayerPrefs.GetInt("PlayerLevel", 0);
        set => PlayerPrefs.SetInt("PlayerLevel", value);
    }

    public static int PlayerCurrentExp
    {
        get => PlayerPrefs.GetInt("PlayerCurrentExp", 0);
        set => PlayerPrefs.SetInt("PlayerCurrentExp", value);
    }

    // The pet's happiness.
    public static int GameState
    {
        get => PlayerPrefs.GetInt("GameState", 100);
        set => PlayerPrefs.SetInt("GameState", value);
    }

    public static float SoundValue
    {
        get => PlayerPrefs.GetFloat("SoundValue", 1f);
        set => PlayerPrefs.SetFloat("SoundValue", value);
    }

    public static bool IsFirstLoad
    {
        get => PlayerPrefs.GetInt("IsFirstLoad", 1) == 1;
        set => PlayerPrefs.SetInt("IsFirstLoad", value ? 1 : 0);
    }

    public static bool GrownUp
    {
        get => PlayerPrefs.GetInt("GrownUp", 0) == 1;
        set => PlayerPrefs.SetInt("GrownUp", value ? 1 : 0);
    }

    // The setters are given the literal "Time" and save today as "year-dayOfYear".
    public static string LastTimeEnterGame
    {
        get => PlayerPrefs.GetString("LastTimeEnterGame", string.Empty);
        set => PlayerPrefs.SetString("LastTimeEnterGame", Today);
    }

    public static string PetBornTime
    {
        get => PlayerPrefs.GetString("PetBornTime", string.Empty);
        set => PlayerPrefs.SetString("PetBornTime", Today);
    }

    static string Today => DateTime.Now.Year + "-" + DateTime.Now.DayOfYear;

    // Ticks; PlayerPrefs has no long, so they are saved as a string.
    public static long ApplicationQuitTime
    {
        get => long.Parse(PlayerPrefs.GetString("ApplicationQuitTime", "0"));
        set => PlayerPrefs.SetString("ApplicationQuitTime", value.ToString());
    }

    public static long TimeTicksToMinute(long ticks)
    {
        return ticks / TimeSpan.TicksPerMinute;
    }

    public static int GetGameCoins()
    {
        return PlayerPrefs.GetInt("GameCoins", 0);
    }

    // A negative amount takes coins.
    public static void AddGameCoins(int coins)
    {
        PlayerPrefs.SetInt("GameCoins", GetGameCoins() + coins);
    }

    // The pet gets tired: each training allowed counts for today, up to TrainTimesPerDay; the
    // count starts over on a new day.
    public static bool IsCanTrain()
    {
        int times = PlayerPrefs.GetString("TrainDay", string.Empty) == Today ? PlayerPrefs.GetInt("TrainTimes", 0) : 0;
        if (times >= TrainTimesPerDay)
        {
            return false;
        }
        PlayerPrefs.SetString("TrainDay", Today);
        PlayerPrefs.SetInt("TrainTimes", times + 1);
        return true;
    }
}
