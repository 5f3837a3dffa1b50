/*
 * Drives one move button in battle: a quick tap on a move with no cooldown left triggers it, while
 * holding past 0.35 seconds opens the move's info panel instead. A pressing flag, set on pointer
 * down and cleared on pointer exit, the hold timer or a fired move, decides which outcome wins.
 * The button also follows its move's CoolDownChanged event to grey itself and show remaining
 * turns.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveButton : MonoBehaviour
{
    public Image ButtonBack;
    public Text CoolDownText;
    public Text MoveNameText;
    public Button TargetButton;

    MoveInfo moveInfo;

    [SerializeField] CanvasGroup canvasGroup;     
    public MoveInfoPanel MoveInfoPanel;
    [SerializeField] BattleScreen battleScreen;

    EventTrigger eventTrigger;

    bool pressing;
    Text[] childText;

    void Awake()
    {
        eventTrigger = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entryDown = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerDown
        };
        entryDown.callback.AddListener((data) => { Pressed((PointerEventData)data); });
        eventTrigger.triggers.Add(entryDown);
        EventTrigger.Entry entryExit = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit
        };
        entryExit.callback.AddListener((data) => { Released((PointerEventData)data); });
        eventTrigger.triggers.Add(entryExit);

        childText = GetComponentsInChildren<Text>();
    }

    public void SetMove(MoveInfo moveInfo)
    {
        // Unsubscribing from the previous move stops its cooldown changes from repainting this
        // button.
        if (this.moveInfo != null)
        {
            this.moveInfo.CoolDownChanged -= CoolDownChanged;
        }

        this.moveInfo = moveInfo;
        MoveNameText.text = moveInfo.moveName;
        ButtonBack.sprite = moveInfo.Icon;
        moveInfo.CoolDownChanged += CoolDownChanged;
        CoolDownChanged();
    }

    void CoolDownChanged()
    {
        CoolDownText.text = moveInfo.CoolDownLeft.ToString("N0") + " 回合";
        // A remaining cooldown greys the back, with 2 shown as "2 回合"; at zero the label is
        // cleared and the back turns white.
        if (moveInfo.CoolDownLeft != 0)
        {
            ButtonBack.color = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            ButtonBack.color = Color.white;
            CoolDownText.text = string.Empty;
        }
    }

    public void InfoPressed()
    {
        MoveInfoPanel.SetMove(moveInfo);
    }

    public void Clicked()
    {
        // No move fires while the shared info panel is open.
        if (global::MoveInfoPanel.Instance != null && global::MoveInfoPanel.Instance.gameObject.activeSelf)
        {
            return;
        }
        // The flag is still true only if the pointer has not left and the hold timer has not
        // opened the info panel; clearing it stops a repeat trigger.
        if (pressing && moveInfo.CoolDownLeft == 0)
        {
            battleScreen.TriggerUserMove(moveInfo);
            pressing = false;
        }
    }

    public void Pressed(PointerEventData data)
    {
        if (TargetButton.interactable)
        {
            pressing = true;
            // An earlier press's timer would read this press's flag.
            StopAllCoroutines();
            StartCoroutine(ShowInfo());
        }
    }

    IEnumerator ShowInfo()
    {
        yield return new WaitForSeconds(0.35f);
        if (pressing)
        {
            InfoPressed();
            // Clearing the flag here makes the following Clicked skip the move.
            pressing = false;
            PulseButton button = GetComponentInChildren<PulseButton>();

            if (button != null)
            {
                button.Click();
            }
        }
        else
        {
            // A short press still raises the panel's Displayed event through EscapeTutorial.
            this.MoveInfoPanel.EscapeTutorial();
        }
    }

    public void Released(PointerEventData data)
    {
        // Only PointerExit calls this, so leaving the button cancels both the tap and the hold.
        if (TargetButton.interactable)
        {
            if (pressing)
            {
                pressing = false;
            }
        }
    }

    void Update()
    {
        // Runs every frame: every child label except the cooldown text takes the disabled color or
        // matches the button back's tint.
        if (!TargetButton.interactable)
        {
            foreach (Text label in childText)
            {
                if (label != CoolDownText)
                {
                    label.color = TargetButton.colors.disabledColor;
                }
            }
        }
        else
        {
            foreach (Text label in childText)
            {
                if (label != CoolDownText)
                {
                    label.color = ButtonBack.color;
                }
            }
        }
    }
}
