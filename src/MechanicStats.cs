/*
 * Fills the kill, death and spawn counts for one mechanic type from persistence data keyed by
 * mechanicType. Start caches the Image before the first refresh, which refresh toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class MechanicStats : GameEntity
{
	public MechanicType mechanicType;
	private Image image;
	public Text kill;
	public Text death;
	public Text spawn;	
	
	public void refresh()
	{
		// A type that has never spawned hides its icon and every text, so the row is blank rather
		// than showing zeros.
		if (this.persistenceData.spawns[this.mechanicType] > 0) {
			this.image.enabled = true;
			this.enableTexts = true;
			
			if (this.kill != null) {
				this.kill.text = "" + this.persistenceData.kills[this.mechanicType];
			}
			
			if (this.death != null) {
				this.death.text = "" + this.persistenceData.deaths[this.mechanicType];
			}
			
			if (this.spawn != null) {
				this.spawn.text = "" + this.persistenceData.spawns[this.mechanicType];
			}
		} else {
			this.image.enabled = false;
			this.enableTexts = false;
		}
	}
	
	private bool enableTexts
	{
		set {
			// Fetches child texts on each set, so it covers the kill, death and spawn labels plus
			// any other Text under this object.
			Text[] texts = this.GetComponentsInChildren<Text>();
			
			foreach (Text t in texts) {
				t.enabled = value;
			}
		}	
	}
			
	// ***** MonoBehaviour functions
	
	protected override void Start()
	{
		base.Start();
				
		this.image = this.GetComponent<Image>();
		
		if (this.image == null) {
			Debug.LogError("Failed to find image");
		}
				
		this.refresh();
	}
}
