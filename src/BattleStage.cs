/*
 * Places the player's and enemy's monster holders at one of several preset battle positions,
 * spawns a camera controller there, and sets off a rampage that topples that position's buildings.
 * Awake gives the shared city holder to every position. SetBattlePosition or SetTrainingPosition
 * then records the chosen index, which RampageDestroyBuildings later reads.
 */
using UnityEngine;

public class BattleStage : MonoBehaviour
{
    public GameObject MyMonsterHolder, EnemyMonsterHolder;
    [SerializeField] private BattlePosition[] battlePositions;
    [SerializeField] private GameObject rampageShockwave;
    [SerializeField] private GameCameraController gameCameraHolderPrefab;
    public GameCameraController GameCameraHolder
    {
        get { return gameCameraHolder; }
    }

    private GameCameraController gameCameraHolder;
    public TimberBuildingController TimberController;
    public GameObject CityHolder;

    private int currentBattlePosition;
    [SerializeField] private GameObject sea;
    private float seaHeight;

    public bool fellDown;
    public bool MovesCanMiss = true;

    public void Awake()
    {
        // Runs before any Set call, so each position already has the city holder.
        foreach (BattlePosition pos in battlePositions)
        {
            pos.SetCityHolder(CityHolder.transform);
        }
    }

    //**********************SET BATTLE POSITION

    public void SetBattlePosition(int currentBattlePosition)
    {
        // Kept so RampageDestroyBuildings acts on this same position; it stays 0 if no Set call
        // has run.
        this.currentBattlePosition = currentBattlePosition;
        MyMonsterHolder.transform.parent = battlePositions[currentBattlePosition].transform;
        EnemyMonsterHolder.transform.parent = battlePositions[currentBattlePosition].transform;
        MyMonsterHolder.transform.localPosition = Vector3.zero;
        // The player sits at the position's origin, turned 180 degrees about y, and the enemy
        // stands 5 units along local z unrotated, so the two face each other.
        MyMonsterHolder.transform.localRotation = Quaternion.Euler(0, 180, 0);
        EnemyMonsterHolder.transform.localPosition = new Vector3(0, 0, 5);
        EnemyMonsterHolder.transform.localRotation = Quaternion.identity;
        // With the holders at local (0,0,0) and (0,0,5), the shockwave lands at the world point of
        // local (0,0,2.5); it stays hidden until a rampage.
        rampageShockwave.transform.position = (MyMonsterHolder.transform.position + EnemyMonsterHolder.transform.position) / 2;
        rampageShockwave.SetActive(false);

        // The new camera is a child of the chosen position and keeps its local layout, then gets
        // the city, sea and that position's look point and default pose.
        gameCameraHolder = Instantiate(gameCameraHolderPrefab, battlePositions[currentBattlePosition].transform, false);
        GameCameraHolder.CityHolder = CityHolder;
        gameCameraHolder.DefaultCameraTarget = battlePositions[currentBattlePosition].CameraLookPoint;
        gameCameraHolder.DefaultCameraPosition = battlePositions[currentBattlePosition].DefaultCameraPos;
        gameCameraHolder.ResetCamera();
        gameCameraHolder.Sea = sea;
    }

    public void SetTrainingPosition(int currentBattlePosition)
    {
        this.currentBattlePosition = currentBattlePosition;
        MyMonsterHolder.transform.parent = battlePositions[currentBattlePosition].transform;
        // Training shows only the player's monster, leaves the shockwave alone, and does not call
        // ResetCamera.
        EnemyMonsterHolder.SetActive(false);
        MyMonsterHolder.transform.localPosition = Vector3.zero;
        MyMonsterHolder.transform.localRotation = Quaternion.Euler(0, 180, 0);

        gameCameraHolder = Instantiate(gameCameraHolderPrefab, battlePositions[currentBattlePosition].transform, false);
        GameCameraHolder.CityHolder = CityHolder;
        gameCameraHolder.DefaultCameraTarget = battlePositions[currentBattlePosition].CameraLookPoint;
        gameCameraHolder.DefaultCameraPosition = battlePositions[currentBattlePosition].DefaultCameraPos;
        gameCameraHolder.Sea = sea;
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    internal void SetRandomBattlePosition()
    {
        // Integer Random.Range excludes the upper bound, so every valid index can be picked; an
        // empty array gives 0 and the indexing then throws.
        SetBattlePosition(Random.Range(0, battlePositions.Length));
    }

    public void RampageDestroyBuildings()
    {
        battlePositions[currentBattlePosition].RampageDestroyBuildings();

        // The fall sound is skipped while fellDown is set, but the shockwave shows either way.
        if (!fellDown)
        {
            AudioManager.Instance.PlayBuildingFallSound();
        }
        rampageShockwave.SetActive(true);
    }
}
