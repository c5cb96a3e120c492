/*
 * Fills one row of play statistics (name, play count, score and play time) for a single mode, or
 * for totals across modes when modeType is None. Start finds the labels by child object name,
 * remembers the name label's authored text, then refreshes. Refresh blanks the whole row when
 * there is no data or no plays, and otherwise restores the name and fills the rest. Play time is
 * rounded to whole seconds and shown as its two largest units.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeStats : GameEntity
{
	private Text nameText;
	private Text triesText;
	private Text scoreText;
	private Text timeMajorText;
	private Text timeMajorUnitText;
	private Text timeMinorText;
	private Text timeMinorUnitText;
	/// <summary>
	/// Authored text of the name label, kept because deactivate clears that label and refresh must
	/// put the text back.
	/// </summary>
	private string initialName;
	
	public ModeType modeType;
	
	public void refresh()
	{
		// A play count of zero or less blanks every label, including the name.
		if (this.persistenceData == null || this.getPlayCount() <= 0) {
			this.deactivate();
			return;
		}
		
		this.nameText.text = this.initialName;
		this.triesText.text = "" + this.getPlayCount();
		this.scoreText.text = "" + this.getScore();		
		
		// Adding 0.5 before truncating rounds to the nearest second, so 59.6 becomes 60 and shows
		// as 1m 0s.
		int playTime = (int)(this.getPlayTime() + 0.5f);
		
		// Splits seconds into mixed units using 365-day years: 90061 seconds gives s 1, m 1, h 1,
		// d 1 and y 0, so the branch below shows major "1 d" and minor "1 h".
		int s = playTime % 60;		
		playTime /= 60;
		int m = playTime % 60;
		playTime /= 60;
		int h = playTime % 24;
		playTime /= 24;
		int d = playTime % 365;
		playTime /= 365;
		int y = playTime;
		
		if (y > 0) {
			this.timeMajorText.text = "" + y;
			this.timeMajorUnitText.text = "y";
			this.timeMinorText.text = "" + d;
			this.timeMinorUnitText.text = "d";
		} else if (d > 0) {
			this.timeMajorText.text = "" + d;
			this.timeMajorUnitText.text = "d";
			this.timeMinorText.text = "" + h;
			this.timeMinorUnitText.text = "h";
		} else if (h > 0) {
			this.timeMajorText.text = "" + h;
			this.timeMajorUnitText.text = "h";
			this.timeMinorText.text = "" + m;
			this.timeMinorUnitText.text = "m";			
		} else if (m > 0) {
			this.timeMajorText.text = "" + m;
			this.timeMajorUnitText.text = "m";
			this.timeMinorText.text = "" + s;
			this.timeMinorUnitText.text = "s";
		} else {
			// Under one minute the major slot is left empty and only seconds show.
			this.timeMajorText.text = "";
			this.timeMajorUnitText.text = "";
			this.timeMinorText.text = "" + s;
			this.timeMinorUnitText.text = "s";
		}
	}
	
	private bool totalStats
	{
		// None selects the total fields instead of a per-mode dictionary entry.
		get { return this.modeType == ModeType.None; }
	}
	
	private float getPlayTime()
	{
		if (this.totalStats) {
			return this.persistenceData.totalPlayTime;
		} else {
			return this.persistenceData.modePlayTime[this.modeType];
		}
	}
	
	private int getScore()
	{
		if (this.totalStats) {
			return this.persistenceData.totalModeScore;
		} else {
			return this.persistenceData.modeBestScores[this.modeType];
		}
	}
	
	private int getPlayCount()
	{
		if (this.totalStats) {
			return this.persistenceData.totalPlayCount;
		} else {
			return this.persistenceData.modePlayCount[this.modeType];
		}
	}
	
	private void deactivate()
	{
		// equivalent to deactivating the whole row
	
		this.nameText.text = "";
		this.triesText.text = "";
		this.scoreText.text = "";
		this.timeMajorText.text = "";
		this.timeMajorUnitText.text = "";
		this.timeMinorText.text = "";
		this.timeMinorUnitText.text = "";
	}
	
	// ***** MonoBehaviour functions
	
	protected override void Start()
	{
		base.Start();
		
		// then discover labels
		this.discoverLabels();

		// store initial name - MUST be done after discovering labels
		this.initialName = this.nameText.text;
				
		this.refresh();
	}
	
	private void discoverLabels()
	{
		this.nameText = this.GetComponent<Text>();
		
		if (this.nameText == null) {
			Debug.LogError("Failed to find name text");
		}
		
		Text[] texts = this.GetComponentsInChildren<Text>();
		
		foreach (Text t in texts) {
			// Matching is by exact GameObject name. The search includes this object's own Text as
			// well as its children, and if two children share a name the later one found wins.
			if (t.name == "tries") {
				this.triesText = t;
			}
			
			if (t.name == "score") {
				this.scoreText = t;
			}
			
			if (t.name == "timeMajor") {
				this.timeMajorText = t;
			}
			
			if (t.name == "timeMajorUnit") {
				this.timeMajorUnitText = t;
			}
			
			if (t.name == "timeMinor") {
				this.timeMinorText = t;
			}
			
			if (t.name == "timeMinorUnit") {
				this.timeMinorUnitText = t;
			}
		}
		
		if (this.triesText == null) {
			Debug.LogError(this.name + " mode stats: Failed to find tries text");
		}
		
		if (this.scoreText == null) {
			Debug.LogError(this.name + " mode stats: Failed to find score text");
		}
		
		if (this.timeMajorText == null) {
			Debug.LogError(this.name + " mode stats: Failed to find time major text");
		}
		
		if (this.timeMajorUnitText == null) {
			Debug.LogError(this.name + " mode stats: Failed to find time major unit text");
		}
		
		if (this.timeMinorText == null) {
			Debug.LogError(this.name + " mode stats: Failed to find time minor text");
		}
		
		if (this.timeMinorUnitText == null) {
			Debug.LogError(this.name + " mode stats: Failed to find time minor unit text");
		}
	}
}
