/*
 * Shows the saved totals of power-up collects and spawns when a StatsEnter event arrives, clearing
 * both labels first so they stay blank without persistence data.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPowerupTotals : GameEntity
{
	public Text collectText;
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
		this.collectText.text = this.spawnsText.text = "";
		
		if (this.persistenceData == null) {
			return;
		}
		
		this.collectText.text = "" + this.persistenceData.totalCollectsOfPowerups;
		this.spawnsText.text = "" + this.persistenceData.totalSpawnsOfPowerups;
	}
}
