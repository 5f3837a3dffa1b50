/*
 * Shows one monster on a preview stage. SetMonster swaps in a fresh instance, puts it on the
 * preview layer and attaches the preview camera to it. LevelUpMonster then plays a level-up
 * effect, a sound and a growing, spinning starburst on that instance, so it needs SetMonster to
 * have run first.
 */
using System.Collections;
using UnityEngine;

public class MonsterPreview : MonoBehaviour
{
    [SerializeField] Transform monsterHolder;

    Monster monsterInstance;
    Monster monsterPrefab;
    [SerializeField] StatusEffectManager statusEffectManagerPrefab;

    [SerializeField] GameObject cameraHolder;

    [SerializeField] AudioSource levelUpSound;
    [SerializeField] GameObject starburst;

    public Monster MonsterInstance => monsterInstance;

    public Monster MonsterPrefab => monsterPrefab;

    public void SetMonster(Monster monster)
    {
        starburst.SetActive(false);
        // Clears the previous preview; Destroy completes at the end of the frame, not during this
        // loop.
        foreach (Transform child in monsterHolder)
        {
            Destroy(child.gameObject);
        }

        monsterPrefab = monster;

        monsterInstance = Instantiate(monster, monsterHolder, false);

        SetLayerRecursively(monsterInstance.gameObject, gameObject.layer);

        // The camera sits 2 units behind the monster's preview anchor, with no rotation relative
        // to it.
        cameraHolder.transform.parent = monsterInstance.PreviewCameraPosition;
        cameraHolder.transform.localPosition = new Vector3(0, 0, -2);
        cameraHolder.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public void LevelUpMonster()
    {
        MonsterInstance.SetStatusEffectController(statusEffectManagerPrefab);
        SetLayerRecursively(MonsterInstance.StatusEffectmanager.gameObject, MonsterInstance.gameObject.layer);
        StartCoroutine(MonsterInstance.StatusEffectmanager.PlayStatusEffect(StatusEffectManager.StatusEffects.LEVEL_UP, MonsterInstance.monsterMaterial));
        levelUpSound.Play();

        // Zeroing the scale before activation keeps the starburst from showing at its previous
        // size.
        starburst.transform.localScale = Vector3.zero;
        StartCoroutine(ExpandStarBurst());
        starburst.SetActive(true);
    }

    /// <summary>
    /// Spins the starburst at 90 degrees per second around its local z axis.
    /// </summary>
    void Update()
    {
        starburst.transform.Rotate(0, 0, Time.deltaTime * 90, Space.Self);
    }

    /// <summary>
    /// Scale grows by 24 per second for about a third of a second, so time 0.5 gives 4; the last
    /// step can pass 8 before the scale settles at 5. Each scale change comes after the frame's
    /// yield, so the first frame stays at zero.
    /// </summary>
    IEnumerator ExpandStarBurst()
    {
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
            starburst.transform.localScale = new Vector3(time * 8, time * 8, time * 8);
        }
        starburst.transform.localScale = new Vector3(5, 5, 5);
    }
}
