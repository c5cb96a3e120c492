/*
 * Registers one prefab builder per MechanicType under "Mechanic/<type>". Each builder makes an
 * object on a layer of the same name, mostly tagged "Enemy", and gives it a renderer, colliders
 * and its mechanic component. Durations sets the component's six lifecycle durations; the
 * component also gets score points and sound arrays. Several builders add child objects such as
 * lasers, anchors, spiral segments, string balls or spikes. All collectables share one generic
 * builder on the "Dot" layer.
 */
using System;
using UnityEngine;

namespace Host
{
	/// <summary>The prefabs "Mechanic/&lt;MechanicType&gt;" that the mechanic pools load.</summary>
	public static class MechanicPrefabs
	{
		public static void Register()
		{
			Prefab(MechanicType.Reactor, Reactor);
			Prefab(MechanicType.Ram, Ram);
			Prefab(MechanicType.Paragon, Paragon);
			Prefab(MechanicType.Line, Line);
			Prefab(MechanicType.Quadron, Quadron);
			Prefab(MechanicType.Spiral, Spiral);
			Prefab(MechanicType.String, String);
			Prefab(MechanicType.Detonator, Detonator);
			Prefab(MechanicType.Spike, Spike);
			// The five collectables differ only in component type, sound and pickup label; Dot's
			// label is empty.
			Prefab(MechanicType.Dot, () => Collectable<Dot>("Dot", SoundFXType.CollectDot, string.Empty));
			Prefab(MechanicType.Deathless, () => Collectable<Deathless>("Deathless", SoundFXType.CollectDeathless, "DEATHLESS"));
			Prefab(MechanicType.Clock, () => Collectable<Clock>("Clock", SoundFXType.CollectClock, "+5s"));
			Prefab(MechanicType.Life, () => Collectable<Life>("Life", SoundFXType.CollectLife, "+1 LIFE"));
			Prefab(MechanicType.DoublePoints, () => Collectable<DoublePoints>("DoublePoints", SoundFXType.CollectDoublePoints, "x2"));
		}

		static void Prefab(MechanicType type, Func<GameObject> build)
		{
			EngineHost.RegisterPrefab("Mechanic/" + type, build);
		}

		/// <summary>
		/// The layer is looked up by its project layer name, e.g. "Reactor" or "fatalNoCollision".
		/// </summary>
		internal static GameObject Obj(string name, string layer, Transform parent = null)
		{
			var go = Build.Obj(name, parent);
			go.layer = LayerMask.NameToLayer(layer);
			return go;
		}

		internal static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
		{
			var c = Build.Add<CircleCollider2D>(go);
			c.radius = radius;
			c.isTrigger = trigger;
			return c;
		}

		/// <summary>
		/// Box colliders are always triggers, unlike Circle, which leaves that to the caller.
		/// </summary>
		internal static void Box(GameObject go, float x, float y)
		{
			var b = Build.Add<BoxCollider2D>(go);
			b.size = new Vector2(x, y);
			b.isTrigger = true;
		}

		/// <summary>
		/// Arguments follow the lifecycle order prespawn, spawn, alive, preDying, dying, dead.
		/// Reactor's (0.5, 0.5, 8, 0.5, 0.5, 0.5), for example, gives an eight-second alive phase
		/// between half-second steps.
		/// </summary>
		static void Durations(Spawnable s, float prespawn, float spawn, float alive, float preDying, float dying, float dead)
		{
			s.prespawnDuration = prespawn;
			s.spawnDuration = spawn;
			s.aliveDuration = alive;
			s.preDyingDuration = preDying;
			s.dyingDuration = dying;
			s.deadDuration = dead;
		}

		/// <summary>
		/// Lets callers write an inline SoundFXType array, e.g. Sfx(SoundFXType.RamSpawn).
		/// </summary>
		static SoundFXType[] Sfx(params SoundFXType[] s) { return s; }

		static GameObject Reactor()
		{
			var go = Obj("Reactor", "Reactor");
			go.tag = "Enemy";
			Build.Add<SpriteRenderer>(go);
			Circle(go, 0.5f, true);
			var r = Build.Add<global::Reactor>(go);
			Durations(r, 0.5f, 0.5f, 8f, 0.5f, 0.5f, 0.5f);
			// 50 points at birth and 200 for the kill.
			r.scorePointsAtBirth = 50;
			r.scorePoints = 200;
			r.fadeInDuration = 1f;
			r.preSpawnSoundFX = Sfx(SoundFXType.ReactorSpawn);
			r.deathSoundFX = Sfx(SoundFXType.ExplosionMedium01);
			r.explosionSound = Sfx(SoundFXType.ReactorExplosion);
			// Child with a looping two-second source named "ReactorActive".
			Build.Audio("ReactorActive", go.transform, 2f);
			return go;
		}

		static GameObject Ram()
		{
			var go = Obj("Ram", "Ram");
			go.tag = "Enemy";
			Build.Add<MeshRenderer>(go);
			Build.Add<Rigidbody2D>(go);
			// Unlike the reactor's trigger collider, this one is solid and works with the
			// Rigidbody2D added above.
			Circle(go, 0.4f, false);
			var r = Build.Add<global::Ram>(go);
			Durations(r, 0f, 0.5f, -1f, -1f, 0.5f, 0.5f);
			r.scorePoints = 50;
			r.rotationSpeed = 180f;
			r.preSpawnSoundFX = Sfx(SoundFXType.RamSpawn);
			r.deathSoundFX = Sfx(SoundFXType.ExplosionSmall01);
			r.attackSound = Sfx(SoundFXType.RanAttack);
			// Tail child sits 0.5 below the body and carries the "Thrust" particles.
			var tail = Build.Obj("RamTail", go.transform);
			tail.transform.localPosition = new Vector3(0f, -0.5f, 0f);
			Build.Add<MeshRenderer>(tail);
			Build.Obj<ParticleSystem>("Thrust", tail.transform);
			return go;
		}

		static GameObject Paragon()
		{
			var go = Obj("Paragon", "Paragon");
			go.tag = "Enemy";
			Build.Add<MeshFilter>(go);
			Build.Add<MeshRenderer>(go);
			Build.Add<Rigidbody2D>(go);
			Circle(go, 0.3f, false);
			var p = Build.Add<ParagonMoving>(go);
			Durations(p, 0f, 1f, 20f, 0f, 0.5f, 0.5f);
			p.scorePoints = 30;
			p.preSpawnSoundFX = Sfx(SoundFXType.ParagonSpawn);
			p.deathSoundFX = Sfx(SoundFXType.ExplosionSmall02);
			p.naturalDeathSound = Sfx(SoundFXType.ParagonLeft);
			p.linkSound = Sfx(SoundFXType.ParagonLink);
			p.attackSound = Sfx(SoundFXType.ParagonAttack);
			// Anchors face left, right and up; every piece spawns unrotated, so chains join left to right.
			p.anchorPoints = new[] {
				Anchor(go.transform, "AnchorLeft", new Vector3(-0.3f, 0f, 0f), 90f),
				Anchor(go.transform, "AnchorRight", new Vector3(0.3f, 0f, 0f), -90f),
				Anchor(go.transform, "AnchorTop", new Vector3(0f, 0.3f, 0f), 0f),
			};
			return go;
		}

		/// <summary>
		/// Places the anchor at a local position and turns it by angle degrees about z; AnchorLeft,
		/// for example, sits at x = -0.3 and is turned 90°.
		/// </summary>
		static ParagonAnchorPoint Anchor(Transform parent, string name, Vector3 position, float angle)
		{
			var a = Build.Obj<ParagonAnchorPoint>(name, parent);
			a.transform.localPosition = position;
			a.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
			return a;
		}

		static GameObject Line()
		{
			var go = Obj("Line", "Line");
			go.tag = "Enemy";
			Build.Add<SpriteRenderer>(go);
			Circle(go, 0.3f, true);
			var l = Build.Add<global::Line>(go);
			Durations(l, 0f, 0.5f, -1f, -1f, 2f, 0.5f);
			l.scorePoints = 40;
			l.velocity = 3f;
			l.maximumLength = 6f;
			l.slowDyingVelocity = 3f;
			l.fastDyingVelocity = 12f;
			l.spawnAnotherLineProbability = 30f;
			l.preSpawnSoundFX = Sfx(SoundFXType.LineSpawn);
			l.deathSoundFX = Sfx(SoundFXType.ExplosionSmall01);
			// The beam's centre sits at x = -0.5, so its 1 × 0.2 trigger box spans x = -1 to 0,
			// ending at the line's origin; it is stored in lineScale.
			var beam = Obj("LineScale", "fatalNoCollision", go.transform);
			beam.transform.localPosition = new Vector3(-0.5f, 0f, 0f);
			Build.Add<SpriteRenderer>(beam);
			Box(beam, 1f, 0.2f);
			l.lineScale = beam;
			Build.Audio("LineActive", go.transform, 2f);
			Build.Obj<ParticleSystem>("LineParticle", go.transform);
			return go;
		}

		static GameObject Quadron()
		{
			var go = Obj("Quadron", "Quadron");
			go.tag = "Enemy";
			Build.Add<SpriteRenderer>(go);
			Circle(go, 0.5f, false);
			var q = Build.Add<global::Quadron>(go);
			Durations(q, 0f, 1f, -1f, -1f, 1f, 0.5f);
			q.scorePoints = 100;
			q.attackCount = 2;
			q.warningDuration = 2f;
			q.fryDuration = 3f;
			q.inactiveDuration = 2f;
			q.preSpawnSoundFX = Sfx(SoundFXType.QuadronSpawn);
			q.deathSoundFX = Sfx(SoundFXType.ExplosionMedium02);
			q.warningSound = Sfx(SoundFXType.QuadronWarning);
			q.fryStartSound = Sfx(SoundFXType.QuadronFryBegin);
			Build.Audio("FryX", go.transform, 1f);
			Build.Audio("FryY", go.transform, 1f);
			// Four arms turned 0°, 90°, 180° and 270°. Each laser is centred 3.5 out with a 6-long
			// box, so it covers 0.5 to 6.5 from the centre, starting exactly at the eye placed at
			// 0.5.
			for (int i = 0; i < 4; i++)
			{
				var arm = Build.Obj("Arm" + i, go.transform);
				arm.transform.localRotation = Quaternion.Euler(0f, 0f, 90f * i);
				var laser = Obj("Laser", "fatalNoCollision", arm.transform);
				laser.transform.localPosition = new Vector3(3.5f, 0f, 0f);
				Build.Add<SpriteRenderer>(laser);
				Box(laser, 6f, 0.2f);
				var l = Build.Add<QuadronLaser>(laser);
				l.warningBaseIntensity = 0.3f;
				l.fryBaseIntensity = 1f;
				l.fryLaserIntensity = 1f;
				var eye = Build.Obj("Eye", arm.transform);
				eye.transform.localPosition = new Vector3(0.5f, 0f, 0f);
				Build.Add<SpriteRenderer>(eye);
				Build.Add<QuadronLaserEye>(eye);
			}
			return go;
		}

		/// <summary>
		/// Segments follow an Archimedean spiral around the object's origin.
		/// </summary>
		static GameObject Spiral()
		{
			var go = Obj("Spiral", "Spiral");
			go.tag = "Enemy";
			Build.Add<MeshRenderer>(go);
			var s = Build.Add<global::Spiral>(go);
			Durations(s, 0f, 1f, -1f, -1f, 1f, 0.5f);
			s.scorePoints = 300;
			s.rotationSpeed = 10f;
			s.spiralGrowSpeed = 1f / 40f;
			s.activeSegmentSize = 0.15f;
			s.preSpawnSoundFX = Sfx(SoundFXType.SpiralSpawn);
			s.deathSoundFX = Sfx(SoundFXType.ExplosionLarge01);
			Build.Obj<ParticleSystem>("Head", go.transform);
			Build.Obj<ParticleSystem>("Tail", go.transform);
			const int count = 24;
			for (int i = 0; i < count; i++)
			{
				// Splits t ∈ [0, 1] into 24 equal steps, e.g. segment 0 covers 0 to 1/24.
				float t0 = (float)i / count, t1 = (float)(i + 1) / count;
				Vector3 a = SpiralPoint(t0), b = SpiralPoint(t1), d = b - a;
				// The "00" format gives names Segment00 to Segment23.
				var seg = Obj("Segment" + i.ToString("00"), "Spiral", go.transform);
				seg.transform.localPosition = (a + b) * 0.5f;
				// Each segment is centred on the chord between its two spiral points and turned
				// along it. Segment 0 runs from (2, 0) to about (2.06, 1.19), so it is turned
				// about 87° and its box is about 1.19 long.
				seg.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
				Box(seg, d.magnitude, 0.3f);
				var segment = Build.Add<SpiralSegment>(seg);
				// The segment keeps its share of the spiral's 0–1 parameter.
				segment.startValue = t0;
				segment.stopValue = t1;
			}
			return go;
		}

		static Vector3 SpiralPoint(float t)
		{
			// t * 4π gives two full turns over t from 0 to 1, while the radius grows from 2 at t =
			// 0 to 11 at t = 1.
			float angle = t * 2f * 2f * Mathf.PI;
			float r = 2f + t * 9f;
			return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), 0f);
		}

		/// <summary>A string of balls reaching inward from its anchor; the middle one is the centre ball.</summary>
		static GameObject String()
		{
			var go = Obj("String", "String");
			Build.Add<MeshRenderer>(go);
			var s = Build.Add<global::String>(go);
			Durations(s, 0f, 0.5f, -1f, -1f, 0.5f, 0.5f);
			s.scorePoints = 0;
			s.rotationSpeed = 30f;
			s.deathSoundFX = Sfx(SoundFXType.CollectString);
			Build.Obj<ParticleSystem>("StringParticle", go.transform);
			Build.Obj<TrailRenderer>("StringTrail", go.transform).time = 0.5f;
			// Nine balls at local x = -1 to -9; ball 4 at x = -5 is the centre and is worth 50
			// points, the rest 10.
			for (int i = 0; i < 9; i++)
			{
				var ball = Obj("Ball" + i, "String", go.transform);
				ball.transform.localPosition = new Vector3(-1f - i, 0f, 0f);
				Build.Add<SpriteRenderer>(ball);
				Circle(ball, 0.3f, true);
				var b = Build.Add<StringBall>(ball);
				b.center = i == 4;
				b.points = b.center ? 50 : 10;
			}
			return go;
		}

		static GameObject Detonator()
		{
			var go = Obj("Detonator", "Detonator");
			Build.Add<SpriteRenderer>(go);
			Build.Add<ParticleSystem>(go);
			Circle(go, 0.4f, true);
			var d = Build.Add<global::Detonator>(go);
			Durations(d, 0f, 1f, -1f, -1f, 0.5f, 0.5f);
			d.scorePoints = 100;
			d.rotationSpeed = 45f;
			d.scaleSpeed = 2f;
			d.preSpawnSoundFX = Sfx(SoundFXType.DetonatorSpawn);
			d.deathSoundFX = Sfx(SoundFXType.ExplosionLarge02);
			d.blastSound = Sfx(SoundFXType.DetonatorBlast);
			for (int i = 0; i < 4; i++)
			{
				var spike = Obj("Spike" + i, "Spike", go.transform);
				// i·π/2 puts the four spikes at 0.7 to the right, top, left and bottom: (0.7, 0),
				// (0, 0.7), (-0.7, 0), (0, -0.7).
				float a = i * 0.5f * Mathf.PI;
				spike.transform.localPosition = new Vector3(0.7f * Mathf.Cos(a), 0.7f * Mathf.Sin(a), 0f);
				Build.Add<SpriteRenderer>(spike);
				Circle(spike, 0.2f, true);
				// These children carry the Spike component, while the standalone prefab below uses
				// SpikeMechanic.
				Build.Add<global::Spike>(spike);
			}
			return go;
		}

		static GameObject Spike()
		{
			var go = Obj("Spike", "Spike");
			go.tag = "Enemy";
			Build.Add<SpriteRenderer>(go);
			Build.Add<Rigidbody2D>(go);
			Circle(go, 0.3f, true);
			var s = Build.Add<SpikeMechanic>(go);
			Durations(s, 0f, 0.3f, -1f, -1f, 0.5f, 0.5f);
			s.scorePoints = 20;
			// Speed is given as a range of 2–3 and spin as a range of 90–180.
			s.minimumVelocity = 2f;
			s.maximumVelocity = 3f;
			s.minimumRotationSpeed = 90f;
			s.maximumRotationSpeed = 180f;
			s.glowSpeed = 2f;
			s.deathSoundFX = Sfx(SoundFXType.ExplosionSmall02);
			return go;
		}

		internal static GameObject Collectable<T>(string name, SoundFXType sound, string label, Transform parent = null) where T : global::Collectable
		{
			// Every collectable uses the "Dot" layer whatever its type, and parent lets callers
			// build one under an existing object.
			var go = Obj(name, "Dot", parent);
			Build.Add<SpriteRenderer>(go);
			var c = Build.Add<T>(go);
			Durations(c, 0.5f, 0.5f, 10f, 0f, 0.3f, 0.3f);
			// Only a Dot scores on its own (10 points); the others score 0.
			c.scorePoints = typeof(T) == typeof(Dot) ? 10 : 0;
			c.travelSpeed = new Vector2(0.5f, 1.5f);
			c.collectSound = Sfx(sound);
			c.pickupLabel = label;
			Build.Obj<ParticleSystem>("Glow", go.transform);
			return go;
		}
	}
}
