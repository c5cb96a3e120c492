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

		// GetMouseButton holds true each frame the button is down.
		if(Input.GetMouseButton(0) && levelToLoad != string.Empty) {
			Application.LoadLevel(levelToLoad);
			
			postEvent(new CEGameEvent(CEGameEvent.Type.Reset));
		}
	}
	#endregion
}
