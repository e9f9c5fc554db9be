using UnityEngine;
using UnityEngine.UI;

//Flashes the hit marker when the player's bullet hits, fading it out within a second.
public class HitMark : MonoBehaviour {
	public Image image;

	public void Hit() {
		Color color = image.color;
		color.a = 1f;
		image.color = color;
	}

	void Update() {
		Color color = image.color;
		color.a = Mathf.Max(color.a - Time.deltaTime, 0f);
		image.color = color;
	}
}
