/*
 * Slides a door vertically between its Start position and that position shifted by displacement on
 * y. Opening moves it from start to end and closing from end to start. Each direction is an
 * enter/update/leave triple in which update lerps by t and leave snaps to the end point.
 */
using UnityEngine;

public class IntroDoor : GameEntity
{
	public float displacement = 0.0f;
	
	Vector3 startPosition;
	Vector3 endPosition;

	#region Monobehaviour messages
	protected override void Start ()
	{
		base.Start ();
		
		startPosition		= transform.position;
		endPosition			= startPosition;
		endPosition.y		+= displacement;
	}
	#endregion

	#region Public API
	public void enterOpen()
	{
		transform.position	= startPosition;
	}
	
	public void updateOpen(float t)
	{
		transform.position	= Vector3.Lerp(startPosition, endPosition, t);
	}
	
	public void leaveOpen()
	{
		transform.position	= endPosition;
	}
	
	public void enterClose()
	{
		transform.position	= endPosition;
	}
	
	public void updateClose(float t)
	{
		transform.position	= Vector3.Lerp(endPosition, startPosition, t);
	}

	public void leaveClose()
	{
		transform.position	= startPosition;
	}
	#endregion
}
