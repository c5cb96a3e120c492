/*
 * Shows the finished run's score from modeData at session end, with "---" at start and whenever
 * mode data is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RackupScoreText : GUIObject {

	//=============================================================================
	protected override void Start() {

		base.Start ();

		textLabel.text = "---";

	}

	//=============================================================================
	protected override void onGameSessionOver() {

		base.onGameSessionOver ();

		if(modeData != null) {
			textLabel.text = string.Empty + modeData.score;
		}
		else {
			textLabel.text = "---";
		}

	}

}
