/*
 * Flashes a streak during the open transition by driving the alpha of its material's _MainColor,
 * and hides the renderer outside that transition; the close hooks do nothing.
 */
using UnityEngine;

public class IntroStreak : GameEntity
{
	public float delay = 0.1f;
	public float firstPeriod = 0.1f;
	public float secondPeriod = 0.3f;
	
	float alpha {
		get { return renderer.material.GetColor("_MainColor").a; }
		set {
			Color main		= renderer.material.GetColor("_MainColor");
			main.a			= value;
			renderer.material.SetColor("_MainColor", main);
		}
	}
	
	#region Monobehaviour messages
	protected override void Start ()
	{
		base.Start ();
		
		alpha					= 0.0f;
		renderer.enabled		= false;
	}
	#endregion

	#region Public API
	public void enterOpen()
	{
		renderer.enabled		= true;
	}
	
	public void updateOpen(float t)
	{
		if(t < delay) {
			alpha				= 0.0f;
		}
		else {
			// Example with the defaults: at t = 0.15 it is 0.05 into the first period, a ratio of
			// 0.5, giving alpha sin(pi/4) of about 0.71. At t = 0.4 it is 0.2 into the second
			// period, a ratio of about 0.67, giving alpha of about 0.26.
			t					-= delay;
			
			if(t < firstPeriod) {
				t				= Mathf.Clamp01(t / firstPeriod);
				alpha			= Mathf.Sin(t * Mathf.PI * 0.5f);
			}
			else {
				t				-= firstPeriod;
				t				= Mathf.Clamp01(t / secondPeriod);
				alpha			= Mathf.SmoothStep(1.0f, 0.0f, t);
			}
		}
	}
	
	public void leaveOpen()
	{
		renderer.enabled		= false;
	}
	
	public void enterClose()
	{
	}
	
	public void updateClose(float t)
	{
	}
	
	public void leaveClose()
	{
	}
	#endregion
}
