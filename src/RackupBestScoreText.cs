/*
 * Shows a best-score value on the rackup screen. At session end it shows the previous best when a
 * new score was set, otherwise the stored best for the mode; when a CERackup event says the
 * travelling text arrived, it switches to the run's score. "---" stands in whenever the needed
 * data is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RackupBestScoreText : GUIObject {

	protected override void Start() {

		base.Start ();

		registerEventListeners ();

		textLabel.text = "---";

	}
	private void registerEventListeners() {

		registerEventListener (typeof(CERackup), rackupEventListener, false);

	}

	private void rackupEventListener (ConvexEvent e) {

		CERackup rackupEvent = e as CERackup;

		switch(rackupEvent.type) {
		case CERackup.Type.TravelTextReachedBestScore:
			onTravelTextReachBestScore ();
			break;
		}

	}
	private void onTravelTextReachBestScore() {

		if(modeData == null) {
			textLabel.text = "---";
			return;
		}

        textLabel.text = string.Empty + modeData.score;

	}

	protected override void onGameSessionOver() {

        base.onGameSessionOver();

		if(persistenceData == null || modeData == null) {
			textLabel.text = "---";
			return;
		}

		// With a new record the old best shows first; the TravelTextReachedBestScore event later
		// replaces it with the run's score.
		if(modeData.achievedNewScore) {
			textLabel.text = string.Empty + modeData.oldBestScore;
		}
		else {
			textLabel.text = string.Empty + persistenceData.modeBestScores[modeData.type];
		}
	}

}
