using UnityEngine;

//Picks the spawn point an AI plane flies to, and another once it is reached.
public class WaypointController : MonoBehaviour {
	public Transform CurWaypoint;
	public float reachDistance = 50f;

	void Awake() {
		NextWaypoint();
	}

	void Update() {
		if (Vector3.Distance(transform.position, CurWaypoint.position) < reachDistance) {
			NextWaypoint();
		}
	}

	void NextWaypoint() {
		CurWaypoint = Game.instance.SpawnPoints[Random.Range(0, Game.instance.SpawnPoints.Count)];
	}
}
