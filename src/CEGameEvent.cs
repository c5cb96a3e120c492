/*
 * Holds one game happening as a Type value, with an optional object and mechanic beside it.
 * Listeners tell happenings apart by type.
 */
using UnityEngine;

/// <summary>
/// A general game happening. referenceObject and mechanicType are filled only by the posters that
/// pass them.
/// </summary>
public class CEGameEvent : ConvexEvent
{
	/// <summary>
	/// Each value takes its number from its position, so inserting a value shifts the number of
	/// every value after it. The blank lines only group the values.
	/// </summary>
	public enum Type
	{
		Reset,
		ModeStart,
		TimeOver,
		GameWillBeOverAfterCyclosCollapses,
		GameOver,
		GameSessionOver,
		ReplayPressed,
		ReturnToMenuPressed,
		ClearAllMechanics,
		WillQuitNow,
		JustQuitted,
		ResetGame,
		BetaStarted,
		SocialSuccessfullLogin,
		SocialFailedLogin,
		LikeUs,
		StatsEnter,

		CyclosBorn,
		CyclosSpawn,
		CyclosCollected,
		CyclosJustDied,
		CyclosDied,
		CyclosWeapon,
		RequestKillCyclos,
		Bounce,
		DodgeLine,
		DeathlessStart,
		DeathlessEnd,
		StringCenter,
		StringOffCenter,

		SpawnableDied,
		CycledEnemy,
		KilledEnemyByHead,
		KilledSpawnableByCycling,
		BlastedSpawnable,
		ReactorExploded,
		DetonatorBlast,
		QuadronFryBegin,
		QuadronFryEnd,
	}

	public Type type;
	public GameObject referenceObject;
	public MechanicType mechanicType;

	/// <summary>
	/// With both defaults, new CEGameEvent(Type.GameOver) leaves referenceObject null and
	/// mechanicType None, so listeners must check them before use.
	/// </summary>
	public CEGameEvent(Type type, GameObject referenceObject = null, MechanicType mechanicType = MechanicType.None)
	{
		this.type = type;
		this.referenceObject = referenceObject;
		this.mechanicType = mechanicType;
	}
}
