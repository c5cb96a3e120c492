/*
 * Runs a special-effect object made of child particle systems and switches it off when it
 * finishes. Start picks the child with the longest duration and checks that no parent is also a
 * ConvexParticle; each frame after that child stops being alive, a CESpecialFXDied event is posted
 * and the object is deactivated.
 */
using UnityEngine;

public class ConvexParticle : MessageBehaviour {

	private ParticleSystem longestLivingParticle;

	protected override void Start () {
		base.Start ();

		float bestDuration = 0;

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		if(particles == null || particles.Length == 0) {
			Debug.LogError ("Did not find a particle system in object: " + name);
			Debug.Break();
		}

		foreach(ParticleSystem p in particles) {
			// Ties keep the earlier child, since only a strictly longer duration replaces it.
			if(longestLivingParticle == null || p.duration > bestDuration) {
				bestDuration = p.duration;
				longestLivingParticle = p;
			}
		}

		if(longestLivingParticle == null) {
			Debug.LogError("Could not find longest living particle system");
			Debug.Break();
		}

		if(transform.parent != null && transform.parent.GetComponent<ConvexParticle>() != null) {
			Debug.LogError ("ConvexParticle found in both parent and child: " + transform.parent.name);
			Debug.Break();
		}
	}

	void Update() {
		if(longestLivingParticle != null && !longestLivingParticle.IsAlive()) {
			postEvent(new CESpecialFXDied(gameObject));
			gameObject.SetActive(false);
		}
	}
}
