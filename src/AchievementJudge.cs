/*
 * Base class for achievement judges. Game events arrive through overridden handlers, the event
 * switch and two event listeners. While the judge is active, each event is forwarded to an empty
 * virtual judge* hook that subclasses override, and subclasses call unlock, setProgress or reveal
 * for their own achievementType. Whenever persistence data changes, the stored progress for that
 * type decides whether the judge stays active. An active judge then runs judgePersistence for
 * checks that rest only on saved totals.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudge : GameEntity {
	/// <summary>
	/// Must be set to a real type. None or Max disables the judge on the first persistence change.
	/// </summary>
	public AchievementType achievementType;

	private bool doublePoints;
	/// <summary>
	/// Starts true because the GameObject starts enabled. activate() returns early when already
	/// active, so a first valid progress value leaves the object as it is.
	/// </summary>
	private bool judgeActive = true;

	protected override void Awake() {
		base.Awake ();
	}

	protected override void Start() {
		base.Start ();

		registerEventListeners ();
	}

	/// <summary>
	/// A confirmed quit and the options restart button are both treated as the end of a game.
	/// </summary>
	void registerEventListeners() {
		// register exit handling
		registerEventListener(typeof(CEConfirmationResult), confirmationResultEventListener, false);

		registerEventListener(typeof(CEGameButton), gameButtonEventListener, false);
	}

	protected override void onGameEvent (CEGameEvent e)
	{
		base.onGameEvent (e);
		
		// Event types without a case here are ignored.
		switch(e.type) {
		case CEGameEvent.Type.BlastedSpawnable:
			onBlastedSpawnable(e.referenceObject);
			break;

		case CEGameEvent.Type.DetonatorBlast:
			onDetonatorBlast();
			break;

		case CEGameEvent.Type.KilledSpawnableByCycling:
			onKilledSpawnableByCycling(e.referenceObject);
			break;

		case CEGameEvent.Type.DeathlessStart:
			onDeathlessStart();
			break;
				
		case CEGameEvent.Type.DeathlessEnd:
			onDeathlessEnd();
			break;
				
		case CEGameEvent.Type.StringCenter:
			onStringCenter();
			break;
				
		case CEGameEvent.Type.StringOffCenter:
			onStringOffCenter();
			break;
				
		case CEGameEvent.Type.Bounce:
			onBounce();
			break;
				
		case CEGameEvent.Type.DodgeLine:
			onDodgeLine(e.referenceObject);
			break;
				
		case CEGameEvent.Type.QuadronFryBegin:
			onQuadronFryBegin();
			break;
				
		case CEGameEvent.Type.QuadronFryEnd:
			onQuadronFryEnd();
			break;

		case CEGameEvent.Type.LikeUs:
			onLikeUs();
			break;
		}
	}

	protected override void onPersistenceDataChanged ()
	{
		base.onPersistenceDataChanged ();

		// None and Max are only range markers; a judge left with either one is treated as
		// misconfigured and switched off.
		if(achievementType == AchievementType.None || achievementType == AchievementType.Max) {
			loge("HEY! GIVE ME AN ACHIEVEMENT TYPE: " + name);
			Debug.Break();
			deactivate();
			return;
		}

		// Progress from 0 to 99 keeps the judge running. A negative value or 100 and above
		// switches it off, so a value of 100 stops all further judging.
		var progress = persistenceData.achievementProgress[achievementType];
		if(progress < 0) {
			deactivate();
		}
		else if(progress >= 100) {
			deactivate();
		}
		else {
			activate();
		}

		// Runs only when the judge is active after the check above, so a completed or
		// misconfigured achievement is never re-evaluated.
		if(judgeActive) {
			judgePersistence();
		}
	}

	protected virtual void judgePersistence() {
	}

	/// <summary>
	/// Does nothing when already active, so repeated persistence updates do not log or toggle the
	/// object again.
	/// </summary>
	void activate() {
		if(judgeActive) {
			return;
		}

		judgeActive = true;

		log("Activated achievement judge: " + achievementType);

		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Disables the whole GameObject, so Unity also stops calling Update on subclasses.
	/// </summary>
	void deactivate() {
		if(!judgeActive) {
			return;
		}

		judgeActive = false;

		log("Deactivated achievement judge: " + achievementType);

		this.gameObject.SetActive(false);
	}

	protected void reveal() {
		revealAchievement(achievementType);
	}

	protected void setProgress(int progress) {
		setAchievementProgress(achievementType, progress);
	}

	protected void unlock() {
		unlockAchievement(achievementType);
	}

	/// <summary>
	/// The active check comes before the base call, so an inactive judge also skips the base class
	/// handling.
	/// </summary>
	protected override void onCyclosBorn ()
	{
		if(!judgeActive) {
			return;
		}

		base.onCyclosBorn ();

		judgeCyclosBorn ();
	}

	protected override void onCyclosJustDied (GameObject responsibleObject, MechanicType responsibleMechanicType)
	{
		if(!judgeActive) {
			return;
		}

		base.onCyclosJustDied (responsibleObject, responsibleMechanicType);

		judgeCyclosJustDied ();
	}

	protected override void onSpawnableDied (GameObject go)
	{
		if(!judgeActive) {
			return;
		}

		base.onSpawnableDied (go);

		if(go == null) {
			return;
		}

		var spawnable = go.GetComponent<Spawnable>();

		if(spawnable == null) {
			return;
		}

		// Only a real kill goes to judgeSpawnableKilled. A fake death, or a death without the
		// killed flag, goes to judgeSpawnableDied.
		if(spawnable.killed && !spawnable.fakeDeath) {
			judgeSpawnableKilled(spawnable);
		}
		else {
			judgeSpawnableDied(spawnable);
		}
	}

	protected override void onCycledEnemy (GameObject go)
	{
		if(!judgeActive) {
			return;
		}

		base.onCycledEnemy (go);

		// The GameObject overload is always called. The Spawnable overload follows only when the
		// object has that component.
		judgeCycledEnemy (go);

		var spawnable = go.GetComponent<Spawnable>();
		if(spawnable != null) {
			judgeCycledEnemy(spawnable);
		}
	}

	void onBlastedSpawnable(GameObject go) {
		if(!judgeActive) {
			return;
		}

		var spawnable = go.GetComponent<Spawnable>();

		if(spawnable == null) {
			return;
		}

		judgeBlastedSpawnable(spawnable);
	}

	void onDetonatorBlast() {
		if(!judgeActive) {
			return;
		}

		judgeDetonatorBlast();
	}

	protected override void onModeStart ()
	{
		if(!judgeActive) {
			return;
		}

		base.onModeStart ();

		judgeModeStart ();
	}

	protected override void onGameOver ()
	{
		if(!judgeActive) {
			return;
		}

		base.onGameOver ();

		judgeGameEnded ();
	}

	protected override void onCyclosCollected (GameObject gameObject, MechanicType mechanicType)
	{
		if(!judgeActive) {
			return;
		}

		base.onCyclosCollected (gameObject, mechanicType);

		judgeCyclosCollected (mechanicType);
	}

	/// <summary>
	/// Only a "yes" answer is passed on. The active check happens in onConfirmationYes.
	/// </summary>
	void confirmationResultEventListener(ConvexEvent e) {
		var result = e as CEConfirmationResult;

		if(result.yes)
		{
			onConfirmationYes(result.type);
		}
	}
	
	void onConfirmationYes(ConfirmationType type)
	{
		if(!judgeActive) {
			return;
		}

		if(type == ConfirmationType.Quit)
		{
			judgeGameEnded();
		}
	}

	void gameButtonEventListener(ConvexEvent cEvent) {
		if(!judgeActive) {
			return;
		}

		var e = cEvent as CEGameButton;
		
		if(e.type == GameButtonType.OptionsRestart)
		{
			judgeGameEnded();
		}
	}

	protected override void onModeDataChanged ()
	{
		if(!judgeActive) {
			return;
		}

		base.onModeDataChanged ();

		// Comparing with the stored flag turns repeated mode updates into single transitions. For
		// example, false then true then true fires judgeDoublePointsStart once and nothing on the
		// third update.
		if(modeData.doubleScoreEnabled != doublePoints) {
			if(modeData.doubleScoreEnabled) {
				judgeDoublePointsStart();
			}
			else {
				judgeDoublePointsEnd();
			}
		}
		doublePoints = modeData.doubleScoreEnabled;

		// Runs on every mode data change, whether or not double points changed.
		judgeModeData();
	}

	void onKilledSpawnableByCycling(GameObject go) {
		if(!judgeActive) {
			return;
		}

		judgeKilledSpawnableByCycling(go);
	}

	void onDeathlessStart() {
		if(!judgeActive) {
			return;
		}

		judgeDeathlessStart();
	}

	void onDeathlessEnd() {
		if(!judgeActive) {
			return;
		}

		judgeDeathlessEnd();
	}

	void onStringCenter() {
		if(!judgeActive) {
			return;
		}

		judgeStringCenter();
	}

	void onStringOffCenter() {
		if(!judgeActive) {
			return;
		}

		judgeStringOffCenter();
	}

	void onBounce() {
		if(!judgeActive) {
			return;
		}

		if(cyclos == null) {
			return;
		}

		// Passes where the player object is at the moment the bounce event arrives. Without a
		// player object, no hook is called.
		judgeBounce(cyclos.transform.position);
	}

	void onDodgeLine(GameObject go) {
		if(!judgeActive) {
			return;
		}

		judgeDodgeLine(go);
	}

	void onQuadronFryBegin() {
		if(!judgeActive) {
			return;
		}

		judgeQuadronFryBegin();
	}

	void onQuadronFryEnd() {
		if(!judgeActive) {
			return;
		}

		judgeQuadronFryEnd();
	}

	void onLikeUs() {
		if(!judgeActive) {
			return;
		}

		judgeLikeUs();
	}

	/// <summary>
	/// The hooks below are empty by default. A subclass overrides only the events its achievement
	/// depends on.
	/// </summary>
	protected virtual void judgeCyclosBorn() {
	}

	protected virtual void judgeCyclosJustDied() {
	}

	protected virtual void judgeSpawnableKilled(Spawnable s) {
	}

	protected virtual void judgeSpawnableDied(Spawnable s) {
	}

	protected virtual void judgeCycledEnemy(GameObject go) {
	}

	/// <summary>
	/// Called after the GameObject overload for the same cycled enemy, when it has a Spawnable.
	/// </summary>
	protected virtual void judgeCycledEnemy(Spawnable s) {
	}

	protected virtual void judgeBlastedSpawnable(Spawnable s) {
	}

	protected virtual void judgeDetonatorBlast() {
	}

	protected virtual void judgeModeStart() {
	}

	protected virtual void judgeGameEnded() {
	}

	protected virtual void judgeCyclosCollected(MechanicType mechanicType) {
	}

	protected virtual void judgeModeData() {
	}

	protected virtual void judgeKilledSpawnableByCycling(GameObject go) {
	}

	protected virtual void judgeDeathlessStart() {
	}

	protected virtual void judgeDeathlessEnd() {
	}

	protected virtual void judgeStringCenter() {
	}

	protected virtual void judgeStringOffCenter() {
	}

	protected virtual void judgeDoublePointsStart() {
	}

	protected virtual void judgeDoublePointsEnd() {
	}

	protected virtual void judgeBounce(Vector3 bouncePosition) {
	}

	protected virtual void judgeDodgeLine(GameObject go) {
	}
	
	protected virtual void judgeQuadronFryBegin() {
	}
	
	protected virtual void judgeQuadronFryEnd() {
	}

	protected virtual void judgeLikeUs() {
	}
}
