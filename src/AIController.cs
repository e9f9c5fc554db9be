using UnityEngine;

//Finds the closest plane for an AI plane and fires when its target is ahead.
public class AIController : MonoBehaviour {
	public float range = 1000f;
	public PlaneController closestActor;
	public PlaneController damager; //The plane that killed this one

	PlaneController plane;

	void Awake() {
		plane = GetComponent<PlaneController>();
	}

	public void Process() {
		closestActor = null;
		float closestDistance = range;
		foreach (PlaneController actor in Game.instance.Actors) {
			float distance = Vector3.Distance(actor.transform.position, transform.position);
			if (actor != plane && distance < closestDistance) {
				closestActor = actor;
				closestDistance = distance;
			}
		}

		//Shoot at the plane it turns to, when a bullet can reach it (450 units a second for a second)
		PlaneController target = plane.hitter != null ? plane.hitter : closestActor;
		plane.combatSystem.IsShooting = false;
		if (target != null) {
			Vector3 toTarget = target.transform.position - transform.position;
			plane.combatSystem.IsShooting = toTarget.magnitude < 450f && Vector3.Dot(transform.forward, toTarget.normalized) > 0.99f;
		}
	}
}
