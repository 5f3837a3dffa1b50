/*
 * Player progress and settings stored in PlayerPrefs behind static properties, most with a fixed
 * key and a default. The scene component only supplies Instance, whose PlayerLevelXP curve
 * NextLevelXP reads, so Awake must run before XP is read or set. Setting PlayerXP rolls surplus XP
 * into levels, and each level write raises PlayerLevelChanged. Boolean settings are stored as 1 or
 * 0.
 */
using UnityEngine;
using System;

public class SaveData : MonoBehaviour
{
    public static SaveData Instance;

    public int[] XPPerLevel = new int[0];

    /// <summary>
    /// Evaluated at level + 1 to give the XP needed to reach that level.
    /// </summary>
    public AnimationCurve PlayerLevelXP;

    /// <summary>
    /// Raised after every PlayerLevel write, including each step of a multi-level rollup in the
    /// PlayerXP setter.
    /// </summary>
    public static Action PlayerLevelChanged;

    private void Awake()
    {
        Instance = this;
    }

    public static int NextLevelXP
    {
        get
        {
            // The curve value is truncated to int, and a result of 0 becomes 1, so a flat zero
            // curve still requires XP for each level.
            int xp = (int)Instance.PlayerLevelXP.Evaluate(PlayerLevel + 1);
            if (xp == 0)
            {
                return 1;
            }
            else
            {
                return xp;
            }
        }
    }

    public const int maxTraining = 5;

    public static int TrainingLeft
    {
        get
        {
            return PlayerPrefs.GetInt("TrainingLeft", maxTraining);
        }
        set
        {
            // Capped at maxTraining, so writing 7 stores 5; there is no lower bound.
            PlayerPrefs.SetInt("TrainingLeft", Mathf.Min(value, maxTraining));
        }
    }

    public static bool IsNewVersion(string version)
    {
        // Returns true and records the version on the first run or after any change; a second call
        // with the same string returns false.
        var isNew = PlayerPrefs.GetString("VersionNumber", String.Empty) != version;
        if (isNew)
        {
            PlayerPrefs.SetString("VersionNumber", version);
        }
        return isNew;
    }

    /// <summary>
    /// Records the version without the comparison IsNewVersion makes.
    /// </summary>
    public static void SetVersion(string version)
    {
        PlayerPrefs.SetString("VersionNumber", version);
    }

    public static bool TrainingComplete
    {
        get
        {
            return PlayerPrefs.GetInt("TrainingComplete", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("TrainingComplete", value ? 1 : 0);
        }
    }

    public static bool UnlockedGauntlett
    {
        get
        {
            return PlayerPrefs.GetInt("UnlockedGauntlett", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("UnlockedGauntlett", value ? 1 : 0);
        }
    }

    public static bool ShowGauntlettFirst
    {
        get
        {
            return PlayerPrefs.GetInt("ShowGauntlettFirst", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowGauntlettFirst", value ? 1 : 0);
        }
    }

    public static bool ShowAds
    {
        get
        {
            // Defaults to 1, so ads are on until turned off.
            return PlayerPrefs.GetInt("ShowAds", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowAds", value ? 1 : 0);
        }
    }

    public static bool AskedToRate
    {
        get
        {
            return PlayerPrefs.GetInt("AskedToRate", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("AskedToRate", value ? 1 : 0);
        }
    }

    public static bool AskedToNotify
    {
        get
        {
            return PlayerPrefs.GetInt("AskedToNotify", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("AskedToNotify", value ? 1 : 0);
        }
    }

    public static bool AskToRateNext
    {
        get
        {
            return PlayerPrefs.GetInt("AskToRateNext", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("AskToRateNext", value ? 1 : 0);
        }
    }

    public static int BattleLogLines
    {
        get
        {
            return PlayerPrefs.GetInt("BattleLogLines", 4);
        }
        set
        {
            PlayerPrefs.SetInt("BattleLogLines", value);
        }
    }

    public static float Volume
    {
        get
        {
            return PlayerPrefs.GetFloat("Volume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("Volume", value);
        }
    }

    public static int PlayerXP
    {
        get
        {
            // A missing key reads as 1 rather than 0.
            return PlayerPrefs.GetInt("PlayerXP", 1);
        }
        set
        {
            var xpCount = value;
            // NextLevelXP is re-read after each increment, so each step uses the next level's
            // requirement. Example with 100 per level: setting 250 raises PlayerLevel twice and
            // stores 50.
            while (xpCount >= NextLevelXP)
            {
                xpCount -= NextLevelXP;
                PlayerLevel++;
            }
            PlayerPrefs.SetInt("PlayerXP", xpCount);
        }
    }

    public static int PlayerLevel
    {
        get
        {

            return PlayerPrefs.GetInt("PlayerLevel", 0);
        }
        set
        {

            // Writes with no range check and notifies listeners even when the value is unchanged.
            PlayerPrefs.SetInt("PlayerLevel", value);
            if (PlayerLevelChanged != null)
            {
                PlayerLevelChanged();
            }
        }
    }

    public static int FreeEggs
    {
        get
        {
            return PlayerPrefs.GetInt("FreeEggs", 0);
        }
        set
        {
            PlayerPrefs.SetInt("FreeEggs", value);

        }
    }

    public static int GoldenEggs
    {
        get
        {
            return PlayerPrefs.GetInt("GoldenEggs", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GoldenEggs", value);

        }
    }

    public static int Money
    {
        get
        {
            return PlayerPrefs.GetInt("Money", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Money", value);
        }
    }

    public static int Gems
    {
        get
        {
            return PlayerPrefs.GetInt("Gems", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Gems", value);
        }
    }

    public static bool HatchedFirstMonster
    {
        // Don't need to set this one
        get
        {
            // Derived from EggsHatched, so it becomes true once any hatch is counted.
            return EggsHatched > 0;
        }
    }

    public static int RareEggsHatched
    {
        get
        {
            return PlayerPrefs.GetInt("RareEggsHatched", 0);
        }
        set
        {
            PlayerPrefs.SetInt("RareEggsHatched", value);
        }
    }

    public static int EggsHatched
    {
        get
        {
            return PlayerPrefs.GetInt("EggsHatched", 0);
        }
        set
        {
            PlayerPrefs.SetInt("EggsHatched", value);
        }
    }

    public static Monster.MonsterType FirstHatchedMonsterType
    {
        get
        {
            // Stored as the enum name. A missing key yields RED, and Enum.Parse throws on a string
            // that names no member.
            return (Monster.MonsterType)Enum.Parse(typeof(Monster.MonsterType), PlayerPrefs.GetString("FirstHatchedMonsterType", Monster.MonsterType.RED.ToString()));
        }
        set
        {
            Debug.Log("First type = " + value.ToString());
            PlayerPrefs.SetString("FirstHatchedMonsterType", value.ToString());
            // Also rebuilds the tutorial tournament, so Tournaments.Instance must exist whenever
            // this is set.
            Tournaments.Instance.SetUpTutorial();

        }
    }
    public static Monster.MonsterType PreviousHatchedMonsterType
    {
        get
        {
            return (Monster.MonsterType)Enum.Parse(typeof(Monster.MonsterType), PlayerPrefs.GetString("PreviousHatchedMonsterType", Monster.MonsterType.RED.ToString()));
        }
        set
        {
            PlayerPrefs.SetString("PreviousHatchedMonsterType", value.ToString());
        }
    }

    public static bool ShowBattleLog
    {
        get
        {
            return PlayerPrefs.GetInt("ShowBattleLog", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowBattleLog", value ? 1 : 0);
        }
    }

    public static bool Notifications
    {
        get
        {
            // Defaults to 1, so notifications are on until toggled off.
            return PlayerPrefs.GetInt("Notifications", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Notifications", value ? 1 : 0);
        }
    }
}
