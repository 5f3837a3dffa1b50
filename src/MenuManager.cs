/*
 * Switches the game between full-screen menus, shows and hides overlay panels on top of them, and
 * routes the back button, while also handling app-level setup for ads, purchases, notifications
 * and audio. Awake publishes the single instance, and Start hides every screen, calls MyStart on
 * each, and opens the start screen. Each public Show method first passes data to its target screen
 * and then runs the ShowMenu coroutine. ShowMenu swaps currentMenu, applies that menu's
 * cameraSettings to the bars, banner and background, and then checks for unhatched eggs and
 * monsters that need to evolve. Overlay panels are toggled with SetActive and never change
 * currentMenu, which Update drives every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake and null before it runs; if a second MenuManager wakes, it replaces the
    /// first.
    /// </summary>
    private static MenuManager instance;


    [Header("Menus")]
    [SerializeField]
    private Menu startScreen;
    [SerializeField]
    private BattleScreen battleScreen;
    [SerializeField]
    private MapScreen mapScreen;
    [SerializeField]
    private EndBattleScreen endBattleScreen;
    [SerializeField]
    private TournamentInfoScreen tournamentScreen;
    [SerializeField]
    private CharacterSelectScreen characterSelectScreen;
    [SerializeField]
    private SettingsScreen settingsMenu;
    public ShopScreen ItemShopScreen;
    [SerializeField]
    private CompletedTournamentScreen tournamentCompleteScreen;

    [SerializeField]
    private TopBar topBar;
    [SerializeField]
    private BaseBar baseBar;
    [SerializeField]
    private GameObject background;
    [SerializeField]
    private HatchPanel hatchPanel;
    [SerializeField]
    private HatchPanelMonsterSelect hatchPanelMonsterSelect;
    [SerializeField]
    private CharacterInfoScreen characterInfoPanel;
    [SerializeField]
    private EvolveMonsterPanel evolveMonsterPanel;
    [SerializeField]
    private OpenBoxPanel openBoxPanel;
    [SerializeField]
    private IAPScreen iAPScreen;
    [Header("Camera Transition")]
    public SimpleBlit cameraCover;
    public Material fadeMaterial;
    public const float TRANSITION_TIME = .3f;
    public GameObject adAdjuster;

    [Header("Battle Lines")]
    public BattleIntroLines IntroLines;

    /// <summary>
    /// Set to startScreen in Start and replaced only in ShowMenu, so GetCurrentScreenName needs
    /// Start to have run.
    /// </summary>
    private Menu currentMenu;

    private GameController gameController;
    public Material PulseMaterial;

    public static MenuManager Instance
    {
        get
        {
            return instance;
        }
    }

    public TopBar MenuTopBar
    {
        get
        {
            return topBar;
        }
    }

    internal void RefreshMonsterSelectScroll()
    {
        this.characterSelectScreen.RefreshScroll();
    }

    /// <summary>
    /// Unity calls this with pause true when the app goes to the background and false when it
    /// returns. On pause, four reminders are scheduled at local noon. Worked case for a Friday
    /// afternoon: passed is 1, so Saturday gives (6 - 5 - 1 + 7) % 7 + 1 = 1 (tomorrow), Monday
    /// gives 2 + 1 = 3, and Thursday gives 5 + 1 = 6.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        // Reminders are scheduled only while the notifications setting is on.
        if (pause && SaveData.Notifications)
        {

            // Noon today in local time; every reminder falls at noon on its day.
            DateTime midDayToday = DateTime.Now.Date.AddHours(12);
            // After noon today's midday has passed, so the count starts from tomorrow.
            int passed = DateTime.Now > midDayToday ? 1 : 0;

            // Steps from today's weekday forward to Saturday; the +7 keeps the value non-negative
            // before the modulo, so the result is in 0..7: 0 on a Saturday morning and 7 on a
            // Saturday afternoon. For example, on a Wednesday (3) morning: (6 - 3 + 7) % 7 = 3.
            int daysUntilSaturday = ((int)DayOfWeek.Saturday - (int)midDayToday.DayOfWeek - passed + 7) % 7 + passed;
            DateTime saturday = midDayToday.AddDays(daysUntilSaturday);

            // Same formula for Monday and Thursday. On a Wednesday morning: Monday gives (1 - 3 +
            // 7) % 7 = 5 and Thursday gives (4 - 3 + 7) % 7 = 1.
            int daysUntilMonday = ((int)DayOfWeek.Monday - (int)midDayToday.DayOfWeek - passed + 7) % 7 + passed;
            int daysUntilThursday = ((int)DayOfWeek.Thursday - (int)midDayToday.DayOfWeek - passed + 7) % 7 + passed;

            Debug.Log("DAYS UNTIL SATURDAY = " + daysUntilSaturday);
            Debug.Log("DAYS UNTIL MONDAY = " + daysUntilMonday);
            Debug.Log("DAYS UNTIL THURSDAY = " + daysUntilThursday);

            DateTime monday = midDayToday.AddDays(daysUntilMonday);
            DateTime thursday = midDayToday.AddDays(daysUntilThursday);

            string boxingGlove = "👊";
            string saleText = "💎";
            string bird = "🐦";

            Debug.Log("Saturday = " + saturday);
            // The last argument differs in each of the four calls. The fourth call repeats the
            // Monday reminder one week later, so two Mondays are covered.
            PluginInterface.NativeInstance.SetNotification(monday , "Monster Battles" + boxingGlove, "Get Your Monday off to a SMASHY start!", 0);
            PluginInterface.NativeInstance.SetNotification(thursday, "Monster Battles" + boxingGlove, "Lemme Smash! " + bird, 4);
            PluginInterface.NativeInstance.SetNotification(saturday , "Monster Pack Sale " + saleText, "This Weekend ONLY, get Double Currency!", 1);
            PluginInterface.NativeInstance.SetNotification(monday.AddDays(7), "Monster Battles" + boxingGlove, "Get Your Monday off to a SMASHY start!", 2);   
            
            
            
        }
        else
        {
            // When the app resumes (or pauses with the setting off), all pending reminders are
            // cancelled; they are scheduled again the next time it pauses with the setting on.
            PluginInterface.NativeInstance.CancelNotifications();
        }


    }



    /// <summary>
    /// activeSelf reads the panel's own active flag, which is the same flag that ShowIAPScreen and
    /// BackPressed set.
    /// </summary>
    internal bool IsIAPScreenShowing()
    {
        return this.iAPScreen.gameObject.activeSelf;
    }

    internal string GetCurrentScreenName()
    {
        return currentMenu.gameObject.name;
    }

    /// <summary>
    /// The lookup is lazy. When no GameController is found, the cached value stays null and the
    /// scene is searched again on the next access.
    /// </summary>
    public GameController GameController
    {
        get
        {
            if(gameController == null)
            {
                gameController = FindObjectOfType<GameController>();
            }
            return gameController;
        }
    }

    internal void ShowOpenBoxScreen()
    {
        openBoxPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unity runs Awake before any Start, so other objects can use Instance from their own Start.
    /// This also caps the frame rate at 60, stops the screen from dimming, requests the house-ad
    /// data and applies the saved volume.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        PluginInterface.HouseAdInstance.GetXMLFromServer(true);
        AudioListener.volume = SaveData.Volume;


    }

    /// <summary>
    /// Returns true only while the battle fade loop in ShowMenu is running.
    /// </summary>
    internal bool StartingBattle()
    {
        return menuTransition;
    }

    /// <summary>
    /// Appends the nine IAP screen products to the shared list and then creates billing. The list
    /// is never cleared, so a second call would add every product again.
    /// </summary>
    private void SetUpPurchases()
    {
        if (PluginInterface.products == null)
        {
            PluginInterface.products = new List<PluginInterface.AVIAP>();
        }
        PluginInterface.products.Add(iAPScreen.coins1);
        PluginInterface.products.Add(iAPScreen.coins2);
        PluginInterface.products.Add(iAPScreen.coins3);
        PluginInterface.products.Add(iAPScreen.coins4);
        PluginInterface.products.Add(iAPScreen.gems1);
        PluginInterface.products.Add(iAPScreen.gems2);
        PluginInterface.products.Add(iAPScreen.gems3);
        PluginInterface.products.Add(iAPScreen.resourcePack);
        PluginInterface.products.Add(iAPScreen.resourceSalePack);
        PluginInterface.BillingInstance.Create();

    }

    private void BuyCoins1()
    {
    }

    /// <summary>
    /// Starts at 0, so the first eligible ShowInterstitial call shows an ad.
    /// </summary>
    int toNextShow;
    public GameObject HouseAd;
    int shows=0;

    /// <summary>
    /// Tick 0 is year 1, so the 120-second check also passes on the first call.
    /// </summary>
    private DateTime lastShow = new DateTime(0);
    /// <summary>
    /// Works only after the first tournament is completed and while ads are enabled, and it reads
    /// TournamentList[0], so that list must not be empty. Each call counts down, and an ad shows
    /// when the count reaches zero or more than 120 seconds have passed since the last ad. The
    /// count then resets to 3. Every third ad shown is the house ad: shows 1 and 2 go to AdMob, and
    /// show 3 is the house ad.
    /// </summary>
    public void ShowInterstitial()
    {
        if (Tournaments.Instance.TournamentList[0].Completed && SaveData.ShowAds)
        {
            toNextShow--;
            if (toNextShow <= 0 || DateTime.Now.Subtract(lastShow).TotalSeconds > 120)
            {
                shows++;
                if (shows % 3 == 0)
                {
                    HouseAd.SetActive(true);
                }
                else
                {
                    PluginInterface.AdmobInstance.ShowIntersitial();
                }
                lastShow = DateTime.Now;
                toNextShow = 3;
            }
        }
    }

    // Use this for initialization
    [SerializeField]
    private SimpleBlit simpleBlit;
    void Start()
    {
        if (SaveData.ShowAds)
        {
            // The banner is only created and positioned here; ShowMenu decides on each switch
            // whether it is visible.
            PluginInterface.AdmobInstance.Create();

            //This sets up where the banner ad should be placed
            PluginInterface.AdmobInstance.SetBannerConfiguration(PluginInterface.AVAdPositionConfiguration.eAdConfigBottomCenter);
        }

        AVAchievementManager achievementManager = AVAchievementManager.Instance;
        PluginInterface.GameServicesInstance.SignIn();
        //Back ground music chosen here
        BGMManager.Instance.SwitchBGM(BGMManager.BGM.MENU);
        Debug.Log("SETUP PURCHASE");
        SetUpPurchases();

        PluginInterface.UnityAdsInstance.NoVideoAvailable += NoVideoAvailable;

        // All screens are deactivated before any MyStart call, so each one initializes while
        // inactive and only the start screen is switched back on.
        startScreen.gameObject.SetActive(true);
        battleScreen.gameObject.SetActive(false);
        mapScreen.gameObject.SetActive(false);
        endBattleScreen.gameObject.SetActive(false);
        tournamentScreen.gameObject.SetActive(false);
        characterSelectScreen.gameObject.SetActive(false);
        settingsMenu.gameObject.SetActive(false);
        ItemShopScreen.gameObject.SetActive(false);
        tournamentCompleteScreen.gameObject.SetActive(false);

        startScreen.MyStart();
        battleScreen.MyStart();
        mapScreen.MyStart();
        endBattleScreen.MyStart();
        tournamentScreen.MyStart();
        characterSelectScreen.MyStart();
        settingsMenu.MyStart();
        ItemShopScreen.MyStart();
        tournamentCompleteScreen.MyStart();

        // Overlay panels begin hidden. BackPressed treats an active panel as open.
        hatchPanel.gameObject.SetActive(false);
        hatchPanelMonsterSelect.gameObject.SetActive(false);
        characterInfoPanel.gameObject.SetActive(false);
        evolveMonsterPanel.gameObject.SetActive(false);
        openBoxPanel.gameObject.SetActive(false);

        // ShowMenu compares against and disables currentMenu, so it must be set before any Show
        // method runs.
        currentMenu = startScreen;

        topBar.EnableBackButton(currentMenu.cameraSettings.CanPressBack);

        // Only the initial state. ShowMenu later sets the base bar from each menu's ShowBaseBar
        // setting without checking this flag.
        if (!SaveData.HatchedFirstMonster)
        {
            baseBar.gameObject.SetActive(false);
        }

        startScreen.MyEnable();

        string output = PluginInterface.NativeInstance.FromNotification();
    }

    private void NoVideoAvailable(string videoId)
    {
        AVMsgBox.Show("No Video Available", "No Video Available");
    }

    // Update is called once per frame
    void Update()
    {
        // Only the current menu gets a per-frame update; hidden menus get none.
        currentMenu.MyUpdate();
    }

    /// <summary>
    /// Handles one thing per press, in priority order: an open dialog, then the IAP screen,
    /// character info, hatch panel, hatch monster select and open box. If none of these is open,
    /// the press goes to the current menu, but only when its settings allow back.
    /// </summary>
    public void BackPressed()
    {
        if(AVMsgBox.IsShowingDialog())
        {

            Debug.Log("Dismiss");
            AVMsgBox.Dismiss();
            return;
        }

        if(iAPScreen.gameObject.activeSelf)
        {
            iAPScreen.gameObject.SetActive(false);
        }
        else
        if (characterInfoPanel.gameObject.activeSelf)
        {
            characterInfoPanel.gameObject.SetActive(false);
        }
        else
        if (hatchPanel.gameObject.activeSelf)
        {
            hatchPanel.BackPressed();
        }
        else
         if (hatchPanelMonsterSelect.gameObject.activeSelf)
        {
            hatchPanelMonsterSelect.BackPressed();
        }
        else
        if (openBoxPanel.gameObject.activeSelf)
        {
            openBoxPanel.BackPressed();
        }
        else
        if (currentMenu.cameraSettings.CanPressBack)
        {
            currentMenu.BackPressed();
        }
    }

    public BattleScreen BattleScreen
    {
        get
        {
            return battleScreen;
        }
    }

    /// <summary>
    /// Read through StartingBattle; true only during the battle fade.
    /// </summary>
    private bool menuTransition;

    /// <summary>
    /// Returns at once when the target is already current, so a repeated request changes nothing,
    /// not even the music. Only the battle screen yields. Every other menu is fully switched before
    /// StartCoroutine returns to the caller.
    /// </summary>
    IEnumerator ShowMenu(Menu menu, Action enableAction=null)
    {

        if (menu == currentMenu)
        {
            yield break;
        }

        // Music changes at the start of a switch, before the battle fade begins.
        BGMManager.Instance.SwitchBGM(menu.cameraSettings.backgroundSound);

        //Transition To Battle
        if(menu==battleScreen)
        {
            menuTransition = true;
            simpleBlit.enabled=true;
            // The fade cutoff rises by one frame's deltaTime per frame until it reaches 1, which
            // takes about one second; at 60 fps that is roughly 60 frames.
            float time = 0;
            while (time < 1f)
            {
                time = time + Time.deltaTime;
                fadeMaterial.SetFloat("_Cutoff", time);
                yield return new WaitForEndOfFrame();
                
            }
            // The character info panel is closed while the fade still covers the screen, before
            // the battle is shown.
            characterInfoPanel.gameObject.SetActive(false);
            menuTransition = false;
            simpleBlit.enabled = false;
        }



        // Each switch either shows or hides the banner, and adAdjuster is kept in step with it.
        if (menu.cameraSettings.showAdMobBanner && SaveData.ShowAds)
        {
            PluginInterface.AdmobInstance.ShowBanner();
            adAdjuster.SetActive(true);
        }
        else
        {
            PluginInterface.AdmobInstance.HideBanner();
            adAdjuster.SetActive(false);
        }

        IntroLines.enabled = menu.cameraSettings.PlayLines;

        // The old menu must be disabled before currentMenu is reassigned. Reassigning first would
        // disable the new menu instead.
        currentMenu.gameObject.SetActive(false);
        currentMenu.MyDisable();

        currentMenu = menu;
        baseBar.SetCurrentScreen(menu);

        menu.gameObject.SetActive(true);
        menu.MyEnable();
        // Bar, background and back-button visibility come from the new menu's settings on every
        // switch.
        topBar.gameObject.SetActive(currentMenu.cameraSettings.ShowTopBar);
        baseBar.gameObject.SetActive(currentMenu.cameraSettings.ShowBaseBar);
        background.SetActive(currentMenu.cameraSettings.ShowBackground);
        topBar.EnableBackButton(currentMenu.cameraSettings.CanPressBack);

       
        {
            // After every switch, any golden or free egg brings up a hatch prompt unless a hatch
            // panel is already open; OK opens the hatch panel.
            if (SaveData.GoldenEggs > 0 || SaveData.FreeEggs>0)
            {
                if (!hatchPanel.gameObject.activeSelf && !hatchPanelMonsterSelect.gameObject.activeSelf)
                {
                    AVMsgBox.Show("Free Egg", "Oh wow you've earned an egg, lets hatch it to see what monster it is",AVMsgBoxType.OK,(AVMsgBoxResponse response) =>
                    {
                        if(response==AVMsgBoxResponse.OK)
                        {
                            Instance.ShowMonsterMenu();
                        }
                    }, true);
                }
            }

            // After the egg check, one monster that needs to evolve is handed to the evolve panel.
            Monster toEvolve = GetMonsterToEvolve();
            if (toEvolve != null)
            {
                evolveMonsterPanel.EvolveMonster(toEvolve);
            }

        }

        // Leaves the fade cutoff at 0 after every switch.
        fadeMaterial.SetFloat("_Cutoff", 0);

        yield break;
    }

    /// <summary>
    /// AskedToRate is set right after the first dialog is requested, outside the callbacks, so the
    /// prompt is offered only once whatever the answer. A YES leads to a second dialog, and a YES
    /// there opens the store.
    /// </summary>
    public void AskToRate()
    {
        if (!SaveData.AskedToRate)
        {
            AVMsgBox.Show("Are you enjoying this game?", "Are you enjoying this game?",AVMsgBoxType.YES_NO,(AVMsgBoxResponse response) => 
            {
                if (response == AVMsgBoxResponse.YES)
                {
                    AVMsgBox.Show("Would you rate this game 5 Star?", "Would you rate this game 5 Star?" + Environment.NewLine + "<sprite=4><sprite=4><sprite=4><sprite=4><sprite=4>",AVMsgBoxType.YES_NO,(AVMsgBoxResponse rateResponse) =>
                    {
                        if (rateResponse == AVMsgBoxResponse.YES)
                        {
                            PluginInterface.NativeInstance.OpenStoreToRate();
                        }
                    });
                }
            });

            SaveData.AskedToRate = true;
        }
    }

    /// <summary>
    /// Returns the first monster in AllMonsters order that needs to evolve, or null when none does.
    /// </summary>
    private Monster GetMonsterToEvolve()
    {
        foreach (Monster monster in MonsterPrefabs.Instance.AllMonsters)
        {
            if (monster.NeedsToEvolve())
            {
                return monster;
            }
        }
        return null;
    }

    #region PublicMethods

    public void ShowStartScreen()
    {
        StartCoroutine(ShowMenu(startScreen));
    }

    /// <summary>
    /// The tournament and pan direction are set before the switch, so the map has them when it is
    /// enabled.
    /// </summary>
    public void ShowMapScreen(Tournaments.Tournament tournament, bool panToRight = false)
    {

        mapScreen.SetTournament(tournament, panToRight);
        StartCoroutine(ShowMenu(mapScreen));
    }

    /// <summary>
    /// Before the first monster is hatched, this opens the hatch panel instead of the map; after
    /// that, it opens the map with no tournament.
    /// </summary>
    public void ShowMapScreen()
    {
        if (!SaveData.HatchedFirstMonster)
        {
            Debug.Log("SHOW MONSTER MENU");
            ShowMonsterMenu();
        } else
        {
            Debug.Log("SHOW TOURNAMENT MENU");
            {
                mapScreen.SetTournament(null, false);
                StartCoroutine(ShowMenu(mapScreen));
            }
        }


    }

    /// <summary>
    /// The previous menu is recorded only when the player comes from outside the battle flow, so
    /// leaving this screen never returns to the battle or end-battle screen.
    /// </summary>
    public void ShowTournamentInfoScreen(Tournaments.Tournament tournament)
    {
        if (currentMenu != endBattleScreen && currentMenu != battleScreen)
        {
            tournamentScreen.SetPreviousMenu(currentMenu);
        }
        battleScreen.ClearBattle();
        tournamentScreen.SetTournament(tournament);
        StartCoroutine(ShowMenu(tournamentScreen));
    }


    /// <summary>
    /// ShowMenu enables a screen other than the battle before its first yield, so the tournament is
    /// set first.
    /// </summary>
    public void ShowTournamentCompleteScreen(Tournaments.Tournament tournament)
    {
        tournamentCompleteScreen.SetTournament(tournament);
        StartCoroutine(ShowMenu(tournamentCompleteScreen));
    }

    /// <summary>
    /// SetPreviousMenu gets the menu being left, so it must run before ShowMenu replaces
    /// currentMenu.
    /// </summary>
    public void ShowCharacterSelectScreen(Tournaments.Tournament tournament,int roundNumber)
    {
        characterSelectScreen.SetPreviousMenu(currentMenu);
        characterSelectScreen.SetRoundInfo(tournament, roundNumber);
        StartCoroutine(ShowMenu(characterSelectScreen));
    }

    internal void ShowCharacterInfoScreenGauntlett(Monster monster)
    {
        characterInfoPanel.SetMonsterInfoGauntlett(monster);
        characterInfoPanel.Show();
    }

    internal void ShowCharacterInfoScreenTraining(Monster monster)
    {
        characterInfoPanel.SetMonsterInfoTraining(monster);
        characterInfoPanel.Show();
    }

    public void ShowCharacterSelectScreenForGauntlett()
    {
        characterSelectScreen.SetPreviousMenu(currentMenu);
        characterSelectScreen.SetGauntlettMode();
        StartCoroutine(ShowMenu(characterSelectScreen));
    }

    public void ShowCharacterSelectScreenForTraining()
    {
        characterSelectScreen.SetPreviousMenu(currentMenu);
        characterSelectScreen.SetTrainingMode();
        StartCoroutine(ShowMenu(characterSelectScreen));
    }

    /// <summary>
    /// Only fills and shows the character info overlay; currentMenu stays the same.
    /// </summary>
    public void ShowCharacterInfoScreen(Tournaments.Tournament tournament, int roundNumber, Monster monster,bool ignorePrevious=false,bool showClose=true)
    {
        characterInfoPanel.SetMonsterInfo(monster, tournament, roundNumber,showClose);

        characterInfoPanel.Show();
    }

    /// <summary>
    /// This is a coroutine, so a caller must start it. It finishes after the battle fade completes,
    /// and the battle is set up before the fade starts.
    /// </summary>
    public IEnumerator ShowBattleScreen(Tournaments.Tournament tournament, int roundNumber, Monster monster)
    {
        battleScreen.ClearBattle();
        battleScreen.SetUpBattle(tournament, roundNumber, monster);
        yield return StartCoroutine(ShowMenu(battleScreen));
        yield break;
    }

    public IEnumerator ShowBattleScreenGauntlett( Monster monster)
    {
        battleScreen.ClearBattle();
        battleScreen.SetUpGauntlett(monster);
        yield return StartCoroutine(ShowMenu(battleScreen));
        yield break;
    }

    public IEnumerator ShowBattleScreenTraining( Monster monster)
    {
        battleScreen.ClearBattle();
        battleScreen.SetUpTraining( monster);
        yield return StartCoroutine(ShowMenu(battleScreen));
        yield break;
    }

    /// <summary>
    /// The shop records the menu being left before the switch.
    /// </summary>
    public void ShopShopScreen()
    {
        ItemShopScreen.SetPreviousMenu(currentMenu);
        StartCoroutine(ShowMenu(ItemShopScreen));

    }

    /// <summary>
    /// Because ShowMenu does not yield for this screen, the end-battle screen is enabled before
    /// SetTournamentMonsters runs. The same order holds in the two overloads below.
    /// </summary>
    public void ShowEndBattleScreen(Monster myMonsterPrefab,Monster myMonster, Monster enemyMonster, Tournaments.Tournament tournament, int roundNumber)
    {
        battleScreen.ClearBattle();
        StartCoroutine(ShowMenu(endBattleScreen));
        endBattleScreen.SetTournamentMonsters(myMonsterPrefab, myMonster, enemyMonster, tournament, roundNumber);
    }

    public void ShowEndBattleScreen(Monster myMonsterPrefab, Monster myMonster, List<Monster> enemyMonsters)
    {
        battleScreen.ClearBattle();
        StartCoroutine(ShowMenu(endBattleScreen));
         endBattleScreen.SetMonsters( myMonster, myMonsterPrefab, enemyMonsters);
    }

    public void ShowEndTrainingScreen(Monster myMonsterPrefab, Monster myMonster, int score, int xpCandies)
    {
        battleScreen.ClearBattle();
        StartCoroutine(ShowMenu(endBattleScreen));
        endBattleScreen.SetTraining( myMonster, myMonsterPrefab, score, xpCandies);
    }

    public void ShowSettingsScreen()
    {
        settingsMenu.SetPreviousMenu(currentMenu);
        StartCoroutine(ShowMenu(settingsMenu));
    }

    /// <summary>
    /// Opens the hatch panel as an overlay over the current menu.
    /// </summary>
    public void ShowMonsterMenu(bool forceFreeHatch=false)
    {
        hatchPanel.Show(forceFreeHatch);
    }

    /// <summary>
    /// The monster is passed in before the panel is shown.
    /// </summary>
    public void ShowMonsterMenuMonsterSelect(Monster monster)
    {
        hatchPanelMonsterSelect.SetMonsterInfo(monster);
        hatchPanelMonsterSelect.Show(false);
    }

    /// <summary>
    /// Nothing happens when previousMenu is already the current menu.
    /// </summary>
    internal void ReturnToPreviousMenu(Menu previousMenu)
    {
        StartCoroutine(ShowMenu(previousMenu));
    }

    /// <summary>
    /// The IAP screen is an overlay; BackPressed closes it before anything else except a dialog.
    /// </summary>
    public void ShowIAPScreen()
    {
        iAPScreen.gameObject.SetActive(true);
    }

    public void ShowTop()
    {
        topBar.gameObject.SetActive(true);
    }

    public void HideTop()
    {
        topBar.gameObject.SetActive(false);
    }
    #endregion
}
