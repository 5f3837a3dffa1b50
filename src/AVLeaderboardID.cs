using System;

/// <summary>
/// A leaderboard as the game services know it.
/// </summary>
[Serializable]
public class AVLeaderboardID
{
    public string id;
}
