/*
 * Holds the monster prefabs by rarity tier, registers itself as the static Instance on Awake and
 * merges every tier into one list for random picks. Instance and AllMonsters are unset until Awake
 * has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterPrefabs : MonoBehaviour
{
    public static MonsterPrefabs Instance;

    public Monster[] CommonMonsters;
    public Monster[] UncommonMonsters;
    public Monster[] RareMonster;
    public Monster[] EpicMonster;

    List<Monster> allMonsters;

    [SerializeField] Monster forceGauntletMonster;

    void Awake()
    {
        MonsterPrefabs.Instance = this;

        allMonsters = new List<Monster>();

        // Tiers are appended common, uncommon, rare, then epic, calling AddIAPResult on each
        // prefab; a prefab listed in two tiers is added twice, doubling its chance in uniform
        // picks.
        foreach (Monster monster in CommonMonsters)
        {
            monster.AddIAPResult();
            allMonsters.Add(monster);
        }

        foreach (Monster monster in UncommonMonsters)
        {
            monster.AddIAPResult();
            allMonsters.Add(monster);
        }

        foreach (Monster monster in RareMonster)
        {
            monster.AddIAPResult();
            allMonsters.Add(monster);
        }

        foreach (Monster monster in EpicMonster)
        {
            monster.AddIAPResult();
            allMonsters.Add(monster);
        }
    }

    public List<Monster> AllMonsters => allMonsters;

    internal Monster GetRandomGauntlettMonster(int gauntlettLevel)
    {
        // A serialized override, when set, wins over the level rule.
        if (forceGauntletMonster != null) return forceGauntletMonster;
        // Levels below 5 draw only common monsters; level 5 and up draw uniformly from all tiers.
        if (gauntlettLevel < 5)
        {
            return CommonMonsters[Random.Range(0, CommonMonsters.Length)];
        }

        return AllMonsters[Random.Range(0, AllMonsters.Count)];
    }

    internal Monster GetRandomUnlockedMonsted()
    {
        List<Monster> unlockedMonsters = new List<Monster>();
        foreach (Monster monster in AllMonsters)
        {
            if (monster.Unlocked) unlockedMonsters.Add(monster);
        }
        // At least one monster must be unlocked: with none, Random.Range(0, 0) returns 0 and
        // indexing the empty list throws.
        return unlockedMonsters[Random.Range(0, unlockedMonsters.Count)];
    }
}
