/*
 * Shifts this camera each frame by a fraction (followMagnitude) of cameraBounds' per-frame
 * movement. It keeps the field of view fitted to the screen's aspect. Once a tutorial starts,
 * Update does nothing more, since nothing clears the flag.
 */
using UnityEngine;

public class CameraBackground : Mechanic
{
	public float followMagnitude = 0.1f;

	private float initialLargeFOV;
	private float currentResolutionX;
	private float currentResolutionY;

	private bool inTutorial = false;

	private void tutorialEventListener(ConvexEvent e)
	{
		CETutorial tutorialEvent = e as CETutorial;
		
		switch (tutorialEvent.type) {
			case CETutorial.Type.TutorialStart:
				onTutorialStart();
				break;
		}
	}

	private void onTutorialStart()
	{
		inTutorial = true;
	}

	private void registerEventListeners()
	{
		registerEventListener (typeof(CETutorial), tutorialEventListener, true);
	}

	protected override void Start()
	{
		base.Start ();

		registerEventListeners ();
		
		// Captured before checkResolution so landscape scaling always starts from the original
		// FOV, not an already reduced one.
		initialLargeFOV = camera.fieldOfView;
		checkResolution();
	}

	protected override void Update()
	{
		// Returning before base.Update also stops the inherited update during the tutorial.
		if (inTutorial) return;

		base.Update();

		checkResolution();
		if (cameraBounds != null)
			transform.position += followMagnitude * cameraBounds.deltaPosition;
	}

	private void checkResolution()
	{
		// The stored sizes start at 0, so the first call always applies a field of view.
		if ((currentResolutionX != camera.pixelRect.width) || (currentResolutionY != camera.pixelRect.height)) {
			currentResolutionX = camera.pixelRect.width;
			currentResolutionY = camera.pixelRect.height;

			if (currentResolutionY >= currentResolutionX) { // vertical orientation
				camera.fieldOfView = initialLargeFOV;
			}
			else {
				// Example: at 1920x1080 with an initial 60, this gives 60 * 1080 / 1920 = 33.75.
				camera.fieldOfView = initialLargeFOV * currentResolutionY / currentResolutionX;
			}
		}
	}
}
