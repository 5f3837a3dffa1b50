/*
 * Displays a monster's rampage gauge by scaling Bar's Y to 1 − RampagePerc, so the bar shrinks as
 * rampage fills. SetMonster snaps the scale, and Update eases toward it. Once rampage reaches 1
 * and the POTION tutorial is done, the flash image pulses and the blocker is disabled; otherwise
 * both are reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class RampageBar : MonoBehaviour
{
    private Monster monster;
    public RectTransform Bar;
    [SerializeField]
    private Text x2Text;

    [SerializeField]
    private Image flashImage;

    [SerializeField]
    public Image blocker;

    private float flashTime;

    public void SetMonster(Monster monster)
    {
        this.monster = monster;
        Bar.localScale = new Vector3(Bar.localScale.x, 1f - monster.RampagePerc, Bar.localScale.z);
    }

    private void Update()
    {
        if (monster != null)
        {
            // A lerp factor of 3·deltaTime closes about 5% of the gap per frame at 60 fps (3/60).
            Bar.localScale = new Vector3(Bar.localScale.x, Mathf.Lerp(Bar.localScale.y, 1f - monster.RampagePerc, Time.deltaTime * 3f), Bar.localScale.z);
            if (monster.RampagePerc >= 1f && TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION))
            {
                flashTime += Time.deltaTime * 1.5f;
                // LerpUnclamped with |sin| in 0..1 moves the colour back and forth between white
                // and grey.
                flashImage.color = Color.LerpUnclamped(Color.white, Color.grey, Mathf.Abs(Mathf.Sin(flashTime)));

                blocker.enabled = false;
            }
            else
            {
                flashTime = 0f;
                flashImage.color = Color.white;
                blocker.enabled = true;

            }
            x2Text.gameObject.SetActive(monster.HasDoubleRampage);
        }
    }
}
