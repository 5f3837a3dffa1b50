/*
 * Fills one monster's entry in a selection list: name, portrait, level, type icon, rarity label,
 * bars, lock image and background tint. When pressed, it hands the monster back to its
 * CharacterSelectScreen. SetMonster must run before a press. The details are redrawn whenever the
 * static EnergyRefiller.EnergyRefresh event fires; the button joins that event in Awake and leaves
 * it in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectButton : MonoBehaviour
{
    public Image Portrait;
    public Text LevelText;

    [SerializeField]
    private Sprite common, unCommon, rare, epic;

    [SerializeField]
    private Sprite red, blue, green, yellow, purple;

    [SerializeField]
    private Text characterNameText;

    private CharacterSelectScreen characterSelectScreen;
    private Monster monster;
    [SerializeField]
    private InfoBar rampageBar, energyBar, xpBar;
    [SerializeField]
    private Image monsterType;
    [SerializeField]
    private Image lockedImage;

    [Header("Stuff for monster list")]
    [SerializeField]
    private Image background;
    [SerializeField]
    private Button back;
    [SerializeField]
    private Sprite unlocked, locked;
    [SerializeField]
    private Text monsterRarityText;
    [SerializeField]
    private Sprite commonColor, uncommonColor, rareColor, epicColor;

    void Awake()
    {
        EnergyRefiller.EnergyRefresh += EnergyRefresh;
    }



    void OnDestroy()
    {
        EnergyRefiller.EnergyRefresh -= EnergyRefresh;
    }

    private void EnergyRefresh()
    {
        // The event can fire before SetMonster has given this button a monster, and then nothing
        // is drawn.
        if (monster != null)
        {
            RefreshInformation();
        }
    }

    public void SetMonster(Monster monster, CharacterSelectScreen characterSelectScreen)
    {
        this.monster = monster;
        this.characterSelectScreen = characterSelectScreen;
        RefreshInformation();
        // A type or rarity with no case here leaves the icon or label as it was.
        switch (monster.Type)
        {
            case Monster.MonsterType.RED: monsterType.sprite = red; break;
            case Monster.MonsterType.BLUE: monsterType.sprite = blue; break;
            case Monster.MonsterType.GREEN: monsterType.sprite = green; break;
            case Monster.MonsterType.YELLOW: monsterType.sprite = yellow; break;
            case Monster.MonsterType.PURPLE: monsterType.sprite = purple; break;
        }
        switch (monster.CharacterRarity)
        {
            case Monster.Rarity.COMMON: monsterRarityText.text = "普通"; break;
            case Monster.Rarity.UNCOMMON: monsterRarityText.text = "罕见"; break;
            case Monster.Rarity.RARE: monsterRarityText.text = "稀有"; break;
            case Monster.Rarity.EPIC: monsterRarityText.text = "传说！"; break;
        }
    }

    public void ButtonPressed()
    {
        // Passes this button along with its monster, so the screen knows which entry was picked.
        characterSelectScreen.SelectMonster(monster, this);
        AudioManager.Instance.PlayPositiveButton();
    }

    internal void RefreshInformation()
    {
        characterNameText.text = monster.CharacterName;
        Portrait.sprite = monster.Portrait;

        // Each of these parts is optional and is skipped when unassigned.
        if (LevelText != null)
        {
            // N0 formats with no decimals and with group separators that depend on culture, e.g.
            // 1234 becomes 1,234 in an English culture.
            LevelText.text = "等级" + monster.Level.ToString("N0");
        }

        if (rampageBar != null)
        {
            // The bar counts tenths, truncated, so a PrefabRampagePerc of 0.75 fills 7 of 10.
            rampageBar.SetInfo((int)(monster.PrefabRampagePerc * 10), 10);
        }

        if (energyBar != null)
        {
            energyBar.SetMonsterEnergy(monster);
        }

        if (xpBar != null)
        {
            xpBar.DisplayForMonsterXP(monster);
        }

        if (lockedImage != null)
        {
            lockedImage.enabled = !monster.Unlocked;
        }

        // Locked monsters get a gray background and unlocked ones a white one.
        if (monster.Unlocked)
        {
            background.color = Color.white;
        }
        else
        {
            background.color = Color.gray;
        }
    }
}
