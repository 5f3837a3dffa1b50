/*
 * Panel that offers to refill a monster's energy. DisplayForMonster stores the monster and shows
 * the panel. A gem payment, a finished "Refill Energy" video or the MiliPay callback then refills
 * the monster and hides the panel. The monster must be set before any of these paths run.
 */
using UnityEngine;

public class RefillEnergyPanel : MonoBehaviour
{
    private Monster monster;

    private const int RefillGemCost = 1;

    private void Awake()
    {
        PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
    }

    private void VideoWatched(string videoId)
    {
        // The video event is shared with other panels, so only this id triggers a refill here.
        if (videoId.Equals("Refill Energy"))
        {
            monster.RefillEnergy();
            this.gameObject.SetActive(false);
        }
    }

    public void DisplayForMonster(Monster monster)
    {
        this.monster = monster;
        gameObject.SetActive(true);

    }

    public void GemPressed()
    {
        // With RefillGemCost at 1, a balance of 3 gems becomes 2.
        if (SaveData.Gems >= RefillGemCost)
        {
            SaveData.Gems -= RefillGemCost;
            monster.RefillEnergy();
            gameObject.SetActive(false);
        }
        else
        {
            //No monies, do iap
        }
    }

    public void VideoPressed()
    {
        if (MiliPay.Instance != null)
        {
            // Close is passed as the Callback; the refill and hide happen when it is invoked.
            MiliPay.Instance.u3dToJava_msg("150", new Callback(Close), null);
        }
    }

    private void Close()
    {
        monster.RefillEnergy();
        gameObject.SetActive(false);
    }

    public void ClosePressed()
    {
        gameObject.SetActive(false);
    }

}
