/*
 * Plays an enemy monster's turn in battle. CalculateMove first may use one scripted item, then
 * either plays a fixed tutorial move or picks one of four moves at random, weighted by per-move
 * priorities. Items are removed from AIItems once used, and the turn counter rises after each
 * call, so both carry state from one turn to the next. Clone copies the settings and items into a
 * fresh component so that each copy spends its own items.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;

/// <summary>
/// This is the AI for the enemy monsters
/// </summary>
public class EnemyAI : MonoBehaviour
{
    /// <summary>
    /// A scripted item, used on the first turn that meets either its UseOnTurn or its health
    /// condition.
    /// </summary>
    [System.Serializable]
    public class AIItem
    {
        public Item EnemyItem;
        [Range(0,1)]
        public float UseWhenFirstBelowHealth;
        public int UseOnTurn = -1;

        /// <summary>
        /// Copies the fields, while the Item itself stays shared by reference.
        /// </summary>
        public AIItem Clone()
        {
            return new AIItem()
            {
                EnemyItem = this.EnemyItem,
                UseOnTurn = this.UseOnTurn,
                UseWhenFirstBelowHealth = this.UseWhenFirstBelowHealth
            };
        }
    }

    public TutorialInfo.Tutorial WhichTutorial;
    public MoveInfo TutorialMove;


    public string Name = string.Empty;
    [Range(0, 1)]
    public float Move1Priority = 1;
    [Range(0, 1)]
    public float Move2Priority = 1;
    [Range(0, 1)]
    public float Move3Priority = 1;
    [Range(0, 1)]
    public float Move4Priority = 1;
    public float HealThreshold = .5f;
    public List<AIItem> AIItems = new List<AIItem>();

    /// <summary>
    /// Starts at 1 and rises after each CalculateMove, and UseOnTurn is compared against it. A
    /// clone starts again at 1.
    /// </summary>
    private int turn = 1;
    
    IEnumerator UseItem(BattleScreen battleScreen, AIItem item)
    {
        yield return battleScreen.StartCoroutine(battleScreen.EnemyItemUse(item.EnemyItem));
        // Removed after use so each item fires only once. CalculateMove breaks right after the
        // use, so the list is not iterated further once it has changed.
        AIItems.Remove(item);
    }

    public IEnumerator CalculateMove(BattleScreen battleScreen, Monster monster, Monster enemy)
    {
        // Uses at most one item per turn, the first one in list order that qualifies. Items with
        // the default UseOnTurn of -1 wait for their health threshold alone.
        for (int i = 0; i < AIItems.Count; i++)
        {
            if (AIItems[i].UseOnTurn != -1 && AIItems[i].UseOnTurn <= turn)
            {
                yield return monster.StartCoroutine(UseItem(battleScreen, AIItems[i]));
                break;
            }
            if (AIItems[i].UseWhenFirstBelowHealth > monster.HealthPerc)
            {
                yield return monster.StartCoroutine(UseItem(battleScreen, AIItems[i]));
                break;
            }
        }

        // Until the tutorial is completed, the enemy always plays TutorialMove and ignores the
        // priorities.
        if (WhichTutorial != TutorialInfo.Tutorial.NONE && !TutorialInfo.CompletedTutorial(WhichTutorial))
        {
            yield return monster.StartCoroutine(monster.PerformMove(enemy, TutorialMove));
        }
        else // Choose attack with probability
        {
            float[] moveAvailable = new float[]
            {
                CalculateMoveProbability(monster, enemy, monster.Move1, Move1Priority),
                CalculateMoveProbability(monster, enemy, monster.Move2, Move2Priority),
                CalculateMoveProbability(monster, enemy, monster.Move3, Move3Priority),
                CalculateMoveProbability(monster, enemy, monster.Move4, Move4Priority)
            };

            float total = moveAvailable[0] + moveAvailable[1] + moveAvailable[2] + moveAvailable[3];
            // Weighted pick in which the loop adds weights until the sum reaches the random value.
            // With weights 1, 0, 0.5 and 1, a total of 2.5 and a random value of 1.2, the sums run
            // 1, 1 and 1.5, so pos ends at 3 and Move3 is played. A random value of 0 leaves pos
            // at 0 and falls back to Move1, as does a total of 0.
            float random = UnityEngine.Random.Range(0, total);
            float count = 0;

            int pos = 0;
            while (pos < moveAvailable.Length && count < random)
            {
                count = count + moveAvailable[pos];
                pos++;
            }

            switch (pos)
            {
                case 1:
                    yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move1));
                    break;
                case 2:
                    yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move2));
                    break;
                case 3:
                    yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move3));
                    break;
                case 4:
                    yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move4));
                    break;
                default:
                    yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move1));
                    break;
            }
        }

        yield return new WaitForEndOfFrame();

        turn++;
    }

    float CalculateMoveProbability(Monster monster, Monster enemy, MoveInfo move, float movePriority)
    {
        // A move that only heals is ruled out while health is above HealThreshold. Any move still
        // cooling down is ruled out too, and otherwise the move's priority is its weight.
        if(move.AttackDamage <= 0 && move.HealAmount > 0 && monster.HealthPerc > HealThreshold)
        {
            return 0;
        }

        if (move.CoolDownLeft > 0)
        {
            return 0;
        }
        else
        {
            return movePriority;
        }
    }

    public EnemyAI Clone()
    {
        // The clone is a component of its own new GameObject, as the engine needs for a component.
        // Each item is copied so that removing used items from one list does not change the other.
        EnemyAI clone = new GameObject(this.name).AddComponent<EnemyAI>();
        clone.Name = this.Name;
        clone.Move1Priority = this.Move1Priority;
        clone.Move2Priority = this.Move2Priority;
        clone.Move3Priority = this.Move3Priority;
        clone.Move4Priority = this.Move4Priority;
        clone.HealThreshold = this.HealThreshold;
        clone.WhichTutorial = WhichTutorial;
        clone.TutorialMove = TutorialMove;
        foreach(AIItem item in AIItems)
        {
            clone.AIItems.Add(item.Clone());
        }

        return clone;
    }

}
