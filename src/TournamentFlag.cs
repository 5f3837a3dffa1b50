/*
 * Marks one tournament on the map and draws the path to its right-hand neighbour flag, plus a
 * second path once the tournament is completed. Child touch points are pointed at this flag, and
 * HandleClick reports it to the MapRenderer given through SetMap. The pin object shows whether the
 * flag is selected. Because of ExecuteInEditMode, Awake and OnEnable also run in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618
[ExecuteInEditMode]
public class TournamentFlag : MonoBehaviour, MapTouchResponder
{
    [SerializeField]
    int tournamentID;

    [SerializeField]
    Tournaments.Tournament tournament;

    [SerializeField]
    PathRenderer pathRenderer;

    [SerializeField]
    PathRenderer completedPathRenderer;

    public TournamentFlag LeftTarget;
    public TournamentFlag RightTarget;

    private MapRenderer mapRenderer;

    [SerializeField]
    GameObject pin;

    int foundTournamentID = -1;

    void Awake()
    {
        MapTouchPoint[] touchPointArray = GetComponentsInChildren<MapTouchPoint>();
        foreach(MapTouchPoint point in touchPointArray)
        {
            // Gives each child touch point a reference to this flag as its responder.
            point.mtpr = this;
        }
        // The pin stays hidden until SetSelected(true) shows it.
        pin.SetActive(false);
    }

    void OnEnable()
    {
        pathRenderer.GenerateMesh(RightTarget, int.MaxValue);
        // The completed path is drawn only when the tournament is finished and there is a right
        // neighbour to draw it to.
        if (tournament.Completed && RightTarget != null)
        {
            completedPathRenderer.GenerateMesh(RightTarget, int.MaxValue);
        }
        
    }

    public void SetSelected(bool selected)
    {
        pin.SetActive(selected);
    }

    internal int GetTournamentID()
    {
        return tournamentID;
    }

    internal void ExtendPath()
    {
        // Draws the completed path to RightTarget step by step rather than all at once.
        completedPathRenderer.GenerateMeshInSteps(RightTarget);
    }

    public void HandleClick()
    {
        // SetMap must have been called first; otherwise mapRenderer is null here.
        mapRenderer.SetCurrentTournamentFlag(this);
    }

    internal void SetMap(MapRenderer mapRenderer)
    {
        this.mapRenderer = mapRenderer;
    }
}
#pragma warning restore 0618
