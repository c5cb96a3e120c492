/*
 * Shows a kill/death ratio, stored as hundredths, as text after the kdText prefix, and shows the
 * instruction label while the ratio is locked or no saved data exists. Start caches the Text
 * component and draws once; refresh can be called again later to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class KDRatioLabel : GameEntity
{
	private Text myText;
	public Text instructionText;
	
	public string kdText = "K/D Ratio: ";
	
	private string kdRatioDisplayValue
	{
		get
		{
			if (this.persistenceData == null) {
				return "--.--";
			}
			
			if (!this.persistenceData.isKDRatioUnlocked) {
				return "--.--";
			}
	
			// kdRatioPercent is the ratio times 100: 257 gives whole 2 and fraction 57, shown as
			// "2.57", and the "00" format turns 205 into "2.05" rather than "2.5".
			int ratio = this.persistenceData.kdRatioPercent;
			int whole = ratio / 100;
			int fraction = ratio % 100;
	
			return string.Empty + whole + "." + fraction.ToString("00");
		}
	}
		
	protected override void Start()
	{
		base.Start();
		
		this.myText = this.GetComponent<Text>();
		
		if (this.myText == null) {
			Debug.LogError("Failed to find text");
		}
		
		this.refresh();
	}
	
	public void refresh()
	{
		this.myText.text = this.kdText + this.kdRatioDisplayValue;
		
		// if locked then show instruction
		if (this.persistenceData == null || !this.persistenceData.isKDRatioUnlocked) {
			if (this.instructionText != null) {
				this.instructionText.gameObject.SetActive(true);
			}
		} else if (this.instructionText != null) {
			this.instructionText.gameObject.SetActive(false);
		}
	}
}
