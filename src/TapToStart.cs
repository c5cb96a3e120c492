/*
 * Pulses an image's alpha as a sine wave at bpm beats per minute. The object is shown or hidden to
 * match each CEStartScreen event's enable flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToStart : GameEntity
{
	public Image image;
	public float bpm = 40.0f;
	
	float hertz { get { return bpm / 60.0f; } }
	float lastEnableTime;
	
	#region Monobehaviour messages
	protected override void Start ()
	{
		base.Start ();
		
		registerEventListeners();
		
		lastEnableTime	= Time.time;
		
		gameObject.SetActive(false);
	}
	#endregion
	
	#region Convex Messenger
	void registerEventListeners()
	{
		registerEventListener(typeof(CEStartScreen), startScreenEventListener, false);
	}
	
	void startScreenEventListener (ConvexEvent e)
	{
		CEStartScreen startScreenEvent = e as CEStartScreen;
		
		gameObject.SetActive(startScreenEvent.enable);
		
		if(startScreenEvent.enable) {
			// Restarting the clock on enable makes each pulse begin at alpha 0.5 and rising.
			lastEnableTime	= Time.time;
		}
	}
	#endregion

	void Update()
	{
		Color tmp		= image.color;
		// At the default 40 bpm, hertz is about 0.667, so one full fade cycle takes 1.5 seconds.
		tmp.a			= Mathf.Clamp01(Mathf.Sin(2.0f*Mathf.PI*hertz * (Time.time - lastEnableTime))*0.5f + 0.5f);
		image.color		= tmp;
	}
}
