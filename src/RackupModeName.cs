/*
 * On game over, sets the Text to the official mode name of the menu event's mode button, or clears
 * it when there is no menu event.
 */
using UnityEngine;
using UnityEngine.UI;

public class RackupModeName : MenuEntity {
	
	Text modeNameText;

	protected override void Start () {

		base.Start ();

		modeNameText = GetComponent<Text> ();
		if(modeNameText == null) {
			Debug.LogError ("Mode name text not found");
		}

	}

	protected override void onGameOver() {

		base.onGameOver ();

		// Cleared first so a name from an earlier game never stays on screen.
		modeNameText.text = string.Empty;
		if(menuEvent != null) {
			modeNameText.text = menuEvent.modeButton.officialModeName;
		}

	}
}
