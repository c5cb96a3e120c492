/*
 * A button in the menu that can be tapped to choose a mode; each frame its material eases toward a
 * locked, unlockable or unlocked tint. It gets CEMenuEvents through MenuEntity's listener. On
 * EnterZoomIn, each button that is not the focused one records its position and a target pushed
 * away from the focused button. ZoomingIn and ZoomingOut ease between those two points by the
 * transition fraction, and LeaveZoomOut snaps the others back. A CEGameState listener keeps the
 * latest game state so that beta configuration can show every mode as unlocked.
 */
using UnityEngine;

public class ModeButton : MenuEntity
{
	/// <summary>
	/// Stays null until the first CEGameState event arrives, and areWeInBeta returns false while it
	/// is null.
	/// </summary>
	CEGameState gameState;
	// Animation
	public Camera overviewCamera;
	public SoundFXType[] zoomInSound;
	public SoundFXType[] zoomOutSound;
	
	#pragma warning disable 0414 // private field assigned but not used.
	/// <summary>
	/// Captured in Start; Update multiplies these by the tint, so a tint scales the authored color
	/// rather than replacing it.
	/// </summary>
	private Color initialColor;
	private Color initialSpecularColor;
	#pragma warning restore 0414

	// Which scene are we loading up?
	public PersistentScene s;
	
	// Which Mode does this correspond to?
	public ModeType mode;
	
	// For all you lazy idiots
	public string officialModeName = "<Insert badass name here>";
	
	// how far do we have to fly the camera through to focus on this mode?
	public Vector2 displacementWhenZoomingIn = new Vector2(10, 10);
	/// <summary>
	/// Each Vector2 here is read through getParameterBasedOnAspect: x applies at portrait aspect, y
	/// at landscape.
	/// </summary>
	public Vector2 cameraCloseUpDistance = new Vector2(5, 5);
	public Vector2 YOffsetWhenZoomingInToThisButton = Vector2.zero;
	
	/// <summary>
	/// Set only on buttons other than the focused one, in enterZoomIn; leaveZoomOut restores
	/// positionBeforeZoomIn.
	/// </summary>
	Vector3 positionBeforeZoomIn;
	Vector3 positionAfterZoomIn;
	
	public Color lockedColor = Color.black;
	public Color unlockableColor = Color.gray;
	public Color unlockedColor = Color.white;
	
	int xPosWeMustBeAt;
	int yPosWeMustBeAt;
	
	// where are we?
	bool inOverview = true;
	
	const float REFERENCE_WIDTH = 768;
	const float REFERENCE_HEIGHT = 1280;
	const float REFERENCE_ASPECT_PORTRAIT = 0.6f;
	const float REFERENCE_ASPECT_LANDSCAPE = 1.6666666f;
	public static float getParameterBasedOnAspect(Vector2 input)
	{
		// Maps the screen aspect linearly from portrait (0.6 gives x) to landscape (1.6666666
		// gives y); wider screens also give y. Example: 1280x768 is 1.6667, wr=1, so
		// input.y is returned.
		float widescreenRatio = (float)Screen.width / Screen.height;
		// Example: 720x1280 gives 0.5625, below the portrait reference, so wr is negative and
		// Mathf.Lerp clamps it to input.x.
		float PORTRAIT_WIDESCREEN_RATIO = widescreenRatio - REFERENCE_ASPECT_PORTRAIT;
		float SIZE_OF_ASPECT_RANGE = REFERENCE_ASPECT_LANDSCAPE - REFERENCE_ASPECT_PORTRAIT;
		
		// a bunch of constants
		float wr = PORTRAIT_WIDESCREEN_RATIO / SIZE_OF_ASPECT_RANGE; // float between 0 (portrait) and 1 (landscape)
		
		return Mathf.Lerp(input.x, input.y, wr);
	}
	
	/// <summary>
	/// MenuController puts this value in the EnterZoomIn and EnterZoomOut events as the distance
	/// other buttons are pushed away.
	/// </summary>
	public float getDisplacementWhenZoomingIn()
	{
		return getParameterBasedOnAspect(displacementWhenZoomingIn);
	}
	
	/// <summary>
	/// MenuController places the zoomed-in camera this far back from the button along its approach
	/// direction.
	/// </summary>
	public float getCameraCloseUpDistance()
	{
		return getParameterBasedOnAspect(cameraCloseUpDistance);
	}
		
	public float radius
	{
		get
		{
			// Prefers the sphere collider radius; otherwise averages the renderer bounds'
			// half-extents, e.g. extents (1,2,3) give 2.
			SphereCollider sc = GetComponent<SphereCollider>();
			if (sc != null)
			{
				return sc.radius;
			}
			else
			{
				return (renderer.bounds.extents.x + renderer.bounds.extents.y + renderer.bounds.extents.z) / 3.0f;
			}
		}
	}
	
	protected override void Start ()
	{
		base.Start();
		initialColor = renderer.material.color;
		initialSpecularColor = renderer.material.GetColor("_SpecColor");
		
		// Only the game-state listener is added here; MenuEntity.Awake already registered the
		// menu-event listener.
		registerEventListeners();
	}
	
	bool areWeInBeta
	{
		get
		{
			if (gameState == null)
				return false;
			else if (gameState.gameConfiguration == GameConfiguration.Beta)
				return true;
			else
				return false;
		}
	}
	
	/// <summary>
	/// Uses unscaled time so the tint keeps easing while time scale is zero; rates 5, 4 and 2 make
	/// the base color settle fastest and the outline slowest.
	/// </summary>
	void Update()
	{
		if (areWeInBeta || isModeUnlocked(mode))
		{
			renderer.material.color = Color.Lerp(renderer.material.color, initialColor * unlockedColor, Time.unscaledDeltaTime * 5f);
			renderer.material.SetColor("_SpecColor", Color.Lerp(renderer.material.GetColor("_SpecColor"), initialSpecularColor * unlockedColor, Time.unscaledDeltaTime * 4f));
			
			renderer.material.SetColor("_OutlineColor", Color.Lerp(renderer.material.GetColor("_OutlineColor"), unlockedColor, Time.unscaledDeltaTime * 2f));
		}
		else if (isModeUnlockable(mode))
		{
			renderer.material.color = Color.Lerp(renderer.material.color, initialColor * unlockableColor, Time.unscaledDeltaTime * 5f);
			renderer.material.SetColor("_SpecColor", Color.Lerp(renderer.material.GetColor("_SpecColor"), initialSpecularColor * unlockableColor, Time.unscaledDeltaTime * 4f));
			
			renderer.material.SetColor("_OutlineColor", Color.Lerp(renderer.material.GetColor("_OutlineColor"), unlockableColor, Time.unscaledDeltaTime * 2f));
		}
		else
		{
			renderer.material.color = Color.Lerp(renderer.material.color, initialColor * lockedColor, Time.unscaledDeltaTime * 5f);
			renderer.material.SetColor("_SpecColor", Color.Lerp(renderer.material.GetColor("_SpecColor"), initialSpecularColor * lockedColor, Time.unscaledDeltaTime * 4f));
			
			renderer.material.SetColor("_OutlineColor", Color.Lerp(renderer.material.GetColor("_OutlineColor"), lockedColor, Time.unscaledDeltaTime * 2f));
		}
	}
	
	private void registerEventListeners()
	{
		registerEventListener(typeof(CEGameState), gameStateEventListener, true);
	}
	
	protected override void onMenuEvent(CEMenuEvent e)
	{
		base.onMenuEvent(e);
		
		// Every button receives every menu event, so each handler compares e.modeButton with this
		// to separate the focused button from the rest.
		switch (e.type)
		{
		case CEMenuEvent.Type.EnterZoomIn:
			enterZoomIn(e.modeButton, e.modeButtonDisplacement);
			if (e.modeButton == this)
			{
				// Only the focused button plays the sound, so one sound plays per zoom rather than
				// one per button.
				playRandomSoundFX(zoomInSound);
			}
			break;
		case CEMenuEvent.Type.ZoomingIn:
			updateZoomIn(e.modeButton, e.t);
			break;
		case CEMenuEvent.Type.LeaveZoomIn:
			leaveZoomIn(e.modeButton);
			break;
			
		case CEMenuEvent.Type.EnterZoomOut:
			if (e.modeButton == this)
			{
				playRandomSoundFX(zoomOutSound);
			}
			enterZoomOut(e.modeButton, e.modeButtonDisplacement);
			break;
		case CEMenuEvent.Type.ZoomingOut:
			updateZoomOut(e.modeButton, e.t);
			break;
		case CEMenuEvent.Type.LeaveZoomOut:
			leaveZoomOut(e.modeButton);
			break;
			
		case CEMenuEvent.Type.EnterModeView:
			enterModeView(e.modeButton);
			break;
		case CEMenuEvent.Type.LeaveModeView:
			leaveModeView(e.modeButton);
			break;
		}
	}
	
	private void enterZoomIn(ModeButton currentlyFocusedModeButton, float displacement)
	{
		// Cleared on every button, the focused one included, before the early return below.
		inOverview = false;
		
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
		
		positionBeforeZoomIn = this.transform.position;
		
		// Points from the focused button to this one, so it moves straight away: focused at the
		// origin, this at (3,0,0), displacement 10 gives a target of (13,0,0).
		Vector3 displacementDirection = (this.transform.position - currentlyFocusedModeButton.transform.position).normalized;
		positionAfterZoomIn = positionBeforeZoomIn + displacementDirection * displacement;
	}
	
	private void updateZoomIn(ModeButton currentlyFocusedModeButton, float t)
	{
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
		
		// Ease-out cubic, the same curve the menu camera uses: t=0.5 gives 0.875.
		t = 1 - Mathf.Pow(1 - t, 3);
		this.transform.position = Vector3.Lerp(positionBeforeZoomIn, positionAfterZoomIn,
			t);
	}
	
	private void leaveZoomIn(ModeButton currentlyFocusedModeButton)
	{
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
	}
	
	private void enterZoomOut(ModeButton currentlyFocusedModeButton, float displacement)
	{
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
	}
	
	private void updateZoomOut(ModeButton currentlyFocusedModeButton, float t)
	{
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
		
		// Runs the same ease-out curve in reverse, from the pushed-out point back to the start.
		t = 1 - Mathf.Pow(1 - t, 3);
		this.transform.position = Vector3.Lerp(positionAfterZoomIn, positionBeforeZoomIn,
			t);
	}
	
	private void leaveZoomOut(ModeButton currentlyFocusedModeButton)
	{
		inOverview = true;
		
		// Snaps to the exact start in case the last ZoomingOut frame stopped short of t=1.
		if (currentlyFocusedModeButton != this)
		{
			this.transform.position = positionBeforeZoomIn;
		}
	}
	
	private void enterModeView(ModeButton currentlyFocusedModeButton)
	{
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
	}
	
	private void leaveModeView(ModeButton currentlyFocusedModeButton)
	{
		if (currentlyFocusedModeButton == this)
		{
			return;
		}
	}
	
	private void gameStateEventListener(ConvexEvent e)
	{
		gameState = e as CEGameState;
	}
}
