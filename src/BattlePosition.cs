/*
 * Marks a battle spot in the city. SetCityHolder gathers every FallBuilding under the grandparent
 * and reparents them to cityHolder, and RampageDestroyBuildings topples those near this spot. The
 * gizmo draws two boxes in local space to show placement in the editor.
 */
using UnityEngine;

public class BattlePosition : MonoBehaviour {
    public Transform CameraLookPoint;
    public Transform DefaultCameraPos;
    public FallBuilding[] buildings;
    bool fallen = false;

    internal void SetCityHolder (Transform cityHolder) {
        buildings = transform.parent.parent.GetComponentsInChildren<FallBuilding> ();
        foreach (var item in buildings)
            item.transform.parent = cityHolder;
        
    }

    void OnDrawGizmos () {
        if (Application.isPlaying)
            Gizmos.color = new Color (1, 0, 1, 0.3f);
        else
            Gizmos.color = new Color (1, 0, 1, 0.7f);
        Matrix4x4 rotationMatrix = Matrix4x4.TRS (transform.position, transform.rotation, transform.lossyScale);

        Matrix4x4 tempMat = Gizmos.matrix;
        Gizmos.matrix *= rotationMatrix;

        Gizmos.DrawCube (new Vector3 (0f, 2f, 0f), new Vector3 (2f, 4f, 2f));
        Gizmos.DrawCube (new Vector3 (0f, 2f, 5f), new Vector3 (2f, 4f, 2f));

        Gizmos.matrix = tempMat;
    }

    public void RampageDestroyBuildings () {
        StartCoroutine (BuildingsFall ());
    }

    System.Collections.IEnumerator BuildingsFall () {
        // Only buildings within 15 units fall, each with fallTime of distance over 25, e.g. 10
        // units gives 0.4. fallen is set only after a one-second wait, so a repeat call in that
        // second runs the falls again.
        if (!fallen) {
            foreach (var building in buildings) {
                float dist = Vector3.Distance (building.transform.position, transform.position);
                if (dist < 15) {
                    building.fallTime = dist / 25;
                    StartCoroutine (building.Fall ());
                }
            }
            yield return new WaitForSeconds (1f);
            fallen = true;
        }

        yield return new WaitForEndOfFrame ();
    }
}
