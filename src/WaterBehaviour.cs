/*
 * Scrolls the water texture over time. Start caches the renderer's material, and each Update moves
 * that material's texture offset by offsetSpeed.
 */
using UnityEngine;

public class WaterBehaviour : MonoBehaviour
{
		MeshFilter mFilter;
		Mesh mesh;
		MeshCollider mCollider;
		float scale = 4f;
		float speed = 1.0f;
		float noiseStrength = 10f;
		float noiseWalk = 2f;
		Material mat;
		Vector2 offset;

		public Vector2 offsetSpeed = new Vector2 (0, 0);
		Vector3[] baseHeight;

		void Start ()
		{
				mat = GetComponent<Renderer> ().material;
				mFilter = GetComponent<MeshFilter> ();
				mesh = mFilter.mesh;
				mCollider = GetComponent<MeshCollider> ();
		}

		void Update ()
		{
				// Scaling by Time.deltaTime makes offsetSpeed a per-second rate, so the scroll
				// speed does not depend on frame rate.
				offset += offsetSpeed * Time.deltaTime;
				mat.mainTextureOffset = offset;
		}
}
