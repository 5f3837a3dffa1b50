/*
 * Builds the round list for one tournament, shows a one-time tutorial, and scrolls the list to the
 * player's progress. SetTournament must run before the screen is enabled, because MyEnable's
 * coroutine reads the tournament field. The slot for round index 1 is kept in secondSlot only
 * while the tutorial is showing. SetStartScroll then places a blocker on it, and DismissTutorial
 * removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618
public class TournamentInfoScreen : Menu {

    public Transform RoundScrollHolder;
    public TournamentSlot TournamentSlotPrefab;
    public PrizeSlot PrizeSlotPrefab;
    private Tournaments.Tournament tournament;

    [SerializeField]
    ScrollRect scrollView;

    [SerializeField]
    GameObject tournamentInfoTutorial;

    [SerializeField]
    Text fightsCompleted;

    TournamentSlot secondSlot;


    public override void MyStart()
    {
        base.MyStart();
    }

    internal void SetTournament(Tournaments.Tournament tournament)
    {
        this.tournament = tournament;
        // Destroys the slots from any earlier tournament before building new ones.
        foreach (Transform child in RoundScrollHolder)
        {
            Destroy(child.gameObject);
        }
        // Rounds are added last to first, so the final round comes first among the holder's
        // children.
        for (int i = tournament.Rounds.Length - 1; i >= 0; i--)
        {
            Tournaments.Tournament.Round round = tournament.Rounds[i];
            TournamentSlot slot = Instantiate(TournamentSlotPrefab, RoundScrollHolder, false);
            slot.SetRoundInfo(round, i, tournament);
            if (i == 1)
            {
                secondSlot = slot;
            }


        }

        // The tutorial appears only after at least one round is won, and it is marked complete at
        // once so it shows a single time.
        if (tournament.Progress > 0 && !TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TOURNAMENT_INFO))
        {
            TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TOURNAMENT_INFO);
            tournamentInfoTutorial.SetActive(true);
            // For example, progress 2 of 5 rounds gives 0.4.
            scrollView.verticalNormalizedPosition = (float)tournament.Progress / tournament.Rounds.Length;
        }
        else
        {
            // Clearing secondSlot stops SetStartScroll from adding a blocker when the tutorial is
            // not shown.
            secondSlot = null;
            tournamentInfoTutorial.SetActive(false);
        }

        fightsCompleted.text = "战斗胜利: " + tournament.Progress + "/" + tournament.Rounds.Length;

    }

    public override void MyEnable()
    {
        
        StartCoroutine(SetStartScroll());
    }


    IEnumerator SetStartScroll()
    {
        // Waiting until the end of the frame lets the layout size the new slots before the scroll
        // position is applied.
        yield return new WaitForEndOfFrame();
        scrollView.verticalNormalizedPosition = (float)tournament.Progress / tournament.Rounds.Length;
        if (secondSlot != null)
        {
            secondSlot.SetBlocker(tournamentInfoTutorial.transform);
        }

    }

    public override void BackPressed()
    {
        // With no previous menu, Back goes to the map for this tournament.
        if (previousMenu == null)
        {
            MenuManager.Instance.ShowMapScreen(tournament, false);
        }
        else
        {
            MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
        }
    }

    public void DismissTutorial()
    {
        tournamentInfoTutorial.SetActive(false);
        TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TOURNAMENT_INFO);
        if (secondSlot != null)
        {
            secondSlot.RemoveBlocker();
        }
    }


}
#pragma warning restore 0618
