/*
 * Connects the game's leaderboard, achievement and menu events to Google Play Games on Android and
 * keeps the screen in immersive mode. Start builds two-way lookups from the inspector arrays,
 * registers listeners, initializes and activates Play Games, then starts a sign-in. Achievement
 * hooks forward to Google only while signed in, and otherwise nudge starts a new sign-in at most
 * once a second. A successful sign-in shows any UI the player asked for while signed out and
 * reconciles saved achievement progress with the server in both directions. The waiting and
 * authenticated flags are shared between the click handlers and the Authenticate callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class AndroidController : ControllerBase {
#region Immersive Mode Constants
	/// <summary>
	/// Android View system UI visibility flags; TurnImmersiveModeOn combines sticky immersive, hide
	/// navigation and fullscreen.
	/// </summary>
	private const int SYSTEM_UI_FLAG_IMMERSIVE = 2048;
	private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;
	private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;
	private const int SYSTEM_UI_FLAG_FULLSCREEN = 4;
	private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;
	private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;
	private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;
#endregion

	/// <summary>
	/// Latest menu event received; the leaderboard click handler reads its modeButton to choose a
	/// mode leaderboard while in ModeView.
	/// </summary>
	private CEMenuEvent menuEvent;

	/// <summary>
	/// Inspector pairs copied into the dictionaries at Start; if a type or code appears twice, the
	/// later entry wins.
	/// </summary>
	public AchievementGoogleCode[] _achievementGoogleCodes;

	[Serializable]
	public class AchievementGoogleCode {
		public AchievementType achievementType;
		public string googleCode;
	}

	/// <summary>
	/// Copied into leaderboardTypeToGoogleCode and its reverse at Start; reportScore and
	/// showModeLeaderboard look codes up there.
	/// </summary>
	public LeaderboardIDGoogleCode[] _leaderboardIDGoogleCodes;

	[Serializable]
	public class LeaderboardIDGoogleCode {
		public LeaderboardType leaderboardType;
		public string googleCode;
	}

	/// <summary>
	/// The forward map is used for every call to Google, and the reverse map is what
	/// syncWithGooglePlay iterates, so only achievements with a code are synced.
	/// </summary>
	private Dictionary<AchievementType, string> achievementTypeToGoogleCode = new Dictionary<AchievementType, string>();
	private Dictionary<string, AchievementType> googleCodeToAchievementType = new Dictionary<string, AchievementType>();

	private Dictionary<LeaderboardType, string> leaderboardTypeToGoogleCode = new Dictionary<LeaderboardType, string>();
	private Dictionary<string, LeaderboardType> googleCodeToLeaderboardType = new Dictionary<string, LeaderboardType>();

	/// <summary>
	/// waitingToAuthenticate is true from the start of Authenticate until its callback;
	/// userAuthenticated holds the result of the latest completed attempt.
	/// </summary>
	private bool userAuthenticated = false;
	private bool waitingToAuthenticate = false;

	/// <summary>
	/// Requests made while signed out or mid-login. A failed login leaves them set, so they take
	/// effect on a later successful login.
	/// </summary>
	private bool whenAuthenticatedShowLeaderboards = false;
	private bool whenAuthenticatedShowAchievements = false;

	/// <summary>
	/// Starts far in the past so the first nudge passes its one-second check.
	/// </summary>
	private float lastLoginAttemptTime = -10000;

	protected override void Start() {
		base.Start();

		// The maps are filled before initialize, so a login callback that runs syncWithGooglePlay
		// finds them ready.
		initGoogleCodes();
		registerEventListeners();

		initialize();

		TurnImmersiveModeOn();
	}

	private void initGoogleCodes() {
		// An empty achievement list is logged; the leaderboard codes are still read.
		if (_achievementGoogleCodes == null || _achievementGoogleCodes.Length == 0) {
			loge ("12345: Achievement Google Codes either empty or null");
			_achievementGoogleCodes = new AchievementGoogleCode[0];
		}

		// Both directions are filled from the same entry, so the two maps hold the same pairs
		// unless codes or types repeat.
		foreach(AchievementGoogleCode c in _achievementGoogleCodes) {
			achievementTypeToGoogleCode[c.achievementType] = c.googleCode;
			googleCodeToAchievementType[c.googleCode] = c.achievementType;
		}

		foreach(LeaderboardIDGoogleCode c in _leaderboardIDGoogleCodes) {
			leaderboardTypeToGoogleCode[c.leaderboardType] = c.googleCode;
			googleCodeToLeaderboardType[c.googleCode] = c.leaderboardType;
		}
	}

	private void registerEventListeners() {
		registerEventListener (typeof(CELeaderboard), leaderboardEventListener);
		registerEventListener (typeof(CEMenuEvent), menuEventEventListener);
	}

	protected override void Update() {
		base.Update ();

		// Unity reports the Android back button as Escape; it is turned into a platform event for
		// other listeners.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			postEvent (new CEPlatform(CEPlatform.Type.Escape));
		}

		// Immersive mode is applied again on the first frame of the Mode state.
		if(gameState.justEntered) {
			if(gameState.currentState == GameState.Mode) {
				TurnImmersiveModeOn();
			}
		}
	}

	private void leaderboardEventListener(ConvexEvent e) {
		// The listener is registered only for CELeaderboard, so the cast has that type.
		CELeaderboard leaderboardEvent = e as CELeaderboard;
		reportScore (leaderboardEvent.type, leaderboardEvent.score);
	}

	private void menuEventEventListener(ConvexEvent e) {
		menuEvent = e as CEMenuEvent;
	}

	private void reportScore(LeaderboardType type, int score) {
		Social.ReportScore(score, leaderboardTypeToGoogleCode[type], (bool success) => {
			if(success) {
				log ("12345: Successfully posted score: " + score + " to leaderboard: " + type);
			} else {
				log ("12345: Failed to post score: " + score + " to leaderboard: " + type);
			}
		});
	}

	/// <summary>
	/// Achievement events are dropped on the Google side while signed out; after a later login,
	/// syncWithGooglePlay compares saved progress with the server.
	/// </summary>
	protected override void onAchievementRevealed(AchievementType t) {
		base.onAchievementRevealed (t);
		log ("12345: onAchievementRevealed");

		if (!Social.localUser.authenticated) {
			logw ("12345: Ignoring achievement reveal cause we are not currently logged in");
			nudge ();
			return;
		}

		reveal (t);
	}

	private void reveal(AchievementType t) {
		if (!achievementTypeToGoogleCode.ContainsKey (t)) {
			loge ("12345: Cannot reveal achievement to google, I don't have a google code for: " + t);
			return;
		}

		PlayGamesPlatform.Instance.RevealAchievement(achievementTypeToGoogleCode[t], (bool success) => {
			if(success) {
				log ("12345: Successfully revealed achievement on google play: " + t + " , using code: " + achievementTypeToGoogleCode[t]);
			}
			else {
				log ("12345: Failed to reveal achievement on google play: " + t + " , using code: " + achievementTypeToGoogleCode[t]);
			}
		});
	}

	protected override void onAchievementProgress(AchievementType t, int progress) {
		base.onAchievementProgress (t, progress);
		log ("12345: onAchievementProgress");

		if (!Social.localUser.authenticated) {
			logw ("12345: Ignoring achievement progress cause we are not currently logged in");
			nudge ();
			return;
		}

		reportProgress (t, progress);
	}

	private void reportProgress(AchievementType t, int progress) {
		if (!achievementTypeToGoogleCode.ContainsKey (t)) {
			loge ("12345: Cannot report achievement progress to google, I don't have a google code for: " + t);
			return;
		}

		// Returns the achievement as the Play Games client currently knows it, including its step
		// counts.
		GooglePlayGames.BasicApi.Achievement a = PlayGamesPlatform.Instance.GetAchievement (achievementTypeToGoogleCode [t]);
		if (a == null) {
			loge ("12345: Can't report progress because GetAchievement returned null for: " + achievementTypeToGoogleCode [t]);
			return;
		}

		if (!a.IsIncremental) {
			logw ("12345: Ignoring set progress on " + t + " because it is NOT incremental");
			return;
		}

		// progress is a percentage turned into a step target with integer division. Example:
		// progress 50 with 8 total steps gives 4, and with CurrentSteps 3 one step is sent;
		// progress 30 gives 240/100 = 2.
		int newCurrentSteps = progress * a.TotalSteps / 100;
		int steps = newCurrentSteps - a.CurrentSteps;

		// Increments only move forward, so a target at or below the current step is skipped rather
		// than sent.
		if (steps <= 0) {
			logw ("12345: Ignoring report progress on: " + t + " because its already on step " + a.CurrentSteps + " , and you suggest going back to : " + newCurrentSteps);
			return;
		}

		log ("12345: Incrementing this much steps: " + steps);

		PlayGamesPlatform.Instance.IncrementAchievement (achievementTypeToGoogleCode [t], steps, (bool success) => {
			if (success) {
				log ("12345: Successfully incremented achievement on google play: " + t + " , using code: " + achievementTypeToGoogleCode [t] + " progress : " + progress);
			} else {
				log ("12345: Failed to increment achievement on google play: " + t + " , using code: " + achievementTypeToGoogleCode [t] + " , progress: " + progress);
			}
		});
	}

	protected override void onAchievementUnlocked(AchievementType t) {
		base.onAchievementUnlocked (t);
		log ("12345: onAchievementUnlocked");

		if (!Social.localUser.authenticated) {
			logw ("12345: Ignoring achievement unlock cause we are not currently logged in");
			nudge ();
			return;
		}

		unlock (t);
	}

	private void unlock(AchievementType t) {	
		if (!achievementTypeToGoogleCode.ContainsKey (t)) {
			loge ("12345: Cannot unlock achievement on google, I don't have a google code for: " + t);
			return;
		}

		// Unlocking reports 100 percent progress through the Social API.
		Social.ReportProgress(achievementTypeToGoogleCode[t], 100.0f, (bool success) => {
			if(success) {
				log ("12345: Successfully unlocked achievement on google play: " + t + " , using code: " + achievementTypeToGoogleCode[t]);
			}
			else {
				log ("12345: Failed to unlock achievement on google play: " + t + " , using code: " + achievementTypeToGoogleCode[t]);
			}
		});
	}

	protected override void onOverviewLeaderboardsClicked() {
		base.onOverviewLeaderboardsClicked ();

		// Only the Overview, ModeView and Rackup states react to this click.
		if(!gameState.areWeInState(GameState.Overview) 
			&& !gameState.areWeInState(GameState.ModeView)
			&& !gameState.areWeInState(GameState.Rackup)
		) {
			return;
		}

		// While a login is pending the request is only remembered; when signed out a login is also
		// started. Either way the deferred request opens the full leaderboard list, not a mode
		// leaderboard.
		if(waitingToAuthenticate) {
			whenAuthenticatedShowLeaderboards = true;
		} else if(!userAuthenticated) {
            whenAuthenticatedShowLeaderboards = true;
            loginInGooglePlay();
		} else if (gameState.areWeInState(GameState.ModeView) && menuEvent != null && menuEvent.modeButton != null) {
			showModeLeaderboard(menuEvent.modeButton.mode);
		} else if(gameState.areWeInState(GameState.Rackup) && modeData != null) {
			showModeLeaderboard(modeData.type);
		} else {
			Social.ShowLeaderboardUI();
		}
	}

	private void showModeLeaderboard(ModeType t) {
		// None and Max have no leaderboard of their own, so the overview list is shown instead.
		if (t == ModeType.None || t == ModeType.Max) {
			Social.ShowLeaderboardUI ();
			return;
		}

		// A locked mode falls back to the full list; if persistenceData is null the unlock check
		// is skipped.
		if (persistenceData != null && !persistenceData.unlockedModes[t]) {
			Social.ShowLeaderboardUI ();
			return;
		}

		LeaderboardType type = ModeController.toLeaderboardType (t);

		string leaderboardID = leaderboardTypeToGoogleCode [type];
		((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (leaderboardID);
	}

	protected override void onOverviewAchievementsClicked() {
		base.onOverviewAchievementsClicked ();

		if(!gameState.areWeInState(GameState.Overview) 
			&& !gameState.areWeInState(GameState.ModeView)
			&& !gameState.areWeInState(GameState.Rackup)
		) {
			return;
		}

		// Same deferral as the leaderboard click: pending or signed-out requests open the
		// achievements UI after the next successful login.
		if(waitingToAuthenticate) {
			whenAuthenticatedShowAchievements = true;
		} else if(!userAuthenticated) {
			whenAuthenticatedShowAchievements = true;
            loginInGooglePlay();
		} else {
			Social.ShowAchievementsUI();
		}
	}

	private void syncWithGooglePlay() {
		log ("12345: Syncing achievements");

		// Saved progress is read as: negative is hidden, 0 to 99 is revealed, 100 or more is
		// unlocked. Each rule either pushes local state to Google or pulls Google's state into
		// persistenceData and posts it, only ever moving progress forward.
		foreach(string code in googleCodeToAchievementType.Keys) {
			AchievementType t = googleCodeToAchievementType[code];
			log ("12345: Checking for achievement: " + t + " code = " + code);

			GooglePlayGames.BasicApi.Achievement ach = PlayGamesPlatform.Instance.GetAchievement(code);
			if(ach == null) {
				loge ("12345: GetAchievement returned null for: " + code);
				continue;
			}

			log ("12345: Syncing achievement: " + ach);

			// Read once, so every rule below compares against the value before this loop's local
			// writes. Example: local -1, online revealed at 3 of 8 steps: the reveal rule writes
			// 0, then the progress rule writes 37.
			int localProgress = persistenceData.achievementProgress[t];
			log ("12345: Saved Progress = " + localProgress);

			int onlineProgress = ach.IsUnlocked ? 100 : 0;

			if(ach.IsIncremental) {
				// Online percentage uses integer division: 3 of 8 steps gives 300/8 = 37.
				onlineProgress = ach.CurrentSteps * 100 / ach.TotalSteps;
			}

			log ("12345 Online progress: " + onlineProgress);

			if(!ach.IsRevealed && localProgress >= 0) {
				log ("12345: Sync LOCAL->NET: Revealing achievement: " + t);
				reveal(t);
			}

			if(localProgress < 0 && ach.IsRevealed) {
				log ("12345: Sync NET->LOCAL: Revealing achievement: " + t);
				persistenceData.achievementProgress[t] = 0;
				postEvent(persistenceData);
			}

			if(!ach.IsUnlocked && localProgress >= 100) {
				log ("12345: Sync LOCAL->NET: Unlocking achievement: " + t);
				unlock(t);
			}

			if(localProgress < 100 && ach.IsUnlocked) {
				log ("12345: Sync NET->LOCAL: Unlocking achievement: " + t);
				persistenceData.achievementProgress[t] = 100;
				postEvent(persistenceData);
			}

			if(ach.IsIncremental && localProgress > onlineProgress) {
				log ("12345: Sync LOCAL->NET: Progressing achievement: " + t);
				reportProgress(t, localProgress);
			}

			// Max with 0 keeps a hidden local value from counting as progress below an online 0.
			if(ach.IsIncremental && onlineProgress > Mathf.Max(localProgress, 0)) {
				log ("12345: Sync NET->LOCAL: Progressing achievement: " + t);
				persistenceData.achievementProgress[t] = onlineProgress;
				postEvent(persistenceData);
			}
		}
	}

	private void initialize() {
		initializeGooglePlay();
		loginInGooglePlay();
	}

	private void nudge() {
		// Time.realtimeSinceStartup ignores time scale; every loginInGooglePlay call resets the
		// timer, so nudges start at most one attempt per second.
		if(Time.realtimeSinceStartup - lastLoginAttemptTime > 1.0f) {
			log("12345: Nudge to Login");
			loginInGooglePlay ();
		}
	}

	private void loginInGooglePlay() {
        lastLoginAttemptTime = Time.realtimeSinceStartup;

		// Set until the result arrives, which may be after Authenticate returns.
		waitingToAuthenticate = true;
		Social.localUser.Authenticate((bool success) => {
			// Cleared before the handlers run, so a click during them is not treated as pending.
			waitingToAuthenticate = false;
			if (success) {
				onSuccessfullLogin();
			} else {
				onFailedLogin();
			}
		});
	}

	private void onSuccessfullLogin() {
		log("12345: Successfully logged in google play");
		userAuthenticated = true;

		// Pending requests are honored once and cleared before the sync starts.
		if(whenAuthenticatedShowLeaderboards) {
			Social.ShowLeaderboardUI();
			whenAuthenticatedShowLeaderboards = false;
		}

		if(whenAuthenticatedShowAchievements) {
			Social.ShowAchievementsUI();
			whenAuthenticatedShowAchievements = false;
		}

		syncWithGooglePlay ();
		postEvent(new CEGameEvent(CEGameEvent.Type.SocialSuccessfullLogin));
	}

	private void onFailedLogin() {
		logw("12345: Failed to login to google play");
		userAuthenticated = false;
		postEvent(new CEGameEvent(CEGameEvent.Type.SocialFailedLogin));
	}

	/// <summary>
	/// Passed to the client configuration in initializeGooglePlay; they only log.
	/// </summary>
	private void invitationCallback(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept) {
		log ("12345: Invitation callback");
	}

	private void matchCallback (GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch match, bool shouldAutoLaunch) {
		log ("12345: Match callback");
	}

	/// <summary>
	/// Must run before any PlayGamesPlatform.Instance call; the instance is initialized with the
	/// configuration before Activate.
	/// </summary>
	private void initializeGooglePlay() {
		// Enable the Google Play Games platform
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
				.WithInvitationDelegate(new InvitationReceivedDelegate(invitationCallback))
				.WithMatchDelegate(new GooglePlayGames.BasicApi.Multiplayer.MatchDelegate(matchCallback))
				.Build();
		
		PlayGamesPlatform.InitializeInstance(config);

		// Enable debug logging, if on
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = GameEntity.LOG_ENABLED;

		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	private void TurnImmersiveModeOn() {
		try
		{
			// Walks from Unity's player class to the current activity's window decor view through
			// JNI; any exception along the way is caught and only logged.
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject window = currentActivity.Call<AndroidJavaObject>("getWindow");
			AndroidJavaObject decorView = window.Call<AndroidJavaObject>("getDecorView");
			
			// With the sticky immersive flag, bars shown by a swipe hide again on their own.
			int flags = 
				(SYSTEM_UI_FLAG_IMMERSIVE_STICKY 
					| SYSTEM_UI_FLAG_HIDE_NAVIGATION 
					| SYSTEM_UI_FLAG_FULLSCREEN
				);
			
			// Android takes system UI changes only on its UI thread, not on the game's.
			currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
				decorView.Call("setSystemUiVisibility", flags);
				// The Java reference to the decor view is released once the flags are set.
				decorView.Dispose();
			}));
		}
		catch
		{
			logw("Exception caught in android immersive mode");
		}
	}

	/// <summary>
	/// Immersive mode is applied again each time the app regains focus.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus) 
			TurnImmersiveModeOn();
	}

}
