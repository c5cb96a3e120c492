/*
 * Shows the single button that fits the focused mode (play, unlock, buy or locked), with all four
 * stacked on the play button's spot. The panel slides between its starting position and an
 * offscreen y of -2000 as the caller steps the enter/update/leave fade methods with t from 0 to 1.
 * Pressing unlock swaps in the play button under a white flash that fades over flashSeconds, and
 * the play button cannot be pressed until the flash ends. Game state arrives by event and decides
 * beta, where the play button always shows. The button choice is recomputed when fade in starts
 * and when IAP data changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomInMenuComponent : GUIObject
{
	public RectTransform lockedButton;
	public RectTransform unlockButton;
	public RectTransform playButton;
	public RectTransform buyButton;
	public RectTransform flash;
	public float flashSeconds = 0.5f;

	/// <summary>
	/// Latest game state event; while it is null, areWeInBeta is false.
	/// </summary>
	private CEGameState gameState;

	// START
	private bool flashEnabled;
	/// <summary>
	/// Counts down from flashSeconds in updateFlash while flashEnabled is set.
	/// </summary>
	private float flashSecondsRemaining;

	public ModeType currentlyFocusedMode;

	// The original position of the play button
	// Since we're going to animate everything into view, this is what we start from.
	private Vector3 initialPosition;

	// The position where we hide the played button.
	private Vector3 hiddenPosition;

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		registerEventListeners();

		// The other buttons and the flash sit at the play button's spot and start hidden until
		// decideActiveButton picks one.
		lockedButton.anchoredPosition = playButton.anchoredPosition;
		lockedButton.gameObject.SetActive(false);

		unlockButton.anchoredPosition = playButton.anchoredPosition;
		unlockButton.gameObject.SetActive(false);

		flash.anchoredPosition = playButton.anchoredPosition;
		flash.gameObject.SetActive(false);

		buyButton.anchoredPosition = playButton.anchoredPosition;
		buyButton.gameObject.SetActive(false);

		// Captured before the panel is moved offscreen, so the start position is the real layout
		// position.
		initialPosition = rectTransform.anchoredPosition;
		hiddenPosition = initialPosition;

		// Only y changes, so the panel slides vertically and keeps its x.
		hiddenPosition.y = -2000f;

		rectTransform.anchoredPosition = hiddenPosition;
	}

	private void registerEventListeners()
	{
		registerEventListener(typeof(CEGameState), gameStateEventListener, true);
	}

	private void gameStateEventListener(ConvexEvent e)
	{
		this.gameState = e as CEGameState;
	}

	private bool areWeInBeta
	{
		get
		{
			if (gameState == null)
			{
				return false;
			}

			if (gameState.gameConfiguration == GameConfiguration.Beta)
			{
				return true;
			}

			return false;
		}
	}

	private void Update()
	{
		updateFlash();
	}

	private void updateFlash()
	{
		if (!flashEnabled)
		{
			return;
		}

		flashSecondsRemaining -= Time.deltaTime;

		if (flashSecondsRemaining <= 0)
		{
			flashEnabled = false;
			flash.gameObject.SetActive(false);
			playButton.GetComponent<Button>().interactable = true;
		}
		else
		{
			// Cubic fall-off: with flashSeconds 0.5 and 0.25 left, t is 0.5 and alpha is 0.125, so
			// the flash fades fast early and lingers faint.
			float t = Mathf.Clamp01(flashSecondsRemaining / flashSeconds);
			t = Mathf.Pow(t, 3);

			flash.GetComponent<Image>().color = new Color(1, 1, 1, t);
		}
	}

	// END

	// ENTER FADE IN

	public void enterFadeIn()
	{
		// Clears any flash still running so the panel re-enters in its plain state.
		flash.gameObject.SetActive(false);
		playButton.GetComponent<Button>().interactable = true;

		rectTransform.anchoredPosition = hiddenPosition;
		decideActiveButton();
	}

	private void decideActiveButton()
	{
		buyButton.gameObject.SetActive(false);
		lockedButton.gameObject.SetActive(false);
		unlockButton.gameObject.SetActive(false);
		playButton.gameObject.SetActive(false);

		// Beta or unlocked shows play. Unlockable and accessible shows unlock, and unlockable but
		// not accessible shows buy. Anything else shows locked.
		if (areWeInBeta || isModeUnlocked(currentlyFocusedMode))
		{
			playButton.gameObject.SetActive(true);
		}
		else if (isModeUnlockable(currentlyFocusedMode))
		{
			if (isModeAccessible(currentlyFocusedMode))
			{
				unlockButton.gameObject.SetActive(true);
			}
			else
			{
				buyButton.gameObject.SetActive(true);
			}
		}
		else
		{
			lockedButton.gameObject.SetActive(true);
		}
	}

	// UPDATE FADE IN
	// t goes from 0 to 1
	public void updateFadeIn(float t)
	{
		// ease out cubic
		t = 1 - Mathf.Pow(1 - t, 3);

		// Ease out: t 0.5 becomes 0.875, so most of the slide happens early.
		rectTransform.anchoredPosition = Vector3.Lerp(hiddenPosition, initialPosition, t);
	}

	// LEAVE FADE IN
	public void leaveFadeIn()
	{
		rectTransform.anchoredPosition = initialPosition;
	}

	// ENTER FADE OUT
	public void enterFadeOut()
	{
		rectTransform.anchoredPosition = initialPosition;
	}

	// UPDATE FADE OUT
	// t goes from 0 to 1
	public void updateFadeOut(float t)
	{
		// ease in cubic
		t = Mathf.Pow(t, 3);

		// Ease in: t 0.5 becomes 0.125, so the panel leaves slowly and then speeds up.
		rectTransform.anchoredPosition = Vector3.Lerp(initialPosition, hiddenPosition, t);
	}

	// LEAVE FADE OUT
	public void leaveFadeOut()
	{
		// Leaving cuts any running flash short and restores the play button's interactivity.
		flash.gameObject.SetActive(false);
		playButton.GetComponent<Button>().interactable = true;
		rectTransform.anchoredPosition = hiddenPosition;
	}

	public void onModeViewUnlockClicked()
	{
		// Swaps the buttons directly instead of calling decideActiveButton.
		playButton.gameObject.SetActive(true);
		unlockButton.gameObject.SetActive(false);

		flash.gameObject.SetActive(true);
		flash.GetComponent<Image>().color = Color.white;

		flashEnabled = true;
		flashSecondsRemaining = flashSeconds;

		// Re-enabled by updateFlash when the countdown reaches zero.
		playButton.GetComponent<Button>().interactable = false;
	}

	protected override void onIAPDataChanged()
	{
		base.onIAPDataChanged();
		decideActiveButton();
	}
}
