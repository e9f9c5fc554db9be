using System.Collections.Generic;
using UnityEngine;

//Plays sound effects at a place in the world.
public class AudioManager : MonoBehaviour {
	public List<AudioClip> clips = new List<AudioClip>();

	//Plays one of the named clips
	public void PlayRandomSound3D(string[] names, float volume, Vector3 position, float spatialBlend) {
		if (Game.instance.SoundOn) {
			string clipName = names[Random.Range(0, names.Length)];
			GameObject sound = new GameObject("Sound");
			sound.transform.position = position;

			AudioSource source = sound.AddComponent<AudioSource>();
			source.clip = clips.Find(c => c.name == clipName);
			source.volume = volume;
			source.spatialBlend = spatialBlend;
			source.Play();
			Destroy(sound, 3f);
		}
	}
}
