/*
 * Base for special effects; reset does nothing here and lets subclasses apply a CESpecialFX event.
 */
using UnityEngine;

public class SpecialEffectController : MessageBehaviour
{
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}
	
	#region Public API
	public virtual void reset(CESpecialFX specialFXEvent) {}
	#endregion
}
