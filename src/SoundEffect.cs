/*
 * Watches this object's AudioSource and, on every frame the sound is not playing, posts a
 * CESoundFXDied event.
 */
using UnityEngine;

public class SoundEffect : MessageBehaviour {
	private AudioSource audioSource;

	protected override void Start () {
		base.Start ();
		audioSource = audio;

		if (audioSource == null) {
			Debug.LogError("AudioSource not present in sound object: " + name);
		}
	}
	
	private void Update() {
		if (audioSource.isPlaying) return;

		postEvent (new CESoundFXDied (gameObject));	
	}
}
