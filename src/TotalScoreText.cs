/*
 * Keeps a Text showing the stored total score, refreshed each time persistence data changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalScoreText : GameEntity {

	Text text;

	protected override void Awake () {

		// Looked up before base.Awake runs.
		text = GetComponent<Text> ();
		if(text == null) {
			Debug.LogError ("Failed to find text component");
		}

		base.Awake ();

	}

	protected override void onPersistenceDataChanged () {

		base.onPersistenceDataChanged ();

		text.text = string.Empty + persistenceData.totalScore;

	}

}
