/*
 * Holds the tournament list in a static singleton and replaces entry 0 with the starter tutorial
 * that matches the first hatched monster's type. The nested Tournament class holds each
 * tournament's settings and rounds. Its progress is stored in PlayerPrefs under a key built from
 * its name, so it outlasts the scene. Setting progress while the tournament is complete also
 * counts toward the tournament's achievement.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618
[ExecuteInEditMode]
public class Tournaments : MonoBehaviour {
    public static Tournaments Instance;
    public Tournament[] TournamentList;

    public Tournament RedStarterTutorial;
    public Tournament BlueStarterTutorial;
    public Tournament GreenStarterTutorial;
    public Tournament YellowStarterTutorial;

    void Awake()
    {
        // Instance is set in Awake, so other scripts can use it only after this object has awoken.
        Instance = this;
        SetUpTutorial();
    }

    internal void SetUpTutorial()
    {
        // Any type not listed, including red, falls through to the red starter tutorial;
        // TournamentList must have at least one entry.
        switch (SaveData.FirstHatchedMonsterType)
        {
            case Monster.MonsterType.BLUE:
                TournamentList[0] = BlueStarterTutorial;
                break;
            case Monster.MonsterType.GREEN:
                TournamentList[0] = GreenStarterTutorial;
                break;
            case Monster.MonsterType.YELLOW:
                TournamentList[0] = YellowStarterTutorial;
                break;
            default:
                TournamentList[0] = RedStarterTutorial;
                break;
        }
    }

    [System.Serializable]
    public class Tournament
    {
        public string Name;
        public string Description;
        public BattleStage battleStagePrefab;
        public Round[] Rounds;
        public int GemReward;
        public int CoinReward;
        public int EggReward;
        public bool RandomItemReward;
        public int BattlePosition;
        public AVAchievementID.AchievementType achievementOnComplete;
        public bool AlwaysUnlocked;

        public bool Playable = true;

        public int Progress
        {
            get
            {
                // The key is "Tournament" plus Name, so tournaments with the same name share
                // progress; an unsaved tournament reads 0.
                return PlayerPrefs.GetInt("Tournament" + Name, 0);
            }
            set
            {
                PlayerPrefs.SetInt("Tournament" + Name, value);
                // This runs on every set while the tournament is completed, so setting progress
                // again adds achievement progress again.
                if (Completed)
                {
                    AVAchievementManager.Instance.AddProgressToAchievements(achievementOnComplete, 1f);
                }
            }
        }




        public bool Completed
        {
            get
            {
                // With 3 rounds, progress 3 or more counts as completed; a tournament with no
                // rounds is never completed.
                return Progress >= Rounds.Length && Rounds.Length > 0;
            }
        }




        [System.Serializable]
        public class Round
        {
            public Monster EnemyPrefab;
            public int EnemyLevel;
            public int XPReward;
            public int PlayerXPReward;
            public int CashReward;
            public int GemReward;
            /// <summary>
            /// A round costs 5 energy unless the inspector sets another value.
            /// </summary>
            public int EnergyCost = 5;
            public bool GivesEggFirstTime;
            public int FirstCashReward;
            public int FirstGemReward;
            public EnemyAI EnemyController;
        }
    }
}
#pragma warning restore 0618
