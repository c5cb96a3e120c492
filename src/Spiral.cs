/*
 * Grows a visible window along a spiral parameter from 0 to 1 and pushes the window's start and
 * stop values into the material every frame. Child segments read spiralStart and spiralStop,
 * resize themselves, and report candidate head and tail positions. The spiral keeps the furthest
 * head and the earliest tail. When the window's start passes 1 the spiral dies, and its ends then
 * collapse toward their midpoint.
 */
using UnityEngine;

public class Spiral : Spawnable
{
	float _textureScroll;
	float textureScroll
	{
		get
		{
			return _textureScroll;
		}
		set
		{
			// The material is only updated once the value has moved more than 0.01 from what it holds.
			if (Mathf.Abs(renderer.material.GetFloat("_ScrollValue") - value) > 0.01f)
			{
				renderer.material.SetFloat("_ScrollValue", value);
			}
			
			_textureScroll = value;
		}
	}
	
	public float textureScrollSpeed = 1;
	public float rotationSpeed = 1;
	public float spiralGrowSpeed = 1 / 100.0f;		// full spiral in 100 seconds
	public float activeSegmentSize = 0.1f;
	
	//-------------------------------------------------------
	public float spiralStart
	{
		get;
		private set;
	}
	
	public float spiralStop
	{
		get;
		private set;
	}
	
	public override MechanicType type
	{
		get
		{
			return MechanicType.Spiral;
		}
	}
	
	//-------------------------------------------------------
	float headSpiralParam = float.MinValue;
	/// <summary>
	/// Accepts a position only when it comes from a segment further along than any already seen.
	/// The comparison value is reset every frame in Update, so the reports from each frame compete
	/// afresh.
	/// </summary>
	public void setHeadPosition(Vector3 position, float spiralParam)
	{
		if (spiralParam > headSpiralParam)
		{
			headSpiralParam = spiralParam;
			head.transform.position = position;
		}
	}
	
	float tailSpiralParam = float.MaxValue;
	/// <summary>
	/// Mirrors setHeadPosition: the segment with the lowest start value wins the tail.
	/// </summary>
	public void setTailPosition(Vector3 position, float spiralParam)
	{
		if (spiralParam < tailSpiralParam)
		{
			tailSpiralParam = spiralParam;
			tail.transform.position = position;
		}
	}
	
	//-------------------------------------------------------
	Transform head;
	Transform tail;
	
	ParticleSystem [] particleSystems;
	
	//-------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake();
	}
	
	protected override void Start ()
	{
		base.Start();
		
		head = transform.Find("Head");
		
		if (head == null)
		{
			Debug.LogError("Failed to find spiral head transform");
			Debug.Break();
		}
		
		tail = transform.Find("Tail");
		
		if (tail == null)
		{
			Debug.LogError("Failed to find spiral tail transform");
			Debug.Break();
		}
		
		particleSystems = GetComponentsInChildren<ParticleSystem>();
		
		// The field starts true, and this setter pushes false to every particle system found, so
		// emission stays off until enterSpawn.
		particlesEnabled = false;
	}
	
	bool _particlesEnabled = true;
	/// <summary>
	/// The setter applies the value to each cached particle system. Before Start it only stores the
	/// flag.
	/// </summary>
	bool particlesEnabled
	{
		get
		{
			return _particlesEnabled;
		}
		set
		{
			_particlesEnabled = value;
			
			if (particleSystems != null)
			{
				foreach (ParticleSystem particleSystem in particleSystems)
				{
					particleSystem.enableEmission = value;
				}
			}
		}
	}
	
	float materialStart
	{
		get
		{
			return renderer.material.GetFloat("_Start");
		}
		set
		{
			renderer.material.SetFloat("_Start", value);
		}
	}
	
	float materialStop
	{
		get
		{
			return renderer.material.GetFloat("_Stop");
		}
		set
		{
			renderer.material.SetFloat("_Stop", value);
		}
	}
	
	
	//-------------------------------------------------------
	protected override void enterPrespawn()
	{
		base.enterPrespawn();
		
		enableMeshes = false;
		
		// Taking the absolute value first means the random sign flip does not build up across
		// respawns.
		rotationSpeed = Mathf.Abs(rotationSpeed);
		if (RandomSelector.select(50.0f))
		{
			rotationSpeed *= -1;
		}
		
		playSpecialFX(SpecialFXType.SpiralPreSpawn);
		
		if (head != null)
		{
			head.transform.localPosition = Vector3.zero;
		}
		
		if (tail != null)
		{
			tail.transform.localPosition = Vector3.zero;
		}
		
		// Clears the head and tail competition so the first segment reports after a respawn are
		// accepted.
		headSpiralParam = float.MinValue;
		tailSpiralParam = float.MaxValue;
		
		spiralStart = 0;
		spiralStop = 0;
	}
	
	protected override void enterSpawn()
	{
		base.enterSpawn();

		enableMeshes = true;
		particlesEnabled = true;
	}

	//-------------------------------------------------------
	protected override void updateAlive()
	{
		base.updateAlive();
		
		// The stop end grows by spiralGrowSpeed per second.
		spiralStop = spiralStop + spiralGrowSpeed * Time.deltaTime;
		
		// The start trails the stop by activeSegmentSize, floored at 0. With 0.01/s growth and a
		// 0.1 window, stop reaches 1 at 100 s and start reaches 1 at 110 s.
		spiralStart = Mathf.Max(0, spiralStop - activeSegmentSize);
		
		occupyAwareness(head.position, 5);
		
		// Dies only once the trailing end passes 1, so the visible window has fully run off the
		// end of the spiral.
		if (spiralStart >= 1)
		{
			spawnState = SpawnState.Dying;
		}
	}
	
	//-------------------------------------------------------
	float spiralMidPoint;
	float spiralStartAtDeath;
	float spiralStopAtDeath;
	protected override void enterDying()
	{
		base.enterDying();
		
		// The ends at death and their midpoint are stored so updateDying can interpolate from
		// fixed values.
		spiralMidPoint = (spiralStart + spiralStop) * 0.5f;
		spiralStartAtDeath = spiralStart;
		spiralStopAtDeath = spiralStop;
		particlesEnabled = false;
		
		playSpecialFX(SpecialFXType.SpiralDied, tail.position);
	}
	
	protected override void updateDying()
	{
		base.updateDying();

		// Both ends converge on the stored midpoint, shrinking the visible window to nothing from
		// both sides.
		spiralStart = Mathf.Lerp(spiralStartAtDeath, spiralMidPoint, spawnStateCompletionRatio);
		spiralStop =  Mathf.Lerp(spiralStopAtDeath, spiralMidPoint, spawnStateCompletionRatio);
	}
	
	//-------------------------------------------------------
	protected override void enterDead()
	{
		base.enterDead();
	}
	
	//-------------------------------------------------------
	protected override void Update()
	{
		base.Update();
		
		// Resets the head and tail competition each frame.
		headSpiralParam = float.MinValue;
		tailSpiralParam = float.MaxValue;

		materialStart = spiralStart;
		materialStop = spiralStop;
		
		Vector3 euler = transform.eulerAngles;
		euler.z += rotationSpeed * Time.deltaTime;
		transform.eulerAngles = euler;
		
		// The modulo wraps the scroll into the 0 to 1 range so it does not grow without bound.
		textureScroll = (textureScroll + textureScrollSpeed * Time.smoothDeltaTime) % 1.0f;
	}

}
