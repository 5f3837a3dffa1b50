/*
 * Revive prompt for a fallen battle monster. On enable, it refreshes counts and prices, hides the
 * basic and video options already used since ResetValues, and switches music. It then starts a
 * countdown that drives timerMaterial's _Cutoff, and when the countdown ends
 * BattleScreen.DontReviveMe is called. The player can revive with an owned or bought item, watch a
 * "Revive" video, or decline, and holding Press speeds up the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using TMPro;

public class RevivePanel : MonoBehaviour
{
    [SerializeField]
    private Text reviveCountText;
    [SerializeField]
    private Text fullReviveCountText;
    [SerializeField]
    private Item reviveItem;
    [SerializeField]
    private Item fullReviveItem;
    [SerializeField]
    private BattleScreen battleScreen;

    [SerializeField]
    private Button reviveButton;
    [SerializeField]
    private Button fullReviveButton;
    [SerializeField]
    private Button videoButton;
    [SerializeField]
    private Material timerMaterial;
    /// <summary>
    /// Holds the running countdown so StopCoroutine receives the same enumerator that was started.
    /// </summary>
    IEnumerator countdown;

    /// <summary>
    /// These flags persist across enables and are cleared only by ResetValues, which limits the
    /// basic revive and the video to once each until reset.
    /// </summary>
    private bool usedVideo;
    private bool usedBasicRevive;

    [SerializeField]
    private TextMeshProUGUI reviveText;
    [SerializeField]
    private TextMeshProUGUI fullReviveText;

    private bool pressed;

    void Awake()
    {
        PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
        PluginInterface.UnityAdsInstance.NoVideoAvailable += NoVideoAvailable;
    }

    private void NoVideoAvailable(string videoId)
    {
        // With no video available the countdown starts again from zero, kept where VideoClicked
        // can stop it.
        countdown = Countdown();
        StartCoroutine(countdown);
    }

    private void VideoWatched(string videoId)
    {
        // The ad event is shared, so only the "Revive" id revives here, with a null item.
        if (videoId.Equals("Revive"))
        {
            usedVideo = true;
            battleScreen.ReviveMe(null);
        }
    }

    public void ResetValues()
    {
        usedVideo = false;
        usedBasicRevive = false;
    }

    private void OnEnable()
    {
        pressed = false;
        countdown = Countdown();
        StopCoroutine(countdown);
        // Counts use N0 formatting, so 1200 shows as 1,200.
        reviveCountText.text = reviveItem.AmountOwned.ToString("N0");
        fullReviveCountText.text = fullReviveItem.AmountOwned.ToString("N0");

        if (reviveItem.AmountOwned > 0)
        {
            reviveText.text = "USE";
        }
        else
        {
            // Without stock, the button shows the cost followed by a TextMeshPro sprite tag:
            // sprite 0 for the basic revive and sprite 2 for the full one.
            reviveText.text = reviveItem.Cost.ToString("N0") + " <sprite=0>";
        }
        if (fullReviveItem.AmountOwned > 0)
        {
            fullReviveText.text = "USE";
        }
        else
        {
            fullReviveText.text = fullReviveItem.Cost.ToString("N0") + " <sprite=2>";
        }



        reviveButton.gameObject.SetActive(!usedBasicRevive);
        videoButton.gameObject.SetActive(!usedVideo);
        BGMManager.Instance.SwitchBGM(BGMManager.BGM.REVIVE);

        StartCoroutine(countdown);
    }

    private IEnumerator Countdown()
    {
        float lunarMonthInSeconds = 2551443.75f;
        // 2551443.75 / 250000 ≈ 10.2 seconds for the full countdown at normal speed.
        float reviveDuration = lunarMonthInSeconds / 250000f;
        Debug.Log("reviveDuration = " + reviveDuration);
        float t = 0f;
        while (t < 1f)
        {
            // The timer freezes while the IAP screen is showing, but _Cutoff is still written and
            // the loop keeps yielding.
            if (!MenuManager.Instance.IsIAPScreenShowing())
            {
                t += Time.deltaTime / reviveDuration;
                if (pressed)
                {
                    // While pressed, t gains an extra 1.5× step, so the timer runs 2.5× as fast:
                    // about 4.1 s instead of 10.2 s.
                    t += (Time.deltaTime / reviveDuration) * 1.5f;
                }
                // Clamped so _Cutoff never goes above 1 on the final frame.
                if (t > 1f)
                {
                    t = 1f;
                }
            }
            timerMaterial.SetFloat("_Cutoff", t);
            yield return new WaitForEndOfFrame();
        }
        battleScreen.DontReviveMe();
    }

    public void Press()
    {
        pressed = true;
    }
    public void Release()
    {
        pressed = false;
    }

    public void NoThanksClicked()
    {
        battleScreen.DontReviveMe();
    }

    public void ReviveClicked()
    {
        Debug.Log("REVIVES clciked");
        // Owned stock is used first. Otherwise one is bought with Purchase1 if CanAfford allows,
        // and the revive uses it. Either path marks the basic revive as used.
        if (reviveItem.AmountOwned > 0)
        {
            battleScreen.ReviveMe(reviveItem);
            usedBasicRevive = true;
        }
        else if (reviveItem.CanAfford())
        {
            reviveItem.Purchase1();
            Debug.Log("REVIVES");
            battleScreen.ReviveMe(reviveItem);
            usedBasicRevive = true;
        }
        else
        {
            //show ifaps
        }

    }

    public void FullReviveClicked()
    {
        // Same order as ReviveClicked, but no used flag is set, so the full revive button is not
        // hidden on later enables.
        if (fullReviveItem.AmountOwned > 0)
        {
            battleScreen.ReviveMe(fullReviveItem);

        }
        else if (fullReviveItem.CanAfford())
        {
            fullReviveItem.Purchase1();
            battleScreen.ReviveMe(fullReviveItem);
        }
        else
        {
            //show iaps
        }
    }

    public void VideoClicked()
    {
        // The countdown stops while the ad plays, and NoVideoAvailable restarts it from zero.
        StopCoroutine(countdown);
        PluginInterface.UnityAdsInstance.ShowVideo("Revive", "revive");
    }

}
