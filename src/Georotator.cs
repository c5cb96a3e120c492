/*
 * Spins the object by accumulating Euler angles at per-axis rates scaled by overallSpeed, then
 * rebuilds its rotation each frame.
 */
using UnityEngine;

public class Georotator : MenuEntity
{
	public float rotationX = 1.0f;
	public float rotationY = 1.0f;
	public float rotationZ = 1.0f;
	public float overallSpeed = 1.0f;
	
	Vector3 euler = Vector3.zero;
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	// Update is called once per frame
	void Update ()
	{
		// The rates are degrees per second, because Quaternion.Euler takes degrees.
		euler					+= new Vector3(rotationX, rotationY, rotationZ) * Time.deltaTime * overallSpeed;
		transform.rotation		= Quaternion.Euler(euler);
	}
	#endregion
}
