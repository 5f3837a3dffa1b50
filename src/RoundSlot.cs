/*
 * Shows one tournament round's enemy portrait, and hides the slot when roundNumber is past the
 * last round. Rounds below Progress are already beaten, so their portrait is tinted 0.6 grey and
 * the defeated marker is shown. For example, Progress 2 greys rounds 0 and 1 and leaves round 2
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundSlot : MonoBehaviour
{
    [SerializeField]
    private Image monsterImage;
    [SerializeField]
    private GameObject defeated;

    public void SetRound(Tournaments.Tournament tournament, int roundNumber)
    {
        if (roundNumber >= tournament.Rounds.Length)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            monsterImage.sprite = tournament.Rounds[roundNumber].EnemyPrefab.Portrait;
            if (tournament.Progress > roundNumber)
            {
                monsterImage.color = new Color(0.6f, 0.6f, 0.6f);
            }
            else
            {
                monsterImage.color = Color.white;
            }
            defeated.SetActive(tournament.Progress > roundNumber);
        }
    }
}
