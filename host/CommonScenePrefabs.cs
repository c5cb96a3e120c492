/*
 * Registers one prefab builder per sound type under "Sfx/<name>" and one per special effect under
 * "Vfx/<name>". Sound prefabs carry an AudioSource with a generated half-second clip and a
 * SoundEffect. Effect prefabs are shaped by type: PointsCollected returns early with a text child,
 * while all other types end with a non-looping one-second ParticleSystem and a ConvexParticle.
 */
using UnityEngine;

namespace Host
{
	/// <summary>The pooled effect prefabs: Sfx/&lt;SoundFXType&gt; and Vfx/&lt;SpecialFXType&gt;.</summary>
	public static partial class CommonScene
	{
		const float SoundLength = 0.5f;
		const float EffectDuration = 1f;

		static void RegisterPrefabs()
		{
			foreach (SoundFXType type in Build.Values<SoundFXType>())
				EngineHost.RegisterPrefab("Sfx/" + type, () => Sound(type));
			foreach (SpecialFXType type in Build.Values<SpecialFXType>())
				EngineHost.RegisterPrefab("Vfx/" + type, () => Effect(type));
		}

		static GameObject Sound(SoundFXType type)
		{
			var go = Build.Obj(type.ToString());
			Build.Add<AudioSource>(go).clip = AudioClip.Create(type.ToString(), SoundLength);
			Build.Add<SoundEffect>(go);
			return go;
		}

		static GameObject Effect(SpecialFXType type)
		{
			var go = Build.Obj(type.ToString());
			switch (type)
			{
			case SpecialFXType.PointsCollected:
				var points = Build.Obj("Points", go.transform);
				Build.Add<MeshRenderer>(points);
				Build.Add<TextMesh>(points);
				Build.Add<PointsCollected>(go);
				// Returns before the shared tail, so this effect gets no ParticleSystem.
				return go;
			case SpecialFXType.Blast:
				go.layer = LayerMask.NameToLayer("Blast");
				Build.Add<CircleCollider2D>(go).isTrigger = true;
				// Two disk children, each with its own rotator.
				for (int i = 0; i < 2; i++)
				{
					var disk = Build.Obj("Disk" + i, go.transform);
					Build.Add<SpriteRenderer>(disk);
					Build.Add<EffectRotator>(disk).childObjectToRotate = "";
				}
				Build.Add<Blast>(go);
				return go;
			case SpecialFXType.Explosion:
				go.layer = LayerMask.NameToLayer("fatalNoCollision");
				Build.Add<CircleCollider2D>(go).isTrigger = true;
				Build.Add<SpriteRenderer>(Build.Obj("Wave", go.transform));
				var wave = Build.Add<Shockwave>(go);
				// The shockwave grows through scales 0, 2 and 3, holding full alpha for two steps
				// and then fading to 0.
				wave.scaleOverTime = new[] { 0f, 2f, 3f };
				wave.alphaOverTime = new[] { 1f, 1f, 0f };
				// Breaks instead of returning, so the explosion also gets the shared particle
				// system below.
				break;
			}
			var particles = Build.Add<ParticleSystem>(go);
			particles.duration = EffectDuration;
			particles.startLifetime = 0.5f;
			particles.loop = false;
			Build.Add<ConvexParticle>(go);
			return go;
		}
	}
}
