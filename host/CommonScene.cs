/*
 * Builds the "Common" scene, which holds the controllers the game needs, and registers the effect
 * prefabs defined in the other half of this partial class. BuildCommon puts ControllerGameState at
 * the top of the scene and every other controller under one persistent root. It then fills in the
 * mode prices, the achievement bonuses, the Android code tables and one judge object per
 * achievement type. Tier, which reads the last digit of an achievement's name, drives both the
 * bonus overrides and which entry of the threshold arrays each judge gets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>The scene "Common": the controllers every configuration needs.</summary>
	public static partial class CommonScene
	{
		/// <summary>Points needed to unlock each mode (on top of the points already spent).</summary>
		static readonly Dictionary<ModeType, int> ModePrices = new Dictionary<ModeType, int>
		{
			{ ModeType.Mode001_MainMode, 250 },
			{ ModeType.Mode003_SpikeCluster, 500 },
			{ ModeType.Mode004_Lines, 750 },
			{ ModeType.Mode005_Paragon, 1000 },
			{ ModeType.Mode006_TimeLimit, 1500 },
			{ ModeType.Mode007_Quadron, 2000 },
			{ ModeType.Mode008_Rams, 3000 },
		};

		/// <summary>
		/// Base bonus for each achievement; AchievementUnlockData overrides it for tiered ones with
		/// this value times the tier, so a tier-3 achievement is worth 300.
		/// </summary>
		const int GlobalAchievementBonus = 100;

		public static void Register()
		{
			EngineHost.RegisterScene("Common", BuildCommon);
			// RegisterPrefabs lives in the other half of this partial class and registers the Sfx/
			// and Vfx/ prefab builders.
			RegisterPrefabs();
		}

		static void BuildCommon()
		{
			// Created before the persistent root and given no parent, so it sits at the top level
			// of the scene rather than under "Common".
			Build.Obj<ControllerGameState>("ControllerGameState");

			// Every object built from here on hangs under this root.
			var t = Build.PersistentRoot("Common");

			Build.Obj<ControllerPersistence>("ControllerPersistence", t);
			Build.Obj<ControllerMechanicPool>("ControllerMechanicPool", t);
			Build.Obj<ControllerSoundEffects>("ControllerSoundEffects", t);
			Build.Obj<ControllerSpecialEffects>("ControllerSpecialEffects", t);
			Build.Obj<ControllerBounds>("ControllerBounds", t);
			Build.Obj<ControllerAwareness>("ControllerAwareness", t);

			// The music controller gets two looping sources, 90 and 120 seconds long, plus a child
			// listener object that carries a low-pass filter.
			var music = Build.Obj<ControllerMusic>("ControllerMusic", t);
			Build.Audio("Music001_Menu", music.transform, 90f);
			Build.Audio("Music002_Game", music.transform, 120f);
			var listener = Build.Obj("AudioListener", music.transform);
			Build.Add<AudioListener>(listener);
			Build.Add<AudioLowPassFilter>(listener);
			Build.Add<ControllerAudioListener>(listener);

			// Both unlock controllers get data objects built from the tables in this class rather
			// than values set elsewhere.
			Build.Obj<ControllerModeUnlock>("ControllerModeUnlock", t).data = ModeUnlockData();
			Build.Obj<ControllerAchievementUnlock>("ControllerAchievementUnlock", t).data = AchievementUnlockData();
			Build.Obj<ControllerStore>("ControllerStore", t);

			// Build.Values skips the None and Max sentinels, so every real achievement gets the
			// code "ach_" plus its enum name, and every real leaderboard gets "lb_" plus its name.
			var android = Build.Obj<AndroidController>("AndroidController", t);
			var achievementCodes = new List<AndroidController.AchievementGoogleCode>();
			foreach (AchievementType a in Build.Values<AchievementType>())
				achievementCodes.Add(new AndroidController.AchievementGoogleCode { achievementType = a, googleCode = "ach_" + a });
			android._achievementGoogleCodes = achievementCodes.ToArray();
			var boardCodes = new List<AndroidController.LeaderboardIDGoogleCode>();
			foreach (LeaderboardType l in Build.Values<LeaderboardType>())
				boardCodes.Add(new AndroidController.LeaderboardIDGoogleCode { leaderboardType = l, googleCode = "lb_" + l });
			android._leaderboardIDGoogleCodes = boardCodes.ToArray();

			// Judges are built last, under their own child of the persistent root.
			AchievementJudges(Build.Obj("AchievementJudges", t).transform);
		}

		/// <summary>
		/// Copies each entry of ModePrices into a ModePrice element, one per mode listed there;
		/// modes missing from the table get no entry at all.
		/// </summary>
		static CEModeUnlockData ModeUnlockData()
		{
			var data = new CEModeUnlockData();
			var prices = new List<CEModeUnlockData.ModePrice>();
			foreach (var p in ModePrices)
				prices.Add(new CEModeUnlockData.ModePrice { modeType = p.Key, price = p.Value });
			data._modePrices = prices.ToArray();
			return data;
		}

		/// <summary>
		/// Only achievements whose tier is above 1 get an override. A name ending in 4 gets a bonus
		/// of 100 × 4 = 400, while a name ending in 1, or in no digit at all, keeps the global 100.
		/// </summary>
		static CEAchievementUnlockData AchievementUnlockData()
		{
			var data = new CEAchievementUnlockData();
			data.globalAchievementBonus = GlobalAchievementBonus;
			var overrides = new List<CEAchievementUnlockData.AchievementBonusOverride>();
			foreach (AchievementType a in Build.Values<AchievementType>())
			{
				int tier = Tier(a);
				if (tier > 1)
					overrides.Add(new CEAchievementUnlockData.AchievementBonusOverride { achievementType = a, bonus = GlobalAchievementBonus * tier });
			}
			data._achievementBonusOverrides = overrides.ToArray();
			return data;
		}

		/// <summary>The number at the end of a tiered achievement's name (1..5), else 1.</summary>
		static int Tier(AchievementType a)
		{
			string s = a.ToString();
			// Only the final character is read, so a name ending in '3' yields '3' - '0' = 3, and
			// a name ending in a letter falls back to 1.
			char c = s[s.Length - 1];
			return char.IsDigit(c) ? c - '0' : 1;
		}

		/// <summary>
		/// Threshold tables indexed by tier minus one, so entry 0 belongs to tier 1. Most hold five
		/// values for tiers 1 to 5; StringCenterTimes holds three, covering tiers 1 to 3.
		/// </summary>
		static readonly int[] BattleScarsMinutes = { 5, 15, 30, 60, 120 };
		static readonly int[] TotalKills = { 20, 100, 250, 500, 1000 };
		static readonly int[] TotalGames = { 5, 20, 50, 100, 250 };
		static readonly int[] PacifistSeconds = { 20, 30, 45, 60, 90 };
		static readonly int[] AssassinKills = { 2, 3, 4, 5, 6 };
		static readonly int[] BomberKills = { 2, 3, 4, 5, 6 };
		static readonly float[] KDRatios = { 1f, 2f, 5f, 10f, 20f };
		static readonly int[] DotCounts = { 20, 40, 60, 80, 100 };
		static readonly int[] Indications = { 100, 250, 500, 1000, 2000 };
		static readonly int[] DeathlessKills = { 5, 10, 15, 20, 30 };
		static readonly int[] ModeTotals = { 1000, 2500, 5000, 10000, 25000 };
		static readonly float[] SurvivalSeconds = { 30f, 60f, 120f, 180f, 300f };
		static readonly int[] StringCenterTimes = { 1, 3, 5 };

		/// <summary>One object per achievement type, each with its judge and thresholds.</summary>
		static void AchievementJudges(Transform parent)
		{
			// One child object per achievement type, named after it, with exactly one judge
			// component chosen by the switch.
			foreach (AchievementType a in Build.Values<AchievementType>())
			{
				var go = Build.Obj(a.ToString(), parent);
				// Turns the tier into an array index: a name ending in 2 gives i = 1, so a
				// TotalKills judge gets TotalKills[1] = 100.
				int i = Tier(a) - 1;
				// Stripping trailing digits 1–5 yields the family name shared by every tier, so
				// all tiers of one family reach the same case; names without a digit pass through
				// unchanged.
				string family = a.ToString().TrimEnd('1', '2', '3', '4', '5');
				switch (family)
				{
				case "BattleScars": Build.Add<AchievementJudgeBattleScars>(go).minutes = BattleScarsMinutes[i]; break;
				case "TotalKills": Build.Add<AchievementJudgeTotalKills>(go).kills = TotalKills[i]; break;
				case "TotalGames": Build.Add<AchievementJudgeTotalGames>(go).games = TotalGames[i]; break;
				case "Pacifist": Build.Add<AchievementJudgePacifist>(go).seconds = PacifistSeconds[i]; break;
				case "Assassin": Build.Add<AchievementJudgeAssassin>(go).kills = AssassinKills[i]; break;
				case "Bomber": Build.Add<AchievementJudgeBomber>(go).kills = BomberKills[i]; break;
				case "KDRatio": Build.Add<AchievementJudgeKDRatio>(go).kdRatio = KDRatios[i]; break;
				case "DotCollector": Build.Add<AchievementJudgeDotCollector>(go).dotCount = DotCounts[i]; break;
				case "DoubleIndication": Build.Add<AchievementJudgeDoubleIndication>(go).indication = Indications[i]; break;
				case "DeathlessSession": Build.Add<AchievementJudgeDeathlessSession>(go).killCount = DeathlessKills[i]; break;
				case "ModeTotal": Build.Add<AchievementJudgeModeTotal>(go).total = ModeTotals[i]; break;
				case "MainModeSurvival": Build.Add<AchievementJudgeMainModeSurvival>(go).seconds = SurvivalSeconds[i]; break;
				case "StringCenter": Build.Add<AchievementJudgeStringCenter>(go).times = StringCenterTimes[i]; break;
				// These judges need no threshold, so they only get the component.
				case "DeathlessDouble": Build.Add<AchievementJudgeDeathlessDouble>(go); break;
				case "UBounce": Build.Add<AchievementJudgeUBounce>(go); break;
				case "GoWest": Build.Add<AchievementJudgeGoWest>(go); break;
				case "MaximumReactor": Build.Add<AchievementJudgeMaximumReactor>(go); break;
				case "BoominglyHarmless": Build.Add<AchievementJudgeBoominglyHarmless>(go); break;
				case "ParagonCluster": Build.Add<AchievementJudgeParagonCluster>(go); break;
				// No dedicated judge here: the generic cycling multi-kill judge is set up for rams
				// with a count of 3.
				case "OneAttackRams":
					var rams = Build.Add<AchievementJudgeCyclingMultiKill>(go);
					rams.mechanicType = MechanicType.Ram;
					rams.count = 3;
					break;
				case "CrossDeadline": Build.Add<AchievementJudgeCrossDeadline>(go); break;
				case "QuadronNoFire": Build.Add<AchievementJudgeQuadronNoFire>(go); break;
				case "MultiFry": Build.Add<AchievementJudgeMultiFry>(go); break;
				case "TimeLimitNoDie": Build.Add<AchievementJudgeTimeLimitNoDie>(go); break;
				// The generic mechanic-kill judge, set up for spirals.
				case "KillSpiral": Build.Add<AchievementJudgeMechanicKill>(go).mechanicType = MechanicType.Spiral; break;
				case "LikeUs": Build.Add<AchievementJudgeLikeUs>(go); break;
				// An achievement type with no matching case stops the build of Common with an
				// exception instead of leaving the object without a judge.
				default: throw new InvalidOperationException("no judge for " + a);
				}
				// The switch added exactly one judge, and GetComponent finds it through the
				// AchievementJudge base type so its achievement type can be set in one place.
				go.GetComponent<AchievementJudge>().achievementType = a;
			}
		}
	}
}
