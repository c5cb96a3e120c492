/*
 * Checks game rules with xUnit facts, and most of them run their body through Isolated: it builds
 * a fresh AppDomain, runs the lambda there through a MarshalByRefObject Runner, and rethrows any
 * failure text as an xUnit exception before unloading the domain. Scene tests call Boot first,
 * which resets the engine host, seeds PlayerPrefs as a returning player, registers the host scenes
 * and loads one. They then move time forward with Run or Frame. Listeners on Messenger.instance
 * store posted events in locals that the assertions read later. The persistence test skips
 * isolation because it only touches a data object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules the screens and modes rest on: game-state flags, persistence totals, level bounds and
	/// awareness, messenger dispatch, the object pool and game buttons. Each test body
	/// runs in a fresh AppDomain, since the engine and the Messenger are static.
	/// </summary>
	public class RulesTests
	{
		/// <summary>
		/// Runner turns any exception into its ToString text, so only a string comes back from the
		/// domain, and null means the body finished without throwing. The domain is unloaded in
		/// finally even when the failure is rethrown, so static state from one test never reaches
		/// the next.
		/// </summary>
		static void Isolated(Action body)
		{
			// ApplicationBase is set to the current base directory so the new domain loads
			// assemblies from the same folder as this one.
			AppDomain domain = AppDomain.CreateDomain("Rules", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
			try
			{
				// Runner derives from MarshalByRefObject, so runner is a proxy and Run executes
				// inside the new domain rather than this one.
				var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
				string failure = runner.Run(body);
				if (failure != null)
					throw new Xunit.Sdk.XunitException(failure);
			}
			finally { AppDomain.Unload(domain); }
		}

		class Runner : MarshalByRefObject
		{
			public string Run(Action body)
			{
				// Assertion exceptions are caught here too, so their messages reach the rethrown
				// XunitException as text.
				try { body(); return null; }
				catch (Exception e) { return e.ToString(); }
			}
		}

		/// <summary>The host's scenes and prefabs, a saved game past its first run, and the first scene.</summary>
		static void Boot(string scene)
		{
			EngineHost.Reset();
			EngineHost.PlayerPrefsPath = null;
			// Output is discarded because these tests assert on objects and events, not on printed
			// text.
			EngineHost.Out = TextWriter.Null;
			// These two keys make the game treat the save as existing and past its first run.
			PlayerPrefs.SetInt("PersistenceExists", 1);
			PlayerPrefs.SetInt("FirstRun", 0);
			Host.MenuScenes.Register();
			Host.CommonScene.Register();
			Host.ScreenScenes.Register();
			Host.ModeScenes.Register();
			EngineHost.LoadFirstScene(scene);
		}

		static void Click(string name)
		{
			// Only an active object with exactly this name is clicked, so inactive copies are
			// passed over. First throws when nothing matches, which fails the test.
			EngineHost.AllGameObjects().First(go => go.name == name && go.activeInHierarchy).GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>Records a listener's calls; lives on a GameObject so it can be switched off or destroyed.</summary>
		public class Probe : MonoBehaviour
		{
			public List<string> calls = new List<string>();
			/// <summary>
			/// Storing the event's type name lets assertions compare against plain strings such as
			/// "CEScore".
			/// </summary>
			public void Listen(ConvexEvent e) { calls.Add(e.GetType().Name); }
		}

		[Fact]
		public void GameStateFlagsFollowAPushedTransitionAndItsPop()
		{
			Isolated(() =>
			{
				Boot("ModeMenu");
				EngineHost.Run(1f);
				// The state object is captured once and read after each frame, so every check sees
				// the live flags.
				var s = ((ControllerGameState)UnityEngine.Object.FindObjectOfType(typeof(ControllerGameState))).state;
				Assert.True(s.areWeInState(GameState.Overview) && !s.transition);

				Click("OverviewOptions");
				Assert.True(s.transition);
				// During a pushed transition neither Overview nor Options is current, while
				// Overview stays marked as pushed for the later pop.
				Assert.False(s.areWeInState(GameState.Overview) || s.areWeInState(GameState.Options));
				Assert.True(s.isStatePushed(GameState.Overview));

				var frames = new List<string>();
				for (int i = 0; i < 50; i++)
				{
					EngineHost.Frame();
					// Each frame is encoded as letters: S for justStartedTransition, E for
					// justEntered, T while in transition, O once in Options. A sequence like
					// ST,T,T,EO,O reads as start, wait, enter.
					frames.Add((s.justStartedTransition ? "S" : "") + (s.justEntered ? "E" : "") + (s.transition ? "T" : "") + (s.areWeInState(GameState.Options) ? "O" : ""));
				}
				// The checks need exactly one S frame and one E frame, with the S frame first.
				// Every frame before entering must contain T, and every frame after it must be
				// plain O. The joined frame list becomes the failure message.
				int started = frames.IndexOf("ST"), entered = frames.IndexOf("EO");
				Assert.True(started >= 0 && entered > started, string.Join(",", frames));
				Assert.Equal(1, frames.Count(f => f.Contains("S")));
				Assert.Equal(1, frames.Count(f => f.Contains("E")));
				Assert.All(frames.Take(entered), f => Assert.Contains("T", f));
				Assert.All(frames.Skip(entered + 1), f => Assert.Equal("O", f));

				// Back pops the pushed Overview. After a second of frames Overview is current
				// again and no longer marked as pushed.
				Click("OptionsBack");
				EngineHost.Run(1f);
				Assert.True(s.areWeInState(GameState.Overview) && !s.transition);
				Assert.False(s.isStatePushed(GameState.Overview));
			});
		}

		[Fact]
		public void PersistenceTotalsCountEnemiesPowerUpsAndUnlockedBonuses()
		{
			var d = new CEPersistenceData();
			d.modeBestScores[ModeType.Mode002_ReactorMode] = 300;
			d.modeBestScores[ModeType.Mode004_Lines] = 20;
			d.kills[MechanicType.Reactor] = 2;
			d.kills[MechanicType.Line] = 3;
			d.kills[MechanicType.Dot] = 40;
			d.deaths[MechanicType.Dot] = 9;
			d.spawns[MechanicType.Ram] = 6;
			d.spawns[MechanicType.Life] = 2;
			d.achievementUnlockData = new CEAchievementUnlockData();
			d.achievementUnlockData.achievementBonuses[AchievementType.LikeUs] = 100;
			d.achievementUnlockData.achievementBonuses[AchievementType.TotalKills2] = 200;
			d.achievementProgress[AchievementType.LikeUs] = 100;
			d.achievementProgress[AchievementType.TotalKills2] = 99;

			// 320 is the two mode best scores, 300 + 20. The total of 420 adds LikeUs's 100 bonus,
			// whose progress is 100, while TotalKills2 at progress 99 adds none of its 200.
			Assert.Equal(320, d.totalModeScore);
			Assert.Equal(420, d.totalScore);
			Assert.Equal(5, d.totalKillsOfEnemies);
			Assert.Equal(6, d.totalSpawnsOfEnemies);
			Assert.Equal(40, d.totalCollectsOfPowerups);
			Assert.Equal(2, d.totalSpawnsOfPowerups);
			// The only deaths so far are 9 on Dot, which leaves the ratio locked and its percent
			// at 0.
			Assert.False(d.isKDRatioUnlocked);
			Assert.Equal(0, d.kdRatioPercent);

			// Three Ram deaths unlock the ratio: 5 kills / 3 deaths = 1.6667. The percent 166 is
			// that times 100 truncated, not rounded to 167.
			d.deaths[MechanicType.Ram] = 3;
			Assert.True(d.isKDRatioUnlocked);
			Assert.Equal(5f / 3f, d.kdRatio, 4);
			Assert.Equal(166, d.kdRatioPercent);
		}

		[Fact]
		public void LevelBoundsAndAwarenessPositionsOfARunningMode()
		{
			Isolated(() =>
			{
				CELevelBounds bounds = null;
				CEAwareness awareness = null;
				CECameraBounds camera = null;
				// Listeners are registered before Boot so the events posted while the mode starts
				// are caught.
				Messenger.instance.registerEventListener(typeof(CELevelBounds), e => bounds = (CELevelBounds)e);
				Messenger.instance.registerEventListener(typeof(CEAwareness), e => awareness = (CEAwareness)e);
				Messenger.instance.registerEventListener(typeof(CECameraBounds), e => camera = (CECameraBounds)e);
				Boot("Mode002_ReactorMode");
				EngineHost.Run(2f);

				Assert.True(bounds.valid);
				Vector3 max = bounds.max;
				Assert.True(bounds.contains(bounds.center) && bounds.contains(max));
				// A positive margin shrinks the tested area, so max fails with 0.5. A margin of
				// -0.5 widens it, so max + 0.4 passes and max + 0.6 on x fails.
				Assert.False(bounds.contains(max, 0.5f));
				Assert.True(bounds.contains(max + new Vector3(0.4f, 0.4f, 0f), -0.5f));
				Assert.False(bounds.contains(max + new Vector3(0.6f, 0f, 0f), -0.5f));
				Assert.Equal(0f, bounds.distanceFromBounds(bounds.center));
				// Outside the bounds the distance is measured from the nearest edge point: an
				// offset of (3, 4) beyond max gives 5.
				Assert.Equal(5f, bounds.distanceFromBounds(max + new Vector3(3f, 4f, 0f)), 4);
				// With margin 2 every random position must fall inside the bounds shrunk by 2,
				// checked over 50 draws.
				for (int i = 0; i < 50; i++)
					Assert.True(bounds.contains(bounds.getRandomPosition(2f), 2f));

				Vector3 p;
				Assert.True(awareness.valid);
				// On-screen positions must lie inside both the camera and the level bounds.
				// Off-screen ones must lie in the bounds but outside the camera, and off-bounds
				// ones outside the level.
				Assert.True(awareness.getRandomPositionOnScreen(out p));
				Assert.True(camera.contains(p, 0f) && bounds.contains(p), "on screen " + p);
				Assert.True(awareness.getRandomPositionOffScreen(out p));
				Assert.True(!camera.contains(p, 0f) && bounds.contains(p), "off screen " + p);
				Assert.True(awareness.getRandomPositionOffBounds(out p));
				Assert.False(bounds.contains(p), "off bounds " + p);
			});
		}

		/// <summary>Hands the mode a double-points pick-up of that length, as a collected one does.</summary>
		static void CollectDoublePoints(float duration)
		{
			var go = new GameObject("DoublePoints");
			// The object stays inactive, so the added DoublePoints stays out of play. It only
			// carries the duration, and the CyclosCollected event delivers it to the mode.
			go.SetActive(false);
			go.AddComponent<DoublePoints>().duration = duration;
			Messenger.instance.postEvent(new CEGameEvent(CEGameEvent.Type.CyclosCollected, go, MechanicType.DoublePoints));
		}

		[Fact]
		public void DoubleScoreEndsWithADeathStartsAgainAndItsLabelFadesAway()
		{
			Isolated(() =>
			{
				CEModeData data = null;
				Messenger.instance.registerEventListener(typeof(CEModeData), e => data = (CEModeData)e);
				Boot("Mode001_MainMode");
				EngineHost.Run(2f);
				var label = (LabelDoubleScore)UnityEngine.Object.FindObjectOfType(typeof(LabelDoubleScore));
				// labelGone steps 25 frames and requires alpha 0 on each one, so a fade that
				// resumes after the bonus has ended fails.
				Action labelGone = () =>
				{
					for (int i = 0; i < 25; i++)
					{
						EngineHost.Frame();
						Assert.Equal(0f, label.textLabel.color.a);
					}
				};

				// The player dies before the label has begun to fade in.
				CollectDoublePoints(10f);
				Assert.True(data.doubleScoreEnabled);
				// Space kills the player here, as the dying-state test below also relies on, and
				// five seconds lets the death play out.
				EngineHost.PressKey(KeyCode.Space);
				EngineHost.Run(5f);
				Assert.False(data.doubleScoreEnabled);
				labelGone();

				// A new pick-up after the death starts a new bonus, which ends while its label still fades in.
				CollectDoublePoints(0.5f);
				Assert.True(data.doubleScoreEnabled);
				// Three seconds outlasts the 0.5 s bonus before the alpha checks run.
				EngineHost.Run(3f);
				Assert.False(data.doubleScoreEnabled);
				labelGone();
			});
		}

		[Fact]
		public void SpawnChannelsWaitWhileThePlayerDies()
		{
			Isolated(() =>
			{
				var born = new List<MechanicType>();
				Messenger.instance.registerEventListener(typeof(CESpawnable), e =>
				{
					var s = (CESpawnable)e;
					// Births of the player's Cyclos are left out, so only mechanic spawns are
					// counted.
					if (s.type == CESpawnable.Type.Birth && !(s.spawnable is Cyclos))
						born.Add(s.spawnable.type);
				});
				Boot("Mode001_MainMode");
				EngineHost.Run(9f);
				var cyclos = (Cyclos)UnityEngine.Object.FindObjectOfType(typeof(Cyclos));
				EngineHost.PressKey(KeyCode.Space);
				// One frame after the key press lets the death begin before counting starts.
				EngineHost.Frame();
				// born is cleared before every frame, so each check sees only that frame's births.
				// The loop ends on the first frame Cyclos is no longer Dying, which must be after
				// more than 10 frames.
				for (int frames = 0; ; frames++)
				{
					born.Clear();
					EngineHost.Frame();
					if (cyclos.spawnState != Spawnable.SpawnState.Dying)
					{
						Assert.True(frames > 10);
						break;
					}
					Assert.True(born.Count == 0, string.Join(",", born) + " born at " + Time.time);
				}
				// Five more seconds must bring at least one birth, which shows the channels
				// resume.
				EngineHost.Run(5f);
				Assert.NotEmpty(born);
			});
		}

		[Fact]
		public void ABlastTurnsItsDisksAndScoresEachSpawnableOnce()
		{
			Isolated(() =>
			{
				var scores = new List<int>();
				Messenger.instance.registerEventListener(typeof(CEScore), e => scores.Add(((CEScore)e).points));
				Boot("Mode002_ReactorMode");
				EngineHost.Run(4f);

				var blast = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Vfx/Blast"));
				blast.SetActive(true);
				Transform disk = blast.GetComponentInChildren<EffectRotator>().transform;
				float hertz = disk.GetComponent<EffectRotator>().hertz;
				// A quarter of one turn's period, 0.25 / hertz seconds, should turn the disk about
				// 90 degrees. The range 80 to 100 allows for frame steps.
				EngineHost.Run(0.25f / hertz);
				Assert.InRange(disk.eulerAngles.z, 80f, 100f);

				Spawnable reactor = EngineHost.AllGameObjects().Select(go => go.GetComponent<Reactor>())
					.First(r => r != null && r.gameObject.activeInHierarchy && r.spawnState == Spawnable.SpawnState.Alive);
				scores.Clear();
				reactor.hitByBlast();
				reactor.hitByBlast();
				EngineHost.Frame();
				reactor.hitByBlast();
				// Two hits in one frame and a third after a frame must give exactly one positive
				// score. Scores of zero points are not counted by this check.
				Assert.Single(scores, points => points > 0);
			});
		}

		[Fact]
		public void ARespawnedRamTurnsToThePlayer()
		{
			Isolated(() =>
			{
				Boot("Mode008_Rams");
				EngineHost.Run(2f);
				var cyclos = (Cyclos)UnityEngine.Object.FindObjectOfType(typeof(Cyclos));
				foreach (GameObject go in EngineHost.AllGameObjects().Where(go => go.GetComponent<Ram>() != null))
					go.transform.rotation = Quaternion.Euler(0f, 0f, 150f);
				var request = new CEMechanic(MechanicType.Ram, new Vector3(12f, 5f, 0f));
				Messenger.instance.postEvent(request);
				// The request is answered during postEvent, so its Responses already hold exactly
				// one CRMechanic.
				var ram = ((CRMechanic)Assert.Single(request.Responses)).mechanic.GetComponent<Ram>();
				// Frames run until the ram reaches Spawn. z is dropped so only the 2D heading
				// counts, and a dot product above 0.99 means up points within about 8 degrees of
				// the player.
				while (ram.spawnState != Spawnable.SpawnState.Spawn)
					EngineHost.Frame();
				Vector3 toPlayer = cyclos.transform.position - ram.transform.position;
				toPlayer.z = 0f;
				Assert.True(Vector3.Dot(ram.transform.up, toPlayer.normalized) > 0.99f, ram.transform.up + " to " + toPlayer);
			});
		}

		[Fact]
		public void MessengerDispatchWhileListenersChange()
		{
			Isolated(() =>
			{
				EngineHost.Reset();
				var m = Messenger.instance;
				var calls = new List<string>();
				Messenger.EventListener late = e => calls.Add("late");
				Messenger.EventListener second = e => calls.Add("second");
				// While CEScore is being dispatched, this listener registers late, unregisters
				// second and posts CEMusic.
				m.registerEventListener(typeof(CEScore), e =>
				{
					calls.Add("first");
					m.registerEventListener(typeof(CEScore), late);
					m.unregisterEventListener(typeof(CEScore), second);
					m.postEvent(new CEMusic(MusicType.Music001_Menu, true));
				});
				m.registerEventListener(typeof(CEScore), second);
				m.registerEventListener(typeof(CEMusic), e => calls.Add("music"));

				var off = new GameObject("Off");
				off.SetActive(false);
				var sleeping = off.AddComponent<Probe>();
				m.registerEventListener(typeof(CEScore), sleeping.Listen);
				var gone = new GameObject("Gone").AddComponent<Probe>();
				m.registerEventListener(typeof(CEScore), gone.Listen);
				UnityEngine.Object.Destroy(gone.gameObject);
				EngineHost.Frame();

				m.postEvent(new CEScore(1));
				// In that first dispatch second is skipped, late is not yet called, and the nested
				// CEMusic is delivered at once inside first. The inactive Probe still receives
				// CEScore; the Probe destroyed a frame earlier receives nothing.
				Assert.Equal(new[] { "first", "music" }, calls);
				Assert.Equal(new[] { "CEScore" }, sleeping.calls);
				Assert.Empty(gone.calls);

				calls.Clear();
				m.postEvent(new CEScore(1));
				// On the second post late runs, after the nested music call. It runs only once,
				// even though first registers it again during this dispatch.
				Assert.Equal(new[] { "first", "music", "late" }, calls);
			});
		}

		[Fact]
		public void PoolHandsOutEachCopyOnceAndIgnoresForeignObjects()
		{
			Isolated(() =>
			{
				EngineHost.Reset();
				EngineHost.RegisterPrefab("Test/Thing", () => new GameObject("Thing"));
				EngineHost.RegisterScene("Empty", () => { });
				EngineHost.LoadFirstScene("Empty");
				// With capacity 2, two gets return distinct inactive copies and a third get
				// returns null.
				var pool = new ObjectPool("Test/Thing", 2);
				GameObject a = pool.get(), b = pool.get();
				Assert.True(a != null && b != null && a != b && !a.activeSelf);
				Assert.Null(pool.get());

				// Retiring an object the pool did not create frees no slot. Retiring a returns
				// that same copy on the next get.
				pool.retire(new GameObject("Foreign"));
				Assert.Null(pool.get());
				pool.retire(a);
				Assert.Same(a, pool.get());

				// After retireAll and a level reload, both original copies come back and a third
				// get is still null.
				pool.retireAll();
				Application.LoadLevel("Empty");
				EngineHost.Frame();
				var again = new[] { pool.get(), pool.get() };
				Assert.Null(pool.get());
				Assert.True(again.All(go => go != null) && again.Contains(a) && again.Contains(b));
				// A path with no registered prefab gives null from get instead of throwing.
				Assert.Null(new ObjectPool("Test/Missing", 3).get());
			});
		}

		[Fact]
		public void GameButtonPostsItsTypeWhenClicked()
		{
			Isolated(() =>
			{
				EngineHost.Reset();
				var posted = new List<GameButtonType>();
				Messenger.instance.registerEventListener(typeof(CEGameButton), e => posted.Add(((CEGameButton)e).type));
				var go = new GameObject("Options", typeof(RectTransform));
				var button = go.AddComponent<Button>();
				go.AddComponent<GameButton>().type = GameButtonType.OverviewOptions;

				// Invoking onClick directly must post exactly one CEGameButton carrying the type
				// set on GameButton.
				button.onClick.Invoke();
				Assert.Equal(GameButtonType.OverviewOptions, Assert.Single(posted));
			});
		}
	}
}
