using UnityEngine;

//Turns a radar arrow to its target's bearing from the player's plane.
public class EnemyPointerBehaviour : MonoBehaviour {
	public Transform target;

	void Update() {
		//The plane is gone
		if (target == null) {
			Destroy(gameObject);
			return;
		}

		PlaneController me = Game.instance.net.MyController;
		if (me != null) {
			Vector3 toTarget = target.position - me.transform.position;
			float bearing = Mathf.Atan2(toTarget.x, toTarget.z) - Mathf.Atan2(me.transform.forward.x, me.transform.forward.z);
			transform.rotation = Quaternion.Euler(0, 0, -bearing * Mathf.Rad2Deg);
		}
	}
}
