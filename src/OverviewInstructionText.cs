/*
 * Fades a Text's alpha in response to menu zoom events: it disappears while the menu zooms in and
 * comes back while it zooms out. Enter and leave events pin alpha to the ends, and the in-between
 * events use the event's t as progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverviewInstructionText : MenuEntity {

	Text text;
	Color initialColor;

	protected override void Start () {

		base.Start ();

		text = GetComponent<Text> ();
		if(text == null) {
			Debug.LogError ("Failed to find text");
		}

		initialColor = text.color;
	}

	//=============================================================================
	float alpha {
		set {
			// initialColor keeps the RGB read in Start, so only alpha ever changes.
			initialColor.a = value;
			text.color = initialColor;
		}
	}

	//=============================================================================

	protected override void onMenuEvent(CEMenuEvent e) {

		base.onMenuEvent (e);

		switch(e.type) {

		case CEMenuEvent.Type.EnterZoomIn:
			enterZoomIn ();
			break;
		case CEMenuEvent.Type.ZoomingIn:
			updateZoomIn (e.t);
			break;
		case CEMenuEvent.Type.LeaveZoomIn:
			leaveZoomIn ();
			break;

		case CEMenuEvent.Type.EnterZoomOut:
			enterZoomOut ();
			break;
		case CEMenuEvent.Type.ZoomingOut:
			updateZoomOut (e.t);
			break;
		case CEMenuEvent.Type.LeaveZoomOut:
			leaveZoomOut ();
			break;

		}

	}

	//=============================================================================
	void enterZoomIn() {
		alpha = 1f;
	}
	void updateZoomIn(float t) {
		// Cubic fade-out: t=0.5 gives 0.125, so the text is mostly gone early in the zoom.
		alpha = Mathf.Pow (1f - t, 3f);
	}
	void leaveZoomIn() {
		alpha = 0f;
	}

	void enterZoomOut() {
		alpha = 0f;
	}
	void updateZoomOut(float t) {
		// Mirror of updateZoomIn: t=0.5 gives 0.125, so the text appears mostly near the end.
		alpha = Mathf.Pow (t, 3f);
	}
	void leaveZoomOut() {
		alpha = 1f;
	}

}
