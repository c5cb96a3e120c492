/*
 * Shows one random tip among sibling tips at game over. The first tip to run Start fills the
 * shared static list from its parent's children; the tip at sibling index 0 becomes the
 * controller, hides every tip at start, and on each game over activates one eligible tip at its
 * own position. The three most recently shown tips and tips whose required mode is still locked
 * are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class RackupTip : GameEntity {

	/// <summary>
	/// Static, so it is built by the first Start to run and shared by every tip; it is dropped when
	/// a tip is destroyed, so a reloaded scene builds it again.
	/// </summary>
	private static List<RackupTip> tips = null;
	/// <summary>
	/// Holds the last three tips shown, oldest at index 0; empty slots match no tip.
	/// </summary>
	private static RackupTip[] lastTipsDisplayed = new RackupTip[3];

	public ModeType conditionModeUnlocked;

	private bool controller = false;

	protected bool meetsConditions {
		get {
			
			if(this == lastTipsDisplayed[0] || this == lastTipsDisplayed[1] || this == lastTipsDisplayed[2]) {
				return false;
			}

			// None and Max mean no unlock requirement; without persistence data a conditional tip
			// still counts as eligible.
			if(conditionModeUnlocked != ModeType.None && conditionModeUnlocked != ModeType.Max) {
				if(persistenceData == null) {
					return true;
				}
				if(!persistenceData.unlockedModes[conditionModeUnlocked]) {
					return false;
				}
			}
			
			return true;
		}
	}

	protected override void Awake () {
		base.Awake ();
	}

	protected override void Start () {

		base.Start ();
		
		if(tips == null) {
			RackupTip[] children = transform.parent.GetComponentsInChildren<RackupTip> ();
			tips = new List<RackupTip> ();
			foreach(RackupTip tip in children) {
				tips.Add (tip);
			}
		}

		// Only the first sibling drives selection, so tips are hidden and picked once, not once
		// per tip.
		if(transform.GetSiblingIndex() == 0) {
			controller = true;
		}

		if(controller) {
			deactivateAll ();
		}
		
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
		tips = null;
	}

	private static void deactivateAll() {
		foreach (RackupTip tip in tips) {
			tip.gameObject.SetActive (false);
		}
	}

	//=============================================================================
	protected override void onGameOver() {

		base.onGameOver ();

		// Non-controller tips ignore game over; they are only switched on by the controller.
		if(!controller) {
			return;
		}

		deactivateAll ();
		displayRandomTip ();

	}

	private void displayRandomTip() {

		List<RackupTip> eligibleTips = new List<RackupTip> ();
		foreach(RackupTip tip in tips) {
			if(tip.meetsConditions) {
				eligibleTips.Add (tip);
			}
		}

		// Returns without showing a tip or changing the history.
		if(eligibleTips.Count == 0) {
			loge ("No tips are eligible to display!");
			return;
		}

		// The integer Random.Range excludes its upper bound, so the index is always inside the
		// list.
		RackupTip tipToShow = eligibleTips [Random.Range (0, eligibleTips.Count)];

		// Every tip is shown at the controller's spot, so tips share one place on screen.
		tipToShow.GetComponent<RectTransform> ().anchoredPosition = GetComponent<RectTransform> ().anchoredPosition;
		tipToShow.gameObject.SetActive (true);

		// Shifts the history left, dropping the oldest entry and adding the new tip at the end.
		lastTipsDisplayed [0] = lastTipsDisplayed [1];
		lastTipsDisplayed [1] = lastTipsDisplayed [2];
		lastTipsDisplayed [2] = tipToShow;

	}
}
