using UnityEngine;

/// <summary>
/// Counts progress toward the game's achievements and reports each one to the game services when
/// it is reached. Progress is kept in PlayerPrefs, so it lasts across restarts. One-run
/// achievements count within a single run and start again from 0 at the end of every battle.
/// </summary>
public class AVAchievementManager : MonoBehaviour
{
    private class Achievement
    {
        public AVAchievementID id;
        public AVAchievementID.AchievementType type;
        public float target;
        public bool oneRun;

        public Achievement(string id, AVAchievementID.AchievementType type, float target, bool oneRun)
        {
            this.id = new AVAchievementID();
            this.id.id = id;
            this.type = type;
            this.target = target;
            this.oneRun = oneRun;
        }
    }

    private static AVAchievementManager instance;

    private Achievement[] achievements =
    {
        new Achievement("hatch_a_monster", AVAchievementID.AchievementType.HatchMonster, 1, false),
        new Achievement("hatch_10_monsters", AVAchievementID.AchievementType.HatchMonster, 10, false),
        new Achievement("hatch_50_monsters", AVAchievementID.AchievementType.HatchMonster, 50, false),
        new Achievement("play_the_gauntlet", AVAchievementID.AchievementType.PlayGauntlet, 1, false),
        new Achievement("play_the_gauntlet_10_times", AVAchievementID.AchievementType.PlayGauntlet, 10, false),
        new Achievement("gauntlet_5_monsters_in_a_run", AVAchievementID.AchievementType.BeatGautletMonster, 5, true),
        new Achievement("gauntlet_10_monsters_in_a_run", AVAchievementID.AchievementType.BeatGautletMonster, 10, true),
        new Achievement("gauntlet_100_monsters", AVAchievementID.AchievementType.BeatGautletMonster, 100, false),
        new Achievement("complete_a_tournament", AVAchievementID.AchievementType.CompleteTournament, 1, false),
        new Achievement("complete_5_tournaments", AVAchievementID.AchievementType.CompleteTournament, 5, false),
    };

    /// <summary>
    /// Created on first use and kept across scene loads, so it can be read before GameScene exists.
    /// </summary>
    public static AVAchievementManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ( new GameObject() ).AddComponent<AVAchievementManager>();
                instance.gameObject.name = "AVAchievementManager";
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>
    /// Adds the amount to every achievement of this type that is not reached yet. Lasting
    /// achievements of more than one step also send each step to the game services; reaching the
    /// target unlocks the achievement there.
    /// </summary>
    public void AddProgressToAchievements(AVAchievementID.AchievementType type, float amount)
    {
        foreach (Achievement achievement in achievements)
        {
            if (achievement.type != type || IsReached(achievement))
            {
                continue;
            }

            float progress = GetProgress(achievement) + amount;
            PlayerPrefs.SetFloat(ProgressKey(achievement), progress);

            if (!achievement.oneRun && achievement.target > 1)
            {
                PluginInterface.GameServicesInstance.IncrementAchievement(achievement.id, (int)amount);
            }

            if (progress >= achievement.target)
            {
                PlayerPrefs.SetInt("AchievementReached" + achievement.id.id, 1);
                Debug.Log("Achievement reached: " + achievement.id.id);
                PluginInterface.GameServicesInstance.UnlockAchievement(achievement.id);
            }
        }
    }

    /// <summary>
    /// Sets the progress of every one-run achievement not yet reached back to 0.
    /// </summary>
    public void ResetOneRunAchievements()
    {
        foreach (Achievement achievement in achievements)
        {
            if (achievement.oneRun && !IsReached(achievement))
            {
                PlayerPrefs.SetFloat(ProgressKey(achievement), 0);
            }
        }
    }

    private float GetProgress(Achievement achievement)
    {
        return PlayerPrefs.GetFloat(ProgressKey(achievement), 0);
    }

    private bool IsReached(Achievement achievement)
    {
        return PlayerPrefs.GetInt("AchievementReached" + achievement.id.id, 0) == 1;
    }

    private string ProgressKey(Achievement achievement)
    {
        return "Achievement" + achievement.id.id;
    }
}
