/// <summary>
/// A mode's settings, filled in the inspector (type, background, clock, lives, rewards), and the
/// state of the current run kept by ModeController.
/// </summary>
[System.Serializable]
public class CEModeData : ConvexEvent
{
	public enum TimeMode
	{
		None,
		CountDown,
		CountUp,
	}

	public ModeType type = ModeType.None;
	public BackgroundType backgroundType = BackgroundType.None;
	public TimeMode timeMode = TimeMode.None;
	public float duration;
	public int lifeCount;
	public int rewardPerSecond;
	public int increaseLivesByScore;
	public int increaseLivesByScoreDelta;

	public int score;
	public float displayTime;
	public float startTime;
	public bool displayLives;

	public bool doubleScoreEnabled;
	public int doubleScore;
	public bool doubleScoreFailed;
	public float doubleScoreSecondsRemaining;
	public float doubleScoreDuration;

	public bool achievedNewScore;
	public int oldBestScore;
	public int oldTotalScore;
}
