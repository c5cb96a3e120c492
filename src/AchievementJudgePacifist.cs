using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Unlocks after `seconds` pass in one life without killing an enemy. Mode None or Max means any
/// mode.
/// </summary>
public class AchievementJudgePacifist : AchievementJudge {
	private bool clockActivated;
	private float lastEventTime;

	public int seconds = 20;
	public ModeType mode = ModeType.Mode001_MainMode;

	protected override void Start() {
		base.Start ();
	}

	/// <summary>
	/// Polls every frame so the unlock fires mid-life and not only on events.
	/// </summary>
	void Update() {
		count ();
	}

	void count() {
		if(!clockActivated) {
			return;
		}

		// None and Max work as "any mode" wildcards and skip the mode check.
		if(mode != ModeType.None && mode != ModeType.Max) {
			if(modeData == null || modeData.type != mode) {
				return;
			}
		}

		var dtime = Time.time - lastEventTime;
		
		if(dtime >= seconds) {
			unlock();
		}
	}

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		lastEventTime = Time.time;
		clockActivated = true;
	}

	protected override void judgeCyclosJustDied ()
	{
		base.judgeCyclosJustDied ();

		// The last stretch is checked before the clock stops, so a quiet run that ends in death
		// still counts.
		count ();
		clockActivated = false;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		count ();
		clockActivated = false;
	}

	protected override void judgeSpawnableKilled (Spawnable s)
	{
		base.judgeSpawnableKilled (s);

		// Deaths of non-enemies do not reset the calm period.
		if(!CEPersistenceData.isEnemy(s.type)) {
			return;
		}

		// The gap up to this kill is checked before the timer restarts.
		count ();

		lastEventTime = Time.time;
	}

	protected override void judgePersistence ()
	{
		base.judgePersistence ();
	}
}
