/*
 * Makes one collider segment follow part of a parent Spiral. The segment owns the range from
 * startValue to stopValue of the spiral parameter. Each frame it turns its box collider on only
 * while the spiral's visible window overlaps that range. It then scales and shifts itself to cover
 * just the overlap and reports its end points as head and tail candidates to the spiral.
 */
using UnityEngine;

public class SpiralSegment : MessageBehaviour
{
	public float startValue;
	public float stopValue = 1.0f;
	
	Spiral spiral;
	
	private BoxCollider2D boxCollider;
	
	Vector3 initialLocalPosition;
	float initialSize;
	
	//-------------------------------------------------------
	bool _colliderEnabled;
	/// <summary>
	/// Begin and end hooks fire only on real transitions, while the collider's enabled flag is
	/// written every time.
	/// </summary>
	bool colliderEnabled
	{
		get
		{
			return _colliderEnabled;
		}
		set
		{
			if (value != _colliderEnabled)
			{
				if (value)
				{
					onBeginCollisions();
				}
				else
				{
					onEndCollisions();
				}
			}
			
			_colliderEnabled = value;
			
			boxCollider.enabled = value;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		collider2D.enabled = false;
		
		spiral = transform.parent.GetComponent<Spiral>();
		
		if (spiral == null)
		{
			Debug.LogError("Failed to find parent spiral");
			Debug.Break();
		}
		
		boxCollider = GetComponent<BoxCollider2D>();
		
		if (boxCollider == null)
		{
			Debug.LogError("Failed to find a box collider 2D");
			Debug.Break();
		}
		
		// World-space width of the full segment, used later to turn range ratios into offsets.
		initialSize = boxCollider.size.x * transform.lossyScale.x;
		
		if (initialSize < 0.0001f)
		{
			Debug.LogError(name + " : X Size of box collider is invalid");
			Debug.Break();
		}
		
		// A zero-width range would make later ratio divisions meaningless, so it is reported at
		// start.
		if (Mathf.Abs(stopValue - startValue) < 0.0001f)
		{
			Debug.LogError(name + " : Invalid start stop range");
			Debug.Break();
		}
		
		initialLocalPosition = transform.localPosition;
	}

	void Update()
	{
		updateFromSpiral();
	}
	
	void updateFromSpiral()
	{
		bool isActive = true;
		
		// Inactive when both window ends lie before the range or both lie after it. Otherwise the
		// window overlaps the range.
		if (spiral.spiralStart < startValue &&
			spiral.spiralStop < startValue)
		{
			isActive = false;
		}
		
		if (spiral.spiralStart > stopValue &&
			spiral.spiralStop > stopValue)
		{
			isActive = false;
		}
	
		colliderEnabled = isActive;
		
		if (colliderEnabled)
		{
			updateSizeAndPosition();
		}
	}
	
	void updateSizeAndPosition()
	{
		// Rebuilt each frame from the parent, so the base position follows the spiral's rotation.
		Vector3 initialPosition = transform.parent.TransformPoint(initialLocalPosition);
		
		float clampedStart = Mathf.Max(startValue, spiral.spiralStart);
		float clampedStop = Mathf.Min(stopValue, spiral.spiralStop);
		
		if (Mathf.Abs(stopValue - startValue) < 0.0001f)
		{
			return;
		}
		
		float clampedRange = clampedStop - clampedStart;
		float fullRange = stopValue - startValue;
		// Fraction of the range that is covered. For a range of 0.2 to 0.4 and a window of 0.3 to
		// 0.5, the clamped range is 0.3 to 0.4, giving 0.1 / 0.2 = 0.5.
		float newBoundaryRatio = clampedRange / fullRange;
		
		Vector3 localScale = transform.localScale;
		// Sets the x scale directly to the ratio, so a local x scale of 1 is treated as full size.
		localScale.x = newBoundaryRatio;
		transform.localScale = localScale;
		
		float midSpiralPoint = (clampedStart + clampedStop) * 0.5f;
		
		float spiralRatio = (midSpiralPoint - startValue) / (stopValue - startValue);
		
		// The offset is measured from the segment centre. In the same example the midpoint 0.35
		// gives a ratio of 0.75, which shifts the segment 0.25 × initialSize along its right axis.
		float localOffset = (spiralRatio - 0.5f) * initialSize;
		Vector3 wsOffset = localOffset * transform.right;
		
		transform.position = initialPosition + wsOffset;
		
		
		float newBoxSize = newBoundaryRatio * initialSize;

		Vector3 headPosition = transform.position + transform.right * (0.5f * newBoxSize);
		Vector3 tailPosition = transform.position - transform.right * (0.5f * newBoxSize);
		
		// Reports its own range bounds rather than the clamped ones, so the spiral keeps the
		// segment with the highest stop value as head and the one with the lowest start value as
		// tail.
		spiral.setHeadPosition(headPosition, stopValue);
		spiral.setTailPosition(tailPosition, startValue);
	}
	
	//-------------------------------------------------------
	
	void onBeginCollisions()
	{
	}
	
	void onEndCollisions()
	{
		// Restores full size when the segment leaves the window, ready for its next overlap.
		transform.localScale = new Vector3(1, 1, 1);
	}
}
