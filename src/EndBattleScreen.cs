/*
 * Shows the result screen after a tournament battle, a gauntlett run or a training session, and
 * plays out the rewards one step at a time. SetTournamentMonsters, SetMonsters and SetTraining
 * each create the monster preview if needed, fill the name, stats and level labels, switch on
 * their own panel and start a coroutine that animates XP bars and pays rewards into SaveData. The
 * tournament and training coroutines share skipDisplayInformation, which SkipRewards sets to cut
 * their waits short. Buttons appear when a coroutine reaches its end. Their handlers move on
 * through MenuManager, start a rematch or request a rewarded video that pays the coins again.
 */
using DG.Tweening; using System.Collections; using System.Collections.Generic; using System; using UnityEngine; using UnityEngine.UI; using static Tournaments; using static PluginInterface; using TMPro;

/// <summary>
/// Menu controlling who won, battle stats, and rewards
/// </summary>
public class EndBattleScreen : Menu
{
    /// <summary>
    /// Receives one GiveAFreeOne call for each XP candy earned in training.
    /// </summary>
    [SerializeField]
    private XPUpItem xpUpItem;
    public GameObject Victory;
    public GameObject Defeat;
    public GameObject GauntlettComplete;
    public GameObject TrainingCompleteText;
    /// <summary>
    /// Set once a rematch has started, so repeated taps neither spend energy again nor open the
    /// battle twice. It is cleared whenever a result is shown.
    /// </summary>
    bool rematchClicked;
    /// <summary>
    /// The tournament and round from the last SetTournamentMonsters call. DisplayInformation,
    /// RematchClicked and the tournament buttons read them.
    /// </summary>
    Tournament tournament;
    int roundNumber;

    //Stats Text
    [Header("Stats Text")]
    [SerializeField]
    Text monsterName;
    [SerializeField]
    Text statsText;

    //XP Bar
    [Header("XP Bar")]
    [SerializeField]
    InfoBar xpBar;
    [SerializeField]
    Text levelTxt;
    [SerializeField]
    Text nextLevelTxt;
    [SerializeField]
    Text maxLevelTxt;

    //Rewards Slots
    [Header("Rewards Slots")]
    [SerializeField]
    GameObject xpRewardSlot;
    [SerializeField]
    GameObject coinRewardSlot;
    [SerializeField]
    GameObject gemRewardSlot;
    [SerializeField]
    GameObject playerXpRewardSlot;
    [SerializeField]
    GameObject eggRewardSlot;
    [SerializeField]
    Text xpRewardText;
    [SerializeField]
    Text coinRewardText;
    [SerializeField]
    Text gemRewardText;
    [SerializeField]
    Text playerXpRewardText;
    [SerializeField]
    Text eggRewardText;
    [SerializeField]
    Button continueButton;
    [SerializeField]
    Button rematchButton;
    [SerializeField]
    Button gauntlettContinueButton;
    [SerializeField]
    Button collectButton;
    [SerializeField]
    Button trainingContinueButton;
    [SerializeField]
    PlayerLevelBar playerLevelBar;
    [SerializeField]
    TextMeshProUGUI playerLevel;
    [SerializeField]
    PlayerLevelBar playerLevelBarTraining;
    [SerializeField]
    TextMeshProUGUI playerLevelTraining;
    [SerializeField]
    Text floorsSmashedTraining;
    [SerializeField]
    Text xpEarnedTraining;
    [SerializeField]
    Text xpUpTraining;

    [SerializeField]
    MonsterPreview monsterRendererPrefab;
    /// <summary>
    /// The live preview instance. It is created from the prefab on first use and destroyed in
    /// MyDisable, so the Set methods recreate it after the menu was disabled.
    /// </summary>
    MonsterPreview monsterRenderer;

    [Header("XP Tutorial")]
    [SerializeField]
    GameObject xpTutorial;
    [SerializeField]
    GameObject normalComplete;
    [SerializeField]
    GameObject gauntlettComplete;
    [SerializeField]
    GameObject trainingComplete;


    /// <summary>
    /// Training pays score times this in monster XP and score times playerXpPerBuilding in player
    /// XP, truncated to an int. A score of 40 gives 40 monster XP and 10 player XP.
    /// </summary>
    int XPPerBuilding = 1;
    float playerXpPerBuilding = 0.25f;


    [SerializeField]
    RefillEnergyPanel refillEnergyPanel;
    [SerializeField]
    Transform gauntlettDefeatedList;
    [SerializeField]
    GauntlettDefeatedSlot gauntlettDefeatedPrefab;

    [SerializeField]
    GameObject doubleCoins;
    [SerializeField]
    GameObject doubleCoinReward;
    [SerializeField]
    Text doubleCoinRewardText;
    [SerializeField]
    AudioClip winSound;
    [SerializeField]
    AudioClip loseSound;

    //Training page
    [SerializeField]
    GameObject TrainingAvailableButton;
    [SerializeField]
    Text trainingCapacity;
    [SerializeField]
    TextMeshProUGUI trainingCountdown;
    [SerializeField]
    GameObject TrainingVideoButton;

    public override void MyDisable()
    {
        base.MyDisable();
        if (monsterRenderer != null)
        {
            Destroy(monsterRenderer.gameObject);
        }
    }

    public override void MyUpdate()
    {
    }

    public override void MyEnable()
    {
        base.MyEnable();
        // A new result starts with no rematch in progress and no collect button.
        // DisplayInformation shows collect again only for a first win that completes the
        // tournament.
        rematchClicked = false;
        collectButton.gameObject.SetActive(false);
        AVAchievementManager.Instance.ResetOneRunAchievements();
    }

    /// <summary>
    /// Entry point after a training session. score is the number of floors smashed, and xpCandies
    /// are granted as free XP up items before the animation starts.
    /// </summary>
    public void SetTraining(Monster myMonster, Monster monsterPrefab, int score, int xpCandies)
    {
        // A destroyed Unity object compares equal to null, so this check also catches a preview
        // removed by MyDisable.
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate(monsterRendererPrefab);
        }

        rematchButton.gameObject.SetActive(false);
        rematchClicked = false;
        trainingComplete.SetActive(true);
        monsterRenderer.SetMonster(monsterPrefab);

        monsterName.text = myMonster.CharacterName;
        statsText.text = myMonster.GetFormattedStats();
        levelTxt.text = myMonster.Level.ToString("N0");
        nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");
        // At the maximum level only the max label is shown. Otherwise the current and next level
        // numbers are shown, for example 7 and 8.
        if (myMonster.Level >= myMonster.MaxLevel)
        {
            maxLevelTxt.enabled = true;
            nextLevelTxt.enabled = false;
            levelTxt.enabled = false;
        }
        else
        {
            maxLevelTxt.enabled = false;
            nextLevelTxt.enabled = true;
            levelTxt.enabled = true;
        }

        xpBar.DisplayForMonsterXP(myMonster);

        // The coroutine only begins here, and the lines below set the titles before any reward
        // appears.
        StartCoroutine(TrainingDisplayInformation(myMonster, monsterPrefab, score, xpCandies));

        Victory.SetActive(false);
        Defeat.SetActive(false);
        TrainingCompleteText.SetActive(true);
        GauntlettComplete.SetActive(false);
    }

    /// <summary>
    /// Entry point after a gauntlett run. enemyMonsters lists the opponents in order, and the last
    /// entry is listed without an XP reward.
    /// </summary>
    public void SetMonsters(Monster myMonster, Monster monsterPrefab, List<Monster> enemyMonsters)
    {
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate(monsterRendererPrefab);
        }

        rematchButton.gameObject.SetActive(false);
        rematchClicked = false;
        trainingComplete.SetActive(false);
        normalComplete.SetActive(false);
        gauntlettComplete.SetActive(true);
        monsterRenderer.SetMonster(monsterPrefab);

        monsterName.text = myMonster.CharacterName;
        statsText.text = myMonster.GetFormattedStats();
        levelTxt.text = myMonster.Level.ToString("N0");
        nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");
        if (myMonster.Level >= myMonster.MaxLevel)
        {
            maxLevelTxt.enabled = true;
            nextLevelTxt.enabled = false;
            levelTxt.enabled = false;
        }
        else
        {
            maxLevelTxt.enabled = false;
            nextLevelTxt.enabled = true;
            levelTxt.enabled = true;
        }

        xpBar.DisplayForMonsterXP(myMonster);

        StartCoroutine(ShowGauntlettMonsters(myMonster, enemyMonsters));

        Victory.SetActive(false);
        Defeat.SetActive(false);
        TrainingCompleteText.SetActive(false);
        GauntlettComplete.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the defeated list. Old slots are destroyed first. Each enemy but the last then gets
    /// a slot, and its XP is animated onto the player's monster before the next slot appears.
    /// Rewards grow by 15 per enemy, so three such enemies give 100, 115 and 130 XP, 345 in all.
    /// </summary>
    IEnumerator ShowGauntlettMonsters(Monster myMonster, List<Monster> enemyMonsters)
    {
        gauntlettContinueButton.gameObject.SetActive(false);
        foreach(Transform child in gauntlettDefeatedList)
        {
            Destroy(child.gameObject);
        }

        // The last enemy is taken out of the caller's own list, which is one shorter afterwards.
        // An empty list throws at this index.
        Monster lastMonster = enemyMonsters[enemyMonsters.Count - 1];
        enemyMonsters.Remove(lastMonster);

        int xpReward = 100;
        foreach (Monster monster in enemyMonsters)
        {
            GauntlettDefeatedSlot gds = Instantiate(gauntlettDefeatedPrefab, gauntlettDefeatedList, false);
            gds.SetInfo(monster, xpReward);

            yield return StartCoroutine(xpBar.IncreaseMonsterXP(myMonster, xpReward, statsText, monsterRenderer));

            xpReward += 15;
        }

        GauntlettDefeatedSlot lastGds = Instantiate(gauntlettDefeatedPrefab, gauntlettDefeatedList, false);
        // The last enemy's slot gets -1 instead of a reward and adds no XP.
        lastGds.SetInfo(lastMonster, -1);

        // Continue is offered only after every XP animation has finished.
        gauntlettContinueButton.gameObject.SetActive(true);
    }

    Monster monster;
    /// <summary>
    /// Entry point after a tournament battle. myMonsterPrefab is kept in the monster field for the
    /// name label, energy checks and the refill panel. myMonster carries the battle result, and
    /// zero or less health counts as a defeat.
    /// </summary>
    public void SetTournamentMonsters(Monster myMonsterPrefab, Monster myMonster, Monster enemyMonster, Tournament tournament, int roundNumber)
    {
        monster = myMonsterPrefab;
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate(monsterRendererPrefab);
        }
        firstWin = false;

        this.tournament = tournament;
        this.roundNumber = roundNumber;

        if (myMonster.CurrentHealth <= 0)
        {
            Victory.SetActive(false);
            Defeat.SetActive(true);
            GauntlettComplete.SetActive(false);
            TrainingCompleteText.SetActive(false);

            AudioManager.Instance.PlaySound(loseSound, 1f);

            rewards.SetActive(false);
            // On defeat the rewards panel gives way to the gauntlett offer, which also decides
            // later whether continue appears.
            tryGauntlett.SetActive(true);
        }
        else
        {
            Victory.SetActive(true);
            Defeat.SetActive(false);
            GauntlettComplete.SetActive(false);
            TrainingCompleteText.SetActive(false);

            AudioManager.Instance.PlaySound(winSound, 1f);

            // Only beating the next unbeaten round counts as a first win and advances progress.
            // With Progress 2, winning round 2 sets Progress to 3, while replaying round 1 changes
            // nothing and pays no first-time bonus.
            if (tournament.Progress == roundNumber)
            {
                tournament.Progress++;
                firstWin = true;
            }

            rewards.SetActive(true);
            tryGauntlett.SetActive(false);
        }

        // firstWin is passed as computed above, after progress was advanced.
        currentDisplayInfo = DisplayInformation(myMonster, myMonsterPrefab, firstWin);
        StartCoroutine(currentDisplayInfo);

        normalComplete.SetActive(true);
        gauntlettComplete.SetActive(false);
        trainingComplete.SetActive(false);
    }

    bool firstWin;

    IEnumerator currentDisplayInfo;
    bool skipDisplayInformation;

    /// <summary>
    /// Plays the tournament rewards in order. Monster XP comes first, then an optional tutorial,
    /// then coins, gems and player XP on a win, the egg on a first win, and finally the buttons.
    /// Each timed pause ends early once skipDisplayInformation is set, and the waits for bar
    /// animations stop, though the bars' own coroutines keep running.
    /// </summary>
    IEnumerator DisplayInformation(Monster myMonster, Monster monsterPrefab, bool firstWin)
    {
        // Reset so that a skip from an earlier result does not cut this one short.
        skipDisplayInformation = false;
        continueButton.gameObject.SetActive(false);
        rematchButton.gameObject.SetActive(false);
        rematchClicked = false;
        doubleCoins.SetActive(false);
        xpRewardSlot.SetActive(false);
        coinRewardSlot.SetActive(false);
        gemRewardSlot.SetActive(false);
        playerXpRewardSlot.SetActive(false);
        eggRewardSlot.SetActive(false);
        doubleCoinReward.SetActive(false);

        monsterRenderer.SetMonster(monsterPrefab);

        // The name comes from the monster field set by SetTournamentMonsters, not from myMonster.
        monsterName.text = monster.CharacterName;
        statsText.text = myMonster.GetFormattedStats();
        levelTxt.text = myMonster.Level.ToString("N0");
        nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");
        if (myMonster.Level >= myMonster.MaxLevel)
        {
            maxLevelTxt.enabled = true;
            nextLevelTxt.enabled = false;
            levelTxt.enabled = false;
        }
        else
        {
            maxLevelTxt.enabled = false;
            nextLevelTxt.enabled = true;
            levelTxt.enabled = true;
        }

        xpBar.DisplayForMonsterXP(myMonster);

        // About one second of frames before the first reward, measured by summing Time.deltaTime.
        float time = 0;
        while (time < 1f && !skipDisplayInformation)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        int xpReward = tournament.Rounds[roundNumber].XPReward;

        if(myMonster.CurrentHealth <= 0)
        {
            // A loss keeps a quarter of the round's XP, rounded down by integer division, so 50
            // becomes 12.
            xpReward = xpReward / 4;
        }

        xpRewardText.text = "x" + xpReward.ToString("N0");
        xpRewardSlot.SetActive(true);

        StartCoroutine(xpBar.IncreaseMonsterXP(myMonster, xpReward, statsText, monsterRenderer));

        while (xpBar.AddingXP && !skipDisplayInformation)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.VICTORY))
        {
            TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.VICTORY);
            // The XP tutorial appears once, after the first tournament XP gain. Skipping does not
            // shorten this wait, which lasts until DismissXPTutorial hides the panel.
            yield return StartCoroutine(ShowXPTutorial());
        }

        time = 0;
        while (time < .5f && !skipDisplayInformation)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (myMonster.CurrentHealth > 0)
        {
            int coinReward = tournament.Rounds[roundNumber].CashReward;
            if (firstWin)
            {
                coinReward += tournament.Rounds[roundNumber].FirstCashReward;
            }

            // A zero total leaves the slot hidden, but the amount is still added to
            // SaveData.Money.
            if (coinReward != 0)
            {
                coinRewardText.text = "x" + coinReward.ToString("N0");
                coinRewardSlot.SetActive(true);
            }
            SaveData.Money += coinReward;
            // Kept for VideoWatched, which pays this amount again if the double coins video is
            // watched.
            this.coinReward = coinReward;

            time = 0;
            while (time < .5f && !skipDisplayInformation)
            {
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }



            int gemReward = tournament.Rounds[roundNumber].GemReward;
            if (firstWin)
            {
                gemReward += tournament.Rounds[roundNumber].FirstGemReward;
            }

            if (gemReward != 0)
            {
                gemRewardText.text = "x" + gemReward.ToString("N0");
                gemRewardSlot.SetActive(true);
            }
            SaveData.Gems += gemReward;

            time = 0;
            while (time < .5f && !skipDisplayInformation)
            {
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }



            int playerXpReward = tournament.Rounds[roundNumber].PlayerXPReward;

            if (playerXpReward != 0)
            {
                playerXpRewardText.text = "x" + playerXpReward.ToString("N0");
                playerXpRewardSlot.SetActive(true);
                StartCoroutine(playerLevelBar.AddPlayerXP(playerXpReward));

                while (playerLevelBar.AddingXP && !skipDisplayInformation)
                {
                    yield return new WaitForEndOfFrame();
                }
            }


        }

        // The egg needs a first win, and a defeat never sets firstWin, so no egg comes with a
        // loss.
        if (tournament.Rounds[roundNumber].GivesEggFirstTime && firstWin)
        {
            SaveData.FreeEggs = SaveData.FreeEggs + 1;

            time = 0;
            while (time < .5f && !skipDisplayInformation)
            {
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            eggRewardText.text = "x" + 1;
            eggRewardSlot.SetActive(true);
        }

        // Winning the last round for the first time completes the tournament: collect leads to its
        // complete screen.
        if (firstWin && tournament.Completed)
        {
            collectButton.gameObject.SetActive(true);
        }

        // When collect is offered it replaces continue, and no interstitial plays. Otherwise an ad
        // may play first. Continue then appears unless the gauntlett offer is showing while the
        // gauntlett is still locked, which leaves that offer as the way on.
        if (!collectButton.gameObject.activeSelf)
        {
            if (SaveData.ShowAds)
            {
                MenuManager.Instance.ShowInterstitial();
                yield return new WaitForSeconds(.5f);
            }
            
            if (!tryGauntlett.activeSelf || SaveData.UnlockedGauntlett)
            {
                continueButton.gameObject.SetActive(true);
            }
        }

        if (myMonster.CurrentHealth <= 0)
        {
            // A defeat offers a rematch, which RematchClicked handles.
            rematchButton.gameObject.SetActive(true);
            rematchClicked = false;
        }
        else
        {
            // Only a win pays coins, so only a win offers to double them.
            doubleCoins.SetActive(true);
        }
    }

    /// <summary>
    /// Training counterpart of DisplayInformation, sharing skipDisplayInformation. It shows floors
    /// smashed, animates the monster XP, lists the candies and adds player XP on the training bar.
    /// Then it offers continue and, if sessions remain, another training.
    /// </summary>
    IEnumerator TrainingDisplayInformation(Monster myMonster, Monster monsterPrefab, int score, int xpCandies)
    {
        // Candies are granted at once, before any display, so skipping the animation does not lose
        // them.
        for(int i = 0; i < xpCandies; i++)
        {
            xpUpItem.GiveAFreeOne();
        }

        skipDisplayInformation = false;
        trainingContinueButton.gameObject.SetActive(false);
        TrainingAvailableButton.SetActive(false);
        normalComplete.SetActive(false);
        gauntlettComplete.SetActive(false);
        rematchClicked = false;
        doubleCoins.SetActive(false);
        xpRewardSlot.SetActive(false);
        coinRewardSlot.SetActive(false);
        gemRewardSlot.SetActive(false);
        playerXpRewardSlot.SetActive(false);
        eggRewardSlot.SetActive(false);
        doubleCoinReward.SetActive(false);

        xpEarnedTraining.text = string.Empty;
        xpUpTraining.text = string.Empty;
        floorsSmashedTraining.text = string.Empty;

        statsText.text = myMonster.GetFormattedStats();
        levelTxt.text = myMonster.Level.ToString("N0");
        nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");
        if (myMonster.Level >= myMonster.MaxLevel)
        {
            maxLevelTxt.enabled = true;
            nextLevelTxt.enabled = false;
            levelTxt.enabled = false;
        }
        else
        {
            maxLevelTxt.enabled = false;
            nextLevelTxt.enabled = true;
            levelTxt.enabled = true;
        }

        float time = 0;
        while (time < 1f && !skipDisplayInformation)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        floorsSmashedTraining.text = "FLOORS SMASHED: " + score.ToString("N0");

        xpBar.DisplayForMonsterXP(myMonster);

        time = 0;
        while (time < 1f && !skipDisplayInformation)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        int xpReward = score * XPPerBuilding;

        xpEarnedTraining.text = "XP EARNED: " + xpReward.ToString("N0");

        StartCoroutine(xpBar.IncreaseMonsterXP(myMonster, xpReward, statsText, monsterRenderer));

        while (xpBar.AddingXP && !skipDisplayInformation)
        {
            yield return new WaitForEndOfFrame();
        }

        time = 0;
        while (time < .5f && !skipDisplayInformation)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        xpUpTraining.text = "XP UP: " + xpCandies.ToString("N0");

        time = 0;
        while (time < .5f && !skipDisplayInformation)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Truncated to an int, so a score below 4 gives no player XP and the slot stays hidden.
        int playerXpReward = (int)(score * playerXpPerBuilding);

        if (playerXpReward != 0)
        {
            playerXpRewardText.text = "x" + playerXpReward.ToString("N0");
            playerXpRewardSlot.SetActive(true);
            StartCoroutine(playerLevelBarTraining.AddPlayerXP(playerXpReward));

            while (playerLevelBarTraining.AddingXP && !skipDisplayInformation)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        trainingContinueButton.gameObject.SetActive(true);

        if(SaveData.TrainingLeft > 0)
        {
            TrainingAvailableButton.SetActive(true);
        }
        else
        {
            TrainingAvailableButton.SetActive(false);
        }

        // The maximum shown is the constant SaveData.maxTraining, not a saved value.
        trainingCapacity.text = SaveData.TrainingLeft + "/" + SaveData.maxTraining;

    }

    private void Awake()
    {
        // Subscribes once when the component wakes, so VideoWatched sees every watched video and
        // filters them by id.
        UnityAdsInstance.OnVideoWatched += VideoWatched;
    }

    void VideoWatched(string videoId)
    {
        // Only the id requested by DoubleClick pays out. The stored reward is added again, the
        // text shows that extra amount, and the stored value doubles, so a 200 coin win becomes
        // 400 with x200 shown.
        if (videoId.Equals("Double Coins"))
        {
            SaveData.Money += coinReward;

            doubleCoinRewardText.text = "x" + coinReward;
            coinReward = coinReward * 2;

            doubleCoins.SetActive(false);
            doubleCoinReward.SetActive(true);
        }
    }

    public void DoubleClick()
    {
        // The offer is hidden as soon as it is pressed. doubleCoinReward appears only once
        // VideoWatched reports the video.
        doubleCoins.SetActive(false);
        UnityAdsInstance.ShowVideo("Double Coins", "rewardedVideo");
    }

    public void GauntlettCompleteContinue()
    {
        MenuManager.Instance.ShowMapScreen();
    }

    public void TrainingCompleteContinue()
    {
        MenuManager.Instance.ShowMapScreen();
    }

    public void ReturnToTournamentInfoScreen()
    {
        MenuManager.Instance.ShowTournamentInfoScreen(tournament);
    }

    public void CollectClicked()
    {
        MenuManager.Instance.ShowTournamentCompleteScreen(tournament);
    }

    /// <summary>
    /// Polls every frame until DismissXPTutorial deactivates the panel.
    /// </summary>
    IEnumerator ShowXPTutorial()
    {
        xpTutorial.SetActive(true);
        while(xpTutorial.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public void DismissXPTutorial()
    {
        xpTutorial.SetActive(false);
    }

    public void RematchClicked()
    {
        // The energy check uses the monster field, the prefab set by SetTournamentMonsters. With
        // enough energy and no rematch yet, energy is spent and the same round starts with the
        // previewed prefab. Without enough energy, the refill panel opens instead.
        if (monster.EnergyRemaining >= tournament.Rounds[roundNumber].EnergyCost && !rematchClicked)
        {
            rematchClicked = true;
            monster.ConsumeEnergy(tournament, roundNumber);
            StartCoroutine(MenuManager.Instance.ShowBattleScreen(tournament, roundNumber, monsterRenderer.MonsterPrefab));
        }
        else if (!rematchClicked)
        {
            RefreshEnergyPressed();
        }
    }

    public void TryGauntletPressed()
    {
        StartCoroutine(MenuManager.Instance.ShowBattleScreenGauntlett(monsterRenderer.MonsterPrefab));
        // This marks the gauntlett as unlocked, after which continue also shows on later defeats.
        SaveData.UnlockedGauntlett = true;
    }

    public void RefreshEnergyPressed()
    {
        refillEnergyPanel.DisplayForMonster(monster);
    }

    public void SkipRewards()
    {
        skipDisplayInformation = true;
    }

    /// <summary>
    /// SetTournamentMonsters swaps these two according to win or loss.
    /// </summary>
    [SerializeField]
    GameObject rewards;
    [SerializeField]
    GameObject tryGauntlett;

    /// <summary>
    /// Coins paid by the last tournament win. VideoWatched doubles this value.
    /// </summary>
    int coinReward;
}
