/*
 * Adds nothing to MessageBehaviour; Awake and Start only call the base.
 */
using UnityEngine;

public class OffscreenParticle : MessageBehaviour
{
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}
}
