/*
 * Records finished tutorials as PlayerPrefs ints keyed "Tutorial" plus the enum name, for example
 * "TutorialPOTION". A value of 1 means done, and an absent key counts as not done.
 */
using UnityEngine;

public class TutorialInfo : MonoBehaviour {
    public enum Tutorial { NONE, RAMPAGE, POTION, FIRST_MOVE, FIRST_DAMAGE, SECOND_MOVE, VICTORY, TOURNAMENT_INFO, TYPE_INFO, TAP_TRAIN };

    public static bool CompletedTutorial(Tutorial tutorial)
    {
        return PlayerPrefs.GetInt("Tutorial"+tutorial.ToString(), 0) == 1;
    }

    public static void SetCompletedTutorial(Tutorial tutorial)
    {
        PlayerPrefs.SetInt("Tutorial" + tutorial.ToString(), 1);
    }
}
