/*
 * Shows the player's total score on the rackup screen. At session end it shows the total from
 * before the run when a new score was set, otherwise the stored total; the
 * TravelTextReachedYourTotal event then switches it to the current total. "---" stands in when
 * data is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RackupYourTotalText : GUIObject {


	//=============================================================================
	protected override void Start() {

		base.Start ();

		registerEventListeners ();

		textLabel.text = "---";

	}

	//=============================================================================
	private void registerEventListeners() {
		registerEventListener (typeof(CERackup), rackupEventListener, false);
	}

	private void rackupEventListener (ConvexEvent e) {

		CERackup rackupEvent = e as CERackup;

		switch(rackupEvent.type) {
		case CERackup.Type.TravelTextReachedYourTotal:
			onTravelTextReachYourTotal ();
			break;
		}

	}
	private void onTravelTextReachYourTotal() {

		if(persistenceData == null) {
			textLabel.text = "---";
			return;
		}

		textLabel.text = string.Empty + persistenceData.totalScore;
	}

	protected override void onGameSessionOver () {

		base.onGameSessionOver ();

		if(modeData == null || persistenceData == null) {
			textLabel.text = "---";
			return;
		}

		// With a new score the old total shows first and the travel-text event later replaces it
		// with the updated total.
		if(modeData.achievedNewScore) {
			textLabel.text = string.Empty + modeData.oldTotalScore;
		}
		else {
			textLabel.text = string.Empty + persistenceData.totalScore;
		}
	}
}
