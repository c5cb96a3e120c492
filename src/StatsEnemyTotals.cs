/*
 * Shows the saved totals of enemy kills, deaths and spawns when a StatsEnter event arrives. All
 * three labels are blanked first, so they stay empty if persistence data is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsEnemyTotals : GameEntity
{
	public Text killsText;
	public Text deathsText;
	public Text spawnsText;
	
	protected override void onGameEvent(CEGameEvent e)
	{
		base.onGameEvent(e);
		
		if (e.type == CEGameEvent.Type.StatsEnter) {
			this.refresh();
		}	
	}
	
	private void refresh()
	{
		this.killsText.text = this.deathsText.text = this.spawnsText.text = "";
		
		if (this.persistenceData == null) {
			return;
		}
		
		this.killsText.text = "" + this.persistenceData.totalKillsOfEnemies;
		this.deathsText.text = "" + this.persistenceData.totalDeathsOfEnemies;
		this.spawnsText.text = "" + this.persistenceData.totalSpawnsOfEnemies;
	}
}
