/*
 * Pulses a glow value into its material's _GlowAmount property every frame.
 */
using UnityEngine;

public class Spike : MessageBehaviour
{
	public float glowSpeed = 1.0f;

	private float _glowAmount = 0.0f;
	private float glowAmount
	{
		get { return _glowAmount; }
		set { _glowAmount = value; renderer.material.SetFloat("_GlowAmount", _glowAmount); }
	}
	
	#region Overrided Methods
	protected override void Awake() {
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
	}
	
	void Update () {
		// Negative sine values are clamped, so the glow is off for half of each cycle, about π
		// seconds when glowSpeed is 1.
		glowAmount = Mathf.Clamp(Mathf.Sin(Time.time * glowSpeed), 0.0f, 1.0f);
	}
	#endregion
}
