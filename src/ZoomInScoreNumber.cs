/*
 * Displays the focused mode's best score from the persistence data when that mode is unlocked or
 * the game is in beta, and empty text otherwise. The text refreshes during the Begin step of a
 * transition into ModeView and whenever persistence data changes, so a new best score shows up.
 * Alpha fades through the shared enter/update/leave methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomInScoreNumber : MenuEntity
{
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

		if (areWeInBeta || isModeUnlocked(menuEvent.modeButton.mode))
		{
			// The best score is looked up by the focused mode and concatenated into a string.
			text.text = string.Empty +
				persistenceData.modeBestScores[menuEvent.modeButton.mode];
		}
		else
		{
			text.text = string.Empty;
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
