using UnityEngine;

/// <summary>
/// Moves a score label from the session score to the mode best, then on to the total score. Each
/// hop fades in and out. Timing uses unscaled time, so the animation still plays when
/// Time.timeScale is zero.
/// </summary>
public class TravelText : GUIObject
{
	public RectTransform scoreTransform;
	public RectTransform modeBestTransform;
	public RectTransform yourTotalTransform;
	
	// delay before travel from score -> mode best, and then mode best -> total score
	public float delayBeforeTravel = 1;
	
	// duration of travel from one position to another
	public float travelDuration = 0.5f;
	
	private enum State
	{
		None = 0,
		Idle,
		ScoreToBestDelay,
		ScoreToBest,
		BestToTotalDelay,
		BestToTotal,
		Disappear,
		Max
	};
	
	private float alpha
	{
		get { return this.textLabel.color.a; }
		set {
			Color c = this.textLabel.color;
			c.a = value;
			this.textLabel.color = c;
		}
	}
		
	private State _state;
	private State _nextState;
	private float timeInState;
	
	// ***** property for managing state
	
	private State state
	{
		get { return this._state; }
		// Only records the request. The switch, with its leave and enter calls, happens at the
		// start of the next Update, so a state changes at most once per frame.
		set { this._nextState = value; }
	}
	
	// ***** GUIObject functions
	
	protected override void Start()
	{
		base.Start();
		
		// start in idle state
		this.state = State.Idle;
	}
	
	// ***** MonoBehaviour functions
	
	private void Update()
	{
		this.timeInState += Time.unscaledDeltaTime;
		
		// handle state transitions
		if (this._nextState != this._state) {
			this.leaveState(this._state);
			this.enterState(this._nextState);
			this._state = this._nextState;
			this.timeInState = 0;
		}
		
		// state update function
		this.updateState(this._state);
	}
	
	// ***** internal functions

	protected override void onGameSessionOver()
	{
		base.onGameSessionOver();
		
		// only allow animation if there's a valid mode data object (and mode score)
		if (this.modeData == null) {
			this.state = State.Idle;
		} else {		
			if (this.modeData.achievedNewScore) {
				this.state = State.ScoreToBestDelay;
			} else {
				this.state = State.Idle;
			}
		}
	}
	
	// ***** Idle state
	
	private void enterIdle()
	{
		// hide the visual stuff!
		this.alpha = 0;
		// leaveIdle turns the label back on, so every animated state starts with it enabled.
		this.textLabel.enabled = false;	
	}
	
	private void updateIdle()
	{
	}
	
	private void leaveIdle()
	{
		this.textLabel.enabled = true;
	}
		
	// ***** ScoreToBestDelay
	
	// helper function to fade text in and out over the buration of travel
	private float sineFade(float t, float duration)
	{
		// Rises from 0 to 1 at half the duration and falls back to 0 at the end. The clamp holds
		// it at 0 past the end. With duration 0.5, t = 0.125 gives sin(pi/4), about 0.707.
		return Mathf.Sin(Mathf.Clamp(t / duration, 0, 1) * Mathf.PI);
	}
	
	private void enterScoreToBestDelay()
	{
	}
	
	private void updateScoreToBestDelay()
	{
		// handle delay then start moving
		if (this.timeInState > this.delayBeforeTravel) {
			this.state = State.ScoreToBest;
		}

	}
	
	private void leaveScoreToBestDelay()
	{
	}
	
	// ***** ScoreToBest
	
	private void enterScoreToBest()
	{
		// update display
		if (this.modeData != null) {
			this.textLabel.text = "" + this.modeData.score;
		} else {
			this.textLabel.text = "---";
		}
				
		this.alpha = 1;	
		this.rectTransform.anchoredPosition = this.scoreTransform.anchoredPosition;		
	}
	
	private void updateScoreToBest()
	{
		float t = this.sineFade(this.timeInState, this.travelDuration);
		float flip = t;
		this.alpha = t;
		
		// The first half uses flip = t (0 to 1) and the second half uses 2 - t (1 to 2), so flip /
		// 2 runs steadily from 0 to 1. At a quarter of the duration the lerp is about 0.354; at
		// three quarters it is about 0.646.
		if (this.timeInState >= this.travelDuration / 2) {
			flip = 2 - t;
		}
		
		// update state
		if (this.timeInState >= this.travelDuration) {
			this.state = State.BestToTotalDelay;
		}

		// special lerp to go up and over to other position
		this.rectTransform.anchoredPosition = Vector3.Lerp(this.scoreTransform.anchoredPosition, this.modeBestTransform.anchoredPosition, flip / 2);
	}
	
	private void leaveScoreToBest()
	{
		this.alpha = 0;
		
		// Snap to the exact target and hide, so the next hop starts from the mode best position.
		this.rectTransform.anchoredPosition = this.modeBestTransform.anchoredPosition;
		
		// notify others that we travelled there
		this.postEvent(new CERackup(CERackup.Type.TravelTextReachedBestScore));
	}
	
	// ***** BestToTotalDelay
	
	private void enterBestToTotalDelay()
	{
	}
	
	private void updateBestToTotalDelay()
	{
		// handle delay then start moving
		if (this.timeInState > this.delayBeforeTravel) {
			this.state = State.BestToTotal;
		}

	}
	
	private void leaveBestToTotalDelay()
	{
	}
	
	// ***** BestToTotal
	
	private void enterBestToTotal()
	{
		// Starts invisible; updateBestToTotal fades it in.
		this.alpha = 0;
		
		// update to show total score
		if (this.persistenceData == null || this.modeData == null) {
			this.textLabel.text = "---";
			return;
		}
		
		if (this.modeData.achievedNewScore) {
			// Shows only the gain over the previous best, e.g. a score of 1200 over an old best of
			// 900 shows "+300".
			int adjustment = this.modeData.score - this.modeData.oldBestScore;
			this.textLabel.text = "+" + adjustment;
		} else {
			this.textLabel.text = "+" + this.persistenceData.totalScore;
		}		
		
		// special case for score to best to total transition
		this.rectTransform.anchoredPosition = this.modeBestTransform.anchoredPosition;
	}
	
	private void updateBestToTotal()
	{
		float t = this.sineFade(this.timeInState, this.travelDuration);
		float flip = t;
		this.alpha = t;
		
		if (this.timeInState >= this.travelDuration / 2) {
			flip = 2 - t;
		}
		
		// update state
		if (this.timeInState >= this.travelDuration) {
			this.state = State.Disappear;
		}
		
		// special lerp to go up and over to other position
		this.rectTransform.anchoredPosition = Vector3.Lerp(this.modeBestTransform.anchoredPosition, this.yourTotalTransform.anchoredPosition, flip / 2);
	}
	
	private void leaveBestToTotal()
	{
		this.alpha = 0;
		
		this.rectTransform.anchoredPosition = this.yourTotalTransform.anchoredPosition;
		
		// notify others that we travelled there
		this.postEvent(new CERackup(CERackup.Type.TravelTextReachedYourTotal));		
	}
	
	// ***** Disappear
	
	private void enterDisappear()
	{
	}
	
	private void updateDisappear()
	{
	}
	
	private void leaveDisappear()
	{
	}

	// ***** state management

	private void enterState(State s)
	{
		switch (s) {
		case State.Idle:
			this.enterIdle();
			break;
		case State.ScoreToBestDelay:
			this.enterScoreToBestDelay();
			break;
		case State.ScoreToBest:
			this.enterScoreToBest();
			break;
		case State.BestToTotalDelay:
			this.enterBestToTotalDelay();
			break;
		case State.BestToTotal:
			this.enterBestToTotal();
			break;
		case State.Disappear:
			this.enterDisappear();
			break;
		}
	}
	
	private void updateState(State s)
	{
		switch (s) {
		case State.Idle:
			this.updateIdle();
			break;
		case State.ScoreToBestDelay:
			this.updateScoreToBestDelay();
			break;
		case State.ScoreToBest:
			this.updateScoreToBest();
			break;
		case State.BestToTotalDelay:
			this.updateBestToTotalDelay();
			break;
		case State.BestToTotal:
			this.updateBestToTotal();
			break;
		case State.Disappear:
			this.updateDisappear();
			break;
		}
	}
	
	private void leaveState(State s)
	{
		switch (s) {
		case State.Idle:
			this.leaveIdle();
			break;
		case State.ScoreToBestDelay:
			this.leaveScoreToBestDelay();
			break;
		case State.ScoreToBest:
			this.leaveScoreToBest();
			break;
		case State.BestToTotalDelay:
			this.leaveBestToTotalDelay();
			break;
		case State.BestToTotal:
			this.leaveBestToTotal();
			break;
		case State.Disappear:
			this.leaveDisappear();
			break;
		}
	}
}
