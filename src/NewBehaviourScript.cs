/*
 * Forwards Awake and Start to MessageBehaviour and adds no behaviour of its own.
 */
using UnityEngine;

public class NewBehaviourScript : MessageBehaviour
{
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}
}
