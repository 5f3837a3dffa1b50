/*
 * Fixed-size scrolling battle log reached through the static Instance set in Awake. SetNextLine
 * shifts every line up one slot and writes the new text into the last one, and AppendLastLine
 * extends that newest line. The colour constants are rich-text opening tags for callers to prefix
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLog : MonoBehaviour {

    [SerializeField]
    private LayoutElement rect;
    public static BattleLog Instance;


    public const string WHITE_COLOR = "<color=#f1eded>";
    public const string CHARACTER_NAME_COLOR = "<color=#93c1f6>";
    public const string ATTACK_COLOR = "<color=#faca09>";
    public const string HEAL_COLOR = "<color=#4ce857>";
    public const string ITEM_COLOR = "<color=#37e5f5>";
    public const string CRITICAL_HIT_COLOR = "<color=#f39099>";
    public const string STATUS_COLOR = "<color=#a69ffb>";
    public const string ENEMY_COLOR = "<color=#f75a5a>";
    public const string DAMAGE_COLOR = "<color=#f75a5a>";


    public Text[] Lines;

    void Awake () {
        Instance = this;
    }

    public void ClearLog () {
        foreach (var line in Lines)
        {
            line.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows only the newest BattleLogLines entries: with 5 Lines and a setting of 3, indices 2 to
    /// 4 stay active, and the height becomes 150.
    /// </summary>
    void OnEnable () {
        rect.preferredHeight = SaveData.BattleLogLines * 50;
        for (var i = Lines.Length - 1; i >= 0; --i)
            Lines[i].gameObject.SetActive (i >= Lines.Length - SaveData.BattleLogLines);
    }

    public void SetNextLine (string newLine) {
        for (int index = 0; index < Lines.Length - 1; index++)
            Lines[index].text = Lines[index + 1].text;
        Lines[Lines.Length - 1].text = newLine;
    }

    public void AppendLastLine (string toAppend) {
        Text line = Lines[Lines.Length - 1];
        line.text += toAppend;
    }

}
