/*
 * Holds a center flag and a point value for one ball of a string.
 */
using UnityEngine;

public class StringBall : MessageBehaviour
{
	public bool center;
	public int points = 10;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}
}
