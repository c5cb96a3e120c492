using UnityEngine;

/// <summary>
/// Moves the audio listener onto the cyclos or the camera when a cyclos is born, and returns it to
/// its starting parent on tutorial end, skip or escape, game over, restart or quit.
/// </summary>
public class ControllerAudioListener : ControllerBase
{
	private Transform initialParent;
	public AttachMode attachMode = AttachMode.AttachToCyclos;

	protected override void Start()
	{
		base.Start();

		registerEventListeners();

		// The starting parent is captured in Start, so every detach goes back to where the scene
		// first placed the listener.
		initialParent = transform.parent;
	}

	private void registerEventListeners()
	{
		registerEventListener(typeof(CETutorial), tutorialEventListener, false);
	}

	private void tutorialEventListener(ConvexEvent e)
	{
		CETutorial tutorialEvent = e as CETutorial;
		if (tutorialEvent.type == CETutorial.Type.TutorialEnd)
		{
			detachFromParent();
		}
	}

	protected override void onTutorialSkipClicked()
	{
		base.onTutorialSkipClicked();
		detachFromParent();
	}

	protected override void onPlatformEscape()
	{
		base.onPlatformEscape();
		// Escape leaves the tutorial as Skip does (ModeController.onPlatformEscape).
		if (gameState.currentState == GameState.Tutorial)
		{
			detachFromParent();
		}
	}

	protected override void onCyclosBorn()
	{
		base.onCyclosBorn();
		attachToParent();
	}

	private void attachToParent()
	{
		// None matches no case, so the listener stays where it is.
		switch(attachMode)
		{
			case AttachMode.AttachToCyclos:
				attachToCyclos();
				break;
			case AttachMode.AttachToCamera:
				attachToCamera();
				break;
		}
	}

	private void attachToCyclos()
	{
		if (cyclos == null)
		{
			Debug.LogError("Failed to attach audio listener to cyclos");
			return;
		}

		// Zeroing the local position puts the listener exactly at the target's origin.
		transform.parent = cyclos.transform;
		transform.localPosition = Vector3.zero;
	}

	private void attachToCamera()
	{
		if (cameraBounds == null)
		{
			Debug.LogError("Failed to attach audio listener to camera");
			return;
		}

		transform.parent = cameraBounds.camera.transform;
		transform.localPosition = Vector3.zero;
	}

	protected override void onGameOver()
	{
		base.onGameOver();
		detachFromParent();
	}

	private void detachFromParent()
	{
		transform.parent = initialParent;
	}

	protected override void onOptionsRestartClicked()
	{
		base.onOptionsRestartClicked();
		detachFromParent();
	}
	
	protected override void onWillQuitNow()
	{
		base.onWillQuitNow();
		detachFromParent();
	}

	public enum AttachMode
	{
		None,
		AttachToCyclos,
		AttachToCamera
	}
}
