/*
 * Sets this label to the focused mode's official name when the mode is unlocked or the game is in
 * beta. Otherwise it shows one of three inspector-set messages. The text refreshes every frame
 * while a transition into ModeView is at its Begin step, and also on IAP or persistence changes.
 * The enter/update/leave fade methods drive only the alpha of the color cached at start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ZoomInModeName : MenuEntity
{
	public string unlockableText = "You can now unlock this mode";
	public string lockedText = "To unlock, achieve a score of:";
	public string buyText = "This mode is available in Full Version";

	private Text text;
	private Color initialColor;
	private CEGameState gameState;

	/// <summary>
	/// Writes alpha into the cached start color, so RGB stays as authored and only transparency
	/// changes.
	/// </summary>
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
		// On other frames the last text stays as it was.
		if (gameState != null &&
			gameState.transitionStep == GameStateTransitionStep.Begin &&
			gameState.nextState == GameState.ModeView)
		{
			updateText();
		}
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

	private void updateText()
	{
		// Without a menu event there is no focused mode, so the text is left unchanged.
		if (menuEvent == null)
		{
			return;
		}

		if (areWeInBeta || isModeUnlocked(menuEvent.modeButton.mode))
		{
			text.text = menuEvent.modeButton.officialModeName;
		}
		else if (isModeUnlockable(menuEvent.modeButton.mode))
		{
			// A mode that is not accessible shows buyText whether it is unlockable or not.
			// Accessible modes show the unlockable or locked message.
			if (!isModeAccessible(menuEvent.modeButton.mode))
			{
				text.text = buyText;
			}
			else
			{
				text.text = unlockableText;
			}
		}
		else
		{
			if (!isModeAccessible(menuEvent.modeButton.mode))
			{
				text.text = buyText;
			}
			else
			{
				text.text = lockedText;
			}
		}
	}

	protected override void onIAPDataChanged()
	{
		base.onIAPDataChanged();
		updateText();
	}

	public void enterFadeIn()
	{
		alpha = 0;
	}

	/// <summary>
	/// Fade in eases in (t 0.5 gives alpha 0.125), and fade out eases out (t 0.5 gives alpha 0.125
	/// as well).
	/// </summary>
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
