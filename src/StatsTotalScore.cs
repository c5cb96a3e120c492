/*
 * Shows the saved total score on this object's Text when a StatsEnter event arrives; the label is
 * cleared first and stays blank if persistence data is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsTotalScore : GameEntity
{
	private Text totalScoreText;
	
	protected override void Start()
	{
		base.Start();
		
		this.totalScoreText = this.GetComponent<Text>();
	}
	
	protected override void onGameEvent(CEGameEvent e)
	{
		base.onGameEvent(e);
		
		if (e.type == CEGameEvent.Type.StatsEnter) {
			this.refresh();
		}	
	}
	
	private void refresh()
	{
		this.totalScoreText.text = "";
		
		if (this.persistenceData == null) {
			return;
		}
		
		this.totalScoreText.text = "" + this.persistenceData.totalScore;		
	}
}
