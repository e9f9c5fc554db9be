using UnityEngine;

//Fires projectiles from the plane's nose while it is shooting.
public class CombatSystem : MonoBehaviour {
	public bool IsShooting; //The left mouse button for the player's own plane, the AIController for an AI
	public float fireInterval = 0.1f;

	float fireTimer;
	PlaneController plane;

	void Awake() {
		plane = GetComponent<PlaneController>();
	}

	void Update() {
		if (plane.photonView.isMine && !plane.isAI) {
			IsShooting = Input.GetMouseButton(0);
		}

		fireTimer += Time.deltaTime;
		if (IsShooting && fireTimer >= fireInterval) {
			fireTimer = 0f;

			//Ahead of the nose, clear of the plane's own body
			GameObject projectile = Game.GetObjectFromPool("Projectile");
			projectile.transform.position = transform.position + transform.forward * 6f;
			projectile.transform.rotation = transform.rotation;

			ProjectileBehaviour pb = projectile.GetComponent<ProjectileBehaviour>();
			pb.owner = plane;
			pb.lifeTime = 0f;
			pb.alreadyTriggered = false;
		}
	}
}
