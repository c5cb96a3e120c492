using UnityEngine;

public class TapToRetry : ControllerBase
{
	/// <summary>
	/// Static so it survives level loads; empty means tapping does nothing.
	/// </summary>
	public static string levelToLoad = string.Empty;
	
	#region Monobehaviour messages
	protected override void Start ()
	{
		base.Start ();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();

		// GetMouseButtonDown is true only in the frame the button goes down, so a tap loads once.
		if(Input.GetMouseButtonDown(0) && levelToLoad != string.Empty) {
			Application.LoadLevel(levelToLoad);
			
			postEvent(new CEGameEvent(CEGameEvent.Type.Reset));
		}
	}
	#endregion
}
