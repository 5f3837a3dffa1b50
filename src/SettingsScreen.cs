/*
 * Settings menu bound to SaveData. MyEnable loads volume, battle-log line count and the
 * notification label into the controls, and MyDisable writes the sliders back, so slider changes
 * are saved only when the screen closes. VolumeChange applies volume live through AudioListener,
 * and the notification toggle saves immediately. Other handlers open web pages, achievements or a
 * support email.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsScreen : Menu
{
    [SerializeField]
    private Slider volumeSlider;
    [SerializeField]
    private Slider battleLogSlider;
    [SerializeField]
    private Text notificationButton;

    [SerializeField]
    private TextMeshProUGUI versionNumber;

    public override void MyEnable()
    {
        Debug.Log("MY ENABLE");

        volumeSlider.value = SaveData.Volume;
        battleLogSlider.value = SaveData.BattleLogLines;
        ShowNotificationSetting();
    }

    public override void MyDisable()
    {
        Debug.Log("MY DISABLED");

        SaveData.Volume = volumeSlider.value;
        // The slider value is truncated, so 4.9 saves as 4.
        SaveData.BattleLogLines = (int)battleLogSlider.value;
    }

    public override void BackPressed()
    {
        base.BackPressed();
        MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
    }

    public void PrivacyClicked()
    {
        Application.OpenURL("http://studio.example/privacy.php");
    }

    public void TOSClicked()
    {
        Application.OpenURL("http://studio.example/tos.php");
    }

    public void BattleLogChange(float s)
    {
    }

    public void VolumeChange(float s)
    {
        AudioListener.volume = volumeSlider.value;
    }

    public void NotificationToggle()
    {
        // Flips the stored value first, then redraws the label from it.
        SaveData.Notifications = !SaveData.Notifications;
        ShowNotificationSetting();
    }

    private void ShowNotificationSetting()
    {
        // The label reads Notifications: On or Off in Chinese.
        notificationButton.text = SaveData.Notifications ? "通知: 开" : "通知: 关";
    }

    public void OpenAchs()
    {
        PluginInterface.GameServicesInstance.ShowAchievements();
    }

    public void ContactUs()
    {
        // Leading blank lines leave room for the user's message above the device model, app
        // version and OS lines.
        string infoHeader = "\n\n\n\n\n\n\n"
            + "model:" + SystemInfo.deviceModel + "\n"
            + "version:" + Application.version + "\n"
            + "os:" + SystemInfo.operatingSystem;


        PluginInterface.NativeInstance.OpenEmail("support@studio.example", "What I think of SmashyBattles", infoHeader);
    }
}
