/*
 * Plays the versus intro before a battle. PlayIntro fills both names and portraits, picks a
 * type-coloured background for each side and starts the BattleIntro animation. It then launches a
 * coroutine that reapplies the same names, portraits and animation one frame later. The coroutine
 * hides the object once the animator's base layer leaves that state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BattleIntro : MonoBehaviour {
    [SerializeField]
    Text playerName;
    [SerializeField]
    Text enemyName;
    [SerializeField]
    Animator animator;
    [SerializeField]
    Image playerImage;
    [SerializeField]
    Image enemyImage;

    [SerializeField]
    Sprite red, blue, green, yellow, purple;

    [SerializeField]
    Image playerBack;
    [SerializeField]
    Image opponentBack;

    [SerializeField]
    GameObject vs;

    /// <summary>
    /// The object is activated before StartCoroutine because Unity will not start a coroutine on an
    /// inactive GameObject.
    /// </summary>
    internal void PlayIntro (Monster myMonster, Monster enemyMonster) {
        vs.SetActive (false);
        gameObject.SetActive (true);
        playerName.text = myMonster.CharacterName;
        enemyName.text = enemyMonster.CharacterName;
        animator.Play ("BattleIntro");
        playerImage.sprite = myMonster.Portrait;
        enemyImage.sprite = enemyMonster.Portrait;

        StartCoroutine (Disable (myMonster, enemyMonster));

        // A type outside the five listed cases leaves playerBack showing whatever sprite it
        // already had; the opponent switch below behaves the same way.
        switch (myMonster.Type)
        {
            case Monster.MonsterType.RED:
                playerBack.sprite = red;
                break;
            case Monster.MonsterType.BLUE:
                playerBack.sprite = blue;
                break;
            case Monster.MonsterType.GREEN:
                playerBack.sprite = green;
                break;
            case Monster.MonsterType.YELLOW:
                playerBack.sprite = yellow;
                break;
            case Monster.MonsterType.PURPLE:
                playerBack.sprite = purple;
                break;
            default:
                break;
        }

        switch (enemyMonster.Type)
        {
            case Monster.MonsterType.RED:
                opponentBack.sprite = red;
                break;
            case Monster.MonsterType.BLUE:
                opponentBack.sprite = blue;
                break;
            case Monster.MonsterType.GREEN:
                opponentBack.sprite = green;
                break;
            case Monster.MonsterType.YELLOW:
                opponentBack.sprite = yellow;
                break;
            case Monster.MonsterType.PURPLE:
                opponentBack.sprite = purple;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Polls at each frame end until layer 0 is no longer in the BattleIntro state. If the animator
    /// never leaves that state, the object stays active.
    /// </summary>
    IEnumerator Disable (Monster myMonster, Monster enemyMonster) {
        yield return new WaitForEndOfFrame ();

        playerName.text = myMonster.CharacterName;
        enemyName.text = enemyMonster.CharacterName;
        animator.Play ("BattleIntro");
        playerImage.sprite = myMonster.Portrait;
        enemyImage.sprite = enemyMonster.Portrait;

        while (animator.GetCurrentAnimatorStateInfo (0).IsName ("BattleIntro"))
            yield return new WaitForEndOfFrame ();

        gameObject.SetActive (false);
    }



}
