/*
 * Registers a build action for each mode type with the engine host, then the background scenes and
 * mechanic prefabs. Each build method first calls Mode, which creates the mode controller and
 * fills its data, then the Cyclos mechanic controller, the player, the camera and the walls. It
 * then creates a "Spawning" object and hangs spawn channels under it. Channel returns the channel
 * it built, so RaiseQuantity, EnemyCount, TriggerAtScore and the Quadron parameters can be set on
 * it or added to its GameObject afterwards.
 */
using UnityEngine;
using Position = SpawnChannel.SpawnPosition;
using TimeMode = CEModeData.TimeMode;

namespace Host
{
	/// <summary>
	/// The mode scenes, one per ModeType: the mode's data, the player, the camera, the walls and
	/// what the mode spawns.
	/// </summary>
	public static partial class ModeScenes
	{
		/// <summary>Half the side of the square level of most modes.</summary>
		const float LevelSize = 12f;

		/// <summary>
		/// Each scene is registered under its ModeType member's ToString, so renaming an enum
		/// member changes the name the scene is loaded by.
		/// </summary>
		public static void Register()
		{
			Scene(ModeType.Mode001_MainMode, MainMode);
			Scene(ModeType.Mode002_ReactorMode, ReactorMode);
			Scene(ModeType.Mode003_SpikeCluster, SpikeCluster);
			Scene(ModeType.Mode004_Lines, Lines);
			Scene(ModeType.Mode005_Paragon, Paragon);
			Scene(ModeType.Mode006_TimeLimit, TimeLimit);
			Scene(ModeType.Mode007_Quadron, Quadron);
			Scene(ModeType.Mode008_Rams, Rams);
			Scene(ModeType.Mode000_Tutorial, Tutorial);
			Scene(ModeType.Mode009_Rambler, Rambler);
			BackgroundScenes.Register();
			MechanicPrefabs.Register();
		}

		static void Scene(ModeType type, System.Action build)
		{
			EngineHost.RegisterScene(type.ToString(), build);
		}

		static void MainMode()
		{
			// Two lives, no time mode, and 2000 and 2000 as the data's increaseLivesByScore and
			// increaseLivesByScoreDelta. The zeros for duration and reward per second are written
			// out only to reach those later positional arguments.
			Mode(ModeType.Mode001_MainMode, BackgroundType.BG20edro, 2, TimeMode.None, 0f, 0, 2000, 2000);
			var spawning = Build.Obj("Spawning").transform;
			// After the position come period min, period max and initial delay: reactors come
			// every 6 to 9 seconds after a first delay of 2. Each of these four channels gets an
			// enemy count modifier with maximum 8.
			EnemyCount(Channel(spawning, "Reactors", MechanicType.Reactor, Position.OnScreen, 6f, 9f, 2f), 8);
			EnemyCount(Channel(spawning, "Rams", MechanicType.Ram, Position.OffBounds, 8f, 12f, 8f), 8);
			EnemyCount(Channel(spawning, "Lines", MechanicType.Line, Position.OffBoundsNoCorners, 9f, 13f, 15f), 8);
			EnemyCount(Channel(spawning, "Detonators", MechanicType.Detonator, Position.OnScreen, 14f, 18f, 20f), 8);
			// Spiral and Strings have a fixed 60 second period and no initial delay, and each
			// carries a score trigger modifier: 1500 with delta 1000, and 500 with delta 500.
			TriggerAtScore(Channel(spawning, "Spiral", MechanicType.Spiral, Position.WorldCenter, 60f, 60f, 0f), 1500, 1000);
			TriggerAtScore(Channel(spawning, "Strings", MechanicType.String, Position.Boundary, 60f, 60f, 0f), 500, 500);
			// Only Dots has a quantity range here (2 to 4); the other channels keep the default of
			// 1 to 1.
			Channel(spawning, "Dots", MechanicType.Dot, Position.OnScreen, 3f, 5f, 1f, 2, 4);
			Channel(spawning, "Deathless", MechanicType.Deathless, Position.OnScreen, 25f, 35f, 10f);
			Channel(spawning, "Clocks", MechanicType.Clock, Position.OnScreen, 40f, 50f, 20f);
			Channel(spawning, "Lives", MechanicType.Life, Position.OnScreen, 50f, 70f, 30f);
			Channel(spawning, "DoublePoints", MechanicType.DoublePoints, Position.OnScreen, 30f, 40f, 15f);
		}

		static void ReactorMode()
		{
			Mode(ModeType.Mode002_ReactorMode, BackgroundType.BG12edro, 0);
			// RaiseQuantity(reactors, 5, 3) gives this channel raiseQuantity (1, 1),
			// raiseQuantityEvery 5 and quantityLimit (3, 3), starting from a quantity of 1 to 1.
			var reactors = Channel(Build.Obj("Spawning").transform, "Reactors", MechanicType.Reactor, Position.OnScreen, 3f, 4f, 1f);
			RaiseQuantity(reactors, 5, 3);
			EnemyCount(reactors, 10);
		}

		static void SpikeCluster()
		{
			Mode(ModeType.Mode003_SpikeCluster, BackgroundType.BG6edro, 0, TimeMode.CountUp, 0f, 5);
			// Cluster settings are fields of the channel itself, so they are set on the returned
			// channel rather than added as a modifier.
			var spikes = Channel(Build.Obj("Spawning").transform, "SpikeClusters", MechanicType.Spike, Position.OffBounds, 5f, 7f, 2f, 4, 6);
			spikes.spawnClusters = true;
			spikes.clusterRadius = 0.7f;
			RaiseQuantity(spikes, 2, 8);
		}

		static void Lines()
		{
			Mode(ModeType.Mode004_Lines, BackgroundType.BG8edro, 0, TimeMode.CountUp, 0f, 5);
			var lines = Channel(Build.Obj("Spawning").transform, "Lines", MechanicType.Line, Position.OffBoundsNoCorners, 2f, 3f, 1f);
			RaiseQuantity(lines, 10, 3);
			EnemyCount(lines, 12);
		}

		static void Paragon()
		{
			Mode(ModeType.Mode005_Paragon, BackgroundType.BG24edro, 0);
			// Paragons spawn off screen, one or two at a time, with no quantity raise.
			var paragons = Channel(Build.Obj("Spawning").transform, "Paragons", MechanicType.Paragon, Position.OffScreen, 2f, 3f, 1f, 1, 2);
			EnemyCount(paragons, 16);
		}

		static void TimeLimit()
		{
			// A countdown of 60 seconds with 2 lives; Clocks is the only channel here with no
			// enemy count modifier besides Dots.
			Mode(ModeType.Mode006_TimeLimit, BackgroundType.BG32edro, 2, TimeMode.CountDown, 60f);
			var spawning = Build.Obj("Spawning").transform;
			Channel(spawning, "Clocks", MechanicType.Clock, Position.OnScreen, 6f, 8f, 3f);
			Channel(spawning, "Dots", MechanicType.Dot, Position.OnScreen, 3f, 5f, 1f, 2, 3);
			EnemyCount(Channel(spawning, "Reactors", MechanicType.Reactor, Position.OnScreen, 5f, 7f, 2f), 8);
			EnemyCount(Channel(spawning, "Rams", MechanicType.Ram, Position.OffBounds, 7f, 9f, 5f), 8);
		}

		static void Quadron()
		{
			Mode(ModeType.Mode007_Quadron, BackgroundType.BG80edro, 0);
			var quadrons = Channel(Build.Obj("Spawning").transform, "Quadrons", MechanicType.Quadron, Position.OnScreen, 5f, 7f, 1f);
			EnemyCount(quadrons, 6);
			// The Quadron parameters component sits on the same GameObject as the channel and its
			// enemy count modifier.
			var q = Build.Add<SpawnModifierQuadronParams>(quadrons.gameObject);
			q.attackCount = 2;
			q.warningDuration = 2.5f;
			q.fryDuration = 3f;
			q.inactiveDuration = 2f;
		}

		static void Rams()
		{
			// Count-up time with a reward per second of 10 and no lives.
			Mode(ModeType.Mode008_Rams, BackgroundType.BGsphere, 0, TimeMode.CountUp, 0f, 10);
			var rams = Channel(Build.Obj("Spawning").transform, "Rams", MechanicType.Ram, Position.OffBounds, 3f, 4f, 1f);
			RaiseQuantity(rams, 4, 3);
			EnemyCount(rams, 10);
		}

		static void Rambler()
		{
			// Same layout as MainMode with fewer channels, and 1000 and 1000 for the extra life
			// score fields.
			Mode(ModeType.Mode009_Rambler, BackgroundType.BG14edro, 2, TimeMode.None, 0f, 0, 1000, 1000);
			var spawning = Build.Obj("Spawning").transform;
			EnemyCount(Channel(spawning, "Rams", MechanicType.Ram, Position.OffBounds, 4f, 6f, 2f), 8);
			Channel(spawning, "Dots", MechanicType.Dot, Position.OnScreen, 3f, 4f, 1f, 2, 3);
			Channel(spawning, "Lives", MechanicType.Life, Position.OnScreen, 40f, 50f, 20f);
		}

		/// <summary>The parts every mode scene has: its controller and data, the player, the camera and the walls.</summary>
		static void Mode(ModeType type, BackgroundType background, int lives, TimeMode timeMode = TimeMode.None,
			float duration = 0f, int rewardPerSecond = 0, int extraLifeScore = 0, int extraLifeScoreDelta = 0, float levelSize = LevelSize)
		{
			// All eight data fields are written here from the arguments, so no scene built through
			// Mode keeps a component default for them.
			var mode = Build.Obj<ModeController>("ModeController");
			mode.data.type = type;
			mode.data.backgroundType = background;
			mode.data.lifeCount = lives;
			mode.data.timeMode = timeMode;
			mode.data.duration = duration;
			mode.data.rewardPerSecond = rewardPerSecond;
			mode.data.increaseLivesByScore = extraLifeScore;
			mode.data.increaseLivesByScoreDelta = extraLifeScoreDelta;
			Build.Obj<Mechanic00_Cyclos_Controller>("Mechanic00_Cyclos");
			Player();
			ModeCamera();
			Walls(levelSize);
		}

		static void Player()
		{
			// The player object is tagged "Cyclos", its Rigidbody2D is kinematic and
			// MechanicPrefabs.Circle is given a radius argument of 0.2.
			var go = MechanicPrefabs.Obj("Cyclos", "Cyclos");
			go.tag = "Cyclos";
			Build.Add<SpriteRenderer>(go);
			Build.Add<TrailRenderer>(go).time = 0.5f;
			Build.Add<Rigidbody2D>(go).isKinematic = true;
			MechanicPrefabs.Circle(go, 0.2f, true);
			var c = Build.Add<Cyclos>(go);
			c._hertz = 0.6f;
			c.immuneDuringSpawn = true;
			c.scorePoints = 0;
			c.spawnDuration = 1f;
			c.deadDuration = 1f;
			c.preSpawnSoundFX = new[] { SoundFXType.CyclosSpawn };
			c.deathSoundFX = new[] { SoundFXType.CyclosDie };
			c.hitWallSound = new[] { SoundFXType.CyclosHitWall };
			c.tapSound = new[] { SoundFXType.CyclosTap };
			c.weaponSound = new[] { SoundFXType.CyclosWeapon };
			c.deathlessWarningSound = new[] { SoundFXType.DeathlessTimeUp };
			// Only the head particle is kept in a field; the immune particle is just created as a
			// child.
			c.headParticle = Build.Obj<ParticleSystem>("CyclosHeadParticle", go.transform);
			Build.Obj<ParticleSystem>("CyclosImmuneParticle", go.transform);
		}

		static void ModeCamera()
		{
			var go = Build.Obj("ModeCamera");
			go.tag = "MainCamera";
			// The camera sits at z -10 facing the z 0 play plane, and orthographicSize 10 shows 20
			// units of height. The walls of a 12-unit level, at y ±12, are therefore just outside
			// the view when the camera is centred.
			go.transform.position = new Vector3(0f, 0f, -10f);
			var camera = Build.Add<Camera>(go);
			camera.orthographic = true;
			camera.orthographicSize = 10f;
			Build.Add<CameraFollow>(go);
		}

		/// <summary>Four walls tagged Boundary; their positions give the level rectangle.</summary>
		static void Walls(float size)
		{
			// For the default size 12, the left and right walls stand at x ±12 and are 24 units
			// tall. The top and bottom walls stand at y ±12 and are 24 units wide, all 0.5 thick.
			Wall("BoundaryLeft", new Vector3(-size, 0f, 0f), new Vector2(0.5f, 2f * size));
			Wall("BoundaryRight", new Vector3(size, 0f, 0f), new Vector2(0.5f, 2f * size));
			Wall("BoundaryTop", new Vector3(0f, size, 0f), new Vector2(2f * size, 0.5f));
			Wall("BoundaryBottom", new Vector3(0f, -size, 0f), new Vector2(2f * size, 0.5f));
		}

		static void Wall(string name, Vector3 position, Vector2 size)
		{
			// Both the prefab name argument and the tag are "Boundary", and the box collider or
			// mesh takes the wall's width and height.
			var go = MechanicPrefabs.Obj(name, "Boundary");
			go.tag = "Boundary";
			go.transform.position = position;
			Build.Add<MeshRenderer>(go);
			MechanicPrefabs.Box(go, size.x, size.y);
			Build.Add<Boundary>(go);
		}

		static SpawnChannel Channel(Transform parent, string name, MechanicType spawn, Position position,
			float periodMin, float periodMax, float initialDelay, int quantityMin = 1, int quantityMax = 1)
		{
			// Min and max initial delay are the same, so the first delay is fixed. The quantity
			// ints become a Vector2, and every channel gets a delay of 0.2 to 0.5 between spawns.
			var c = Build.Obj<SpawnChannel>(name, parent);
			c.spawnChannelName = name;
			c.spawn = spawn;
			c.spawnPosition = position;
			c.periodMinMax = new Vector2(periodMin, periodMax);
			c.initialDelayMinMax = new Vector2(initialDelay, initialDelay);
			c.quantityMinMax = new Vector2(quantityMin, quantityMax);
			c.delayBetweenSpawns = new Vector2(0.2f, 0.5f);
			return c;
		}

		static void RaiseQuantity(SpawnChannel c, int everyPeriods, int limit)
		{
			// Both ends of quantityLimit are set to limit. With Lines' (10, 3), the channel gets
			// raiseQuantity (1, 1), raiseQuantityEvery 10 and quantityLimit (3, 3).
			c.raiseQuantity = new Vector2(1f, 1f);
			c.raiseQuantityEvery = everyPeriods;
			c.quantityLimit = new Vector2(limit, limit);
		}

		static void EnemyCount(SpawnChannel c, int maximum)
		{
			// The modifier goes on the channel's GameObject with checkBeforeEverySpawn set, so the
			// maximum is tested before each spawn and not only once per period.
			var m = Build.Add<SpawnModifierEnemyCount>(c.gameObject);
			m.maximumEnemyCount = maximum;
			m.checkBeforeEverySpawn = true;
		}

		static void TriggerAtScore(SpawnChannel c, int score, int delta)
		{
			// The modifier is added to the channel's GameObject; score and scoreDelta are stored
			// as given.
			var m = Build.Add<SpawnModifierTriggerAtScore>(c.gameObject);
			m.score = score;
			m.scoreDelta = delta;
		}
	}
}
