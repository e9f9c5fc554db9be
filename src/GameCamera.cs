using UnityEngine;

//Follows the player's plane from behind; once it is gone, looks at the plane that killed it.
public class GameCamera : MonoBehaviour {
	public PlaneController target;
	public PlaneController killer;

	void LateUpdate() {
		if (target != null) {
			transform.position = target.transform.position - target.transform.forward * 20f + target.transform.up * 2f;
			transform.rotation = target.transform.rotation;
		} else if (killer != null) {
			transform.rotation = Quaternion.LookRotation(killer.transform.position - transform.position);
		}
	}
}
