using UnityEngine;

//Slides a window toward the anchor it is set to.
public class GameWindow : MonoBehaviour {
	public Transform current;

	void Update() {
		transform.position = Vector3.Lerp(transform.position, current.position, 10f * Time.deltaTime);
	}
}
