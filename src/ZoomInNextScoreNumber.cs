/*
 * Shows the score needed to unlock the focused mode, only while that mode is accessible, locked
 * and not yet unlockable, outside beta. In every other case the text is empty. At start it snaps
 * its y to the whereToGo transform. It refreshes during the Begin step of a transition into
 * ModeView and on persistence changes, and it fades alpha like the other zoom-in labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomInNextScoreNumber : MenuEntity
{
	public RectTransform whereToGo;
	private Text text;
	private Color initialColor;
	private CEGameState gameState;

	private float alpha
	{
		set {
			initialColor.a = value;

			text.color = initialColor;
		}
	}

	// Use this for initialization
	private void Start()
	{
		// Copies only y, once at start, and x keeps its authored value.
		Vector3 v = GetComponent<RectTransform>().anchoredPosition;
		v.y = whereToGo.anchoredPosition.y;

		GetComponent<RectTransform>().anchoredPosition = v;

		text = GetComponent<Text>();

		if (text == null) {
			Debug.LogError("Text component not found");
		}
		
		initialColor = text.color;

		registerEventListeners();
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

	private void registerEventListeners()
	{
		registerEventListener(typeof(CEGameState), gameStateEventListener, true);
	}

	private void gameStateEventListener(ConvexEvent e)
	{
		this.gameState = e as CEGameState;
	}

	private void Update()
	{
		if (gameState != null &&
			gameState.transitionStep == GameStateTransitionStep.Begin &&
			gameState.nextState == GameState.ModeView)
		{
			updateText();
		}
	}

	private void updateText()
	{
		if (menuEvent == null)
		{
			return;
		}

		// The number appears only when all four tests are false, for example an accessible mode
		// that is locked and not unlockable outside beta.
		if (areWeInBeta || isModeUnlocked(menuEvent.modeButton.mode) || isModeUnlockable(menuEvent.modeButton.mode) || !isModeAccessible(menuEvent.modeButton.mode))
		{
			text.text = string.Empty;
		}
		else
		{
			// Concatenating with an empty string turns the returned score into text.
			text.text = string.Empty +
				this.nextScoreToUnlockMode(menuEvent.modeButton.mode);
		}
	}

	public void enterFadeIn()
	{
		alpha = 0;
	}

	public void updateFadeIn(float t)
	{
		// ease in cubic
		t = Mathf.Pow(t, 3);

		alpha = t;
	}

	public void leaveFadeIn()
	{
		alpha = 1;
	}

	public void enterFadeOut()
	{
		alpha = 1;
	}

	public void updateFadeOut(float t)
	{
		// ease out cubic
		t = 1 - Mathf.Pow(1 - t, 3);

		alpha = 1 - t;
	}

	public void leaveFadeOut()
	{
		alpha = 0;
	}

	protected override void onPersistenceDataChanged()
	{
		base.onPersistenceDataChanged();
		updateText();
	}
}
