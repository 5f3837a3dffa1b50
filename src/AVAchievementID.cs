using System;

/// <summary>
/// An achievement as the game services know it, and the kinds of progress that count toward one.
/// </summary>
[Serializable]
public class AVAchievementID
{
    /// <summary>
    /// Stored as integers (Tournament.achievementOnComplete), so new values go at the end. None
    /// counts toward nothing.
    /// </summary>
    public enum AchievementType
    {
        None,
        HatchMonster,
        PlayGauntlet,
        BeatGautletMonster,
        CompleteTournament
    }

    public string id;
}
