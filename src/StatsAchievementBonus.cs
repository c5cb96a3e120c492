/*
 * Shows the saved total achievement bonus whenever a StatsEnter event arrives; the label is
 * cleared first, so it stays blank without persistence data.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsAchievementBonus : GameEntity
{
	private Text achievementBonusText;

	protected override void Start()
	{
		base.Start();
		
		this.achievementBonusText = this.GetComponent<Text>();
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
		this.achievementBonusText.text = "";
		
		if (this.persistenceData == null) {
			return;
		}
		
		this.achievementBonusText.text = "" + this.persistenceData.totalAchievementBonus;		
	}
}
