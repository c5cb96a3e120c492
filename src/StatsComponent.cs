/*
 * Slides the stats panel vertically between its authored anchored position and an off-screen one,
 * driven by fade calls with progress t from 0 to 1. On entering fade-in it posts StatsEnter for
 * the total widgets, and it refreshes the mechanic rows, mode rows and K/D label it found at Start
 * directly.
 */
using UnityEngine;

public class StatsComponent : GUIObject
{
	private MechanicStats[] mechanicStatsWidgets;
	private ModeStats[] modeStats;
	private KDRatioLabel kdRatioLabel;
	
	private Vector3 initialPosition;
	private Vector3 hiddenPosition;
	
	protected override void Start()
	{
		base.Start();
		
		this.mechanicStatsWidgets = this.GetComponentsInChildren<MechanicStats>();
		this.modeStats = this.GetComponentsInChildren<ModeStats>();
		
		this.kdRatioLabel = this.GetComponentInChildren<KDRatioLabel>();
		
		this.initialPosition = this.rectTransform.anchoredPosition;
		
		this.hiddenPosition = this.initialPosition;
		// Keeps the authored x and only moves y to 1500, so the panel starts off-screen.
		this.hiddenPosition.y = 1500;
		this.rectTransform.anchoredPosition = this.hiddenPosition;
	}
	
	public void enterFadeIn(GameState s)
	{	
		this.rectTransform.anchoredPosition = this.hiddenPosition;
		
		// notify others that stats are displayed
		this.postEvent(new CEGameEvent(CEGameEvent.Type.StatsEnter));	
		
		// only refresh stats on enter, otherwise it will handle events
		foreach (MechanicStats m in this.mechanicStatsWidgets) {
			m.refresh();
		}
		
		foreach (ModeStats m in this.modeStats) {
			m.refresh();
		}
		
		this.kdRatioLabel.refresh();
	}
	
	public void updateFadeIn(float t)
	{
		// Ease-out: t 0.5 becomes 0.75, so the panel moves fast at first and slows as it arrives.
		t = 1.0f - Mathf.Pow(1 - t,2);
		this.rectTransform.anchoredPosition = Vector3.Lerp(this.hiddenPosition, this.initialPosition, t);
	}
	
	public void leaveFadeIn()
	{
		this.rectTransform.anchoredPosition = this.initialPosition;
	}
	
	public void enterFadeOut()
	{
		this.rectTransform.anchoredPosition = this.initialPosition;
	}

	public void updateFadeOut(float t)
	{
		// Ease-in: t 0.5 becomes 0.25, so the panel speeds up as it leaves.
		t = Mathf.Pow(t, 2);
		this.rectTransform.anchoredPosition = Vector3.Lerp(this.initialPosition, this.hiddenPosition, t);		
	}
	
	public void leaveFadeOut()
	{
		this.rectTransform.anchoredPosition = this.hiddenPosition;		
	}
}
