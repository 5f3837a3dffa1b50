using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The game's message box. One dialog object in the scene registers itself as the instance in
/// Awake; the static methods show, answer and close its messages. Only one message is on screen at
/// a time: the others wait in order and come up when the one in front closes.
/// </summary>
public class AVMsgBox : MonoBehaviour
{
    private class Message
    {
        public string title;
        public string message;
        public AVMsgBoxType type;
        public AVMsgBoxHandler handler;
    }

    private static AVMsgBox instance;

    [SerializeField] private GameObject panel;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI messageText;
    [SerializeField] private GameObject yesButton;
    [SerializeField] private GameObject noButton;
    [SerializeField] private GameObject okButton;

    // The first message is the one on screen.
    private List<Message> messages = new List<Message>();

    private void Awake()
    {
        instance = this;
        Refresh();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Shows an OK message with no handler.
    /// </summary>
    public static void Show(string title, string message)
    {
        Show(title, message, AVMsgBoxType.OK, null, false);
    }

    public static void Show(string title, string message, AVMsgBoxType type, AVMsgBoxHandler handler)
    {
        Show(title, message, type, handler, false);
    }

    /// <summary>
    /// With showLast false the message comes up at once, in front of any message on screen, which
    /// comes back when this one closes. With showLast true it waits behind every message already
    /// showing or waiting, and is dropped when the same title and message already are; this is for
    /// prompts raised on every screen change, so they neither hide what the screen itself asked
    /// nor pile up.
    /// </summary>
    public static void Show(string title, string message, AVMsgBoxType type, AVMsgBoxHandler handler, bool showLast)
    {
        if (instance == null)
        {
            // GameScene holds the dialog; before it exists there is nothing to show on.
            Debug.LogWarning("AVMsgBox: no dialog in the scene for \"" + title + "\"");
            return;
        }

        Message m = new Message();
        m.title = title;
        m.message = message;
        m.type = type;
        m.handler = handler;

        if (showLast)
        {
            foreach (Message other in instance.messages)
            {
                if (other.title == title && other.message == message)
                {
                    return;
                }
            }
            instance.messages.Add(m);
        }
        else
        {
            instance.messages.Insert(0, m);
        }
        instance.Refresh();
    }

    public static bool IsShowingDialog()
    {
        return instance != null && instance.messages.Count > 0;
    }

    /// <summary>
    /// Closes the message on screen without an answer: its handler is not called, so backing out
    /// of a question never counts as YES. The next waiting message, if any, comes up.
    /// </summary>
    public static void Dismiss()
    {
        if (IsShowingDialog())
        {
            instance.messages.RemoveAt(0);
            instance.Refresh();
        }
    }

    public void YesPressed()
    {
        Answer(AVMsgBoxResponse.YES);
    }

    public void NoPressed()
    {
        Answer(AVMsgBoxResponse.NO);
    }

    public void OkPressed()
    {
        Answer(AVMsgBoxResponse.OK);
    }

    /// <summary>
    /// The message is closed before its handler runs, so a handler may show another message.
    /// </summary>
    private void Answer(AVMsgBoxResponse response)
    {
        if (messages.Count == 0)
        {
            return;
        }

        Message m = messages[0];
        messages.RemoveAt(0);
        Refresh();

        if (m.handler != null)
        {
            m.handler(response);
        }
    }

    private void Refresh()
    {
        if (messages.Count == 0)
        {
            panel.SetActive(false);
            return;
        }

        Message m = messages[0];
        titleText.text = m.title;
        messageText.text = m.message;
        yesButton.SetActive(m.type == AVMsgBoxType.YES_NO);
        noButton.SetActive(m.type == AVMsgBoxType.YES_NO);
        okButton.SetActive(m.type == AVMsgBoxType.OK);
        panel.SetActive(true);
    }
}
