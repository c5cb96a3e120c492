using UnityEngine;

/// <summary>
/// The level rectangle from min to max. A positive padding shrinks it, a negative one enlarges it.
/// </summary>
public class CELevelBounds : ConvexEvent
{
	public bool valid;
	public string error = string.Empty;
	public Vector3 min;
	public Vector3 max;

	public Vector3 center
	{
		get { return (min + max) * 0.5f; }
	}

	/// <summary>
	/// Half the diagonal: a circle of this radius around the center encloses the whole level.
	/// </summary>
	public float range
	{
		get { return 0.5f * new Vector2(max.x - min.x, max.y - min.y).magnitude; }
	}

	public bool contains(Vector3 position, float padding = 0.0f)
	{
		return position.x >= min.x + padding && position.x <= max.x - padding &&
			position.y >= min.y + padding && position.y <= max.y - padding;
	}

	/// <summary>
	/// Distance from the position to the nearest point of the rectangle; 0 inside it.
	/// </summary>
	public float distanceFromBounds(Vector3 position)
	{
		float dx = Mathf.Max(Mathf.Max(min.x - position.x, position.x - max.x), 0.0f);
		float dy = Mathf.Max(Mathf.Max(min.y - position.y, position.y - max.y), 0.0f);
		return Mathf.Sqrt(dx * dx + dy * dy);
	}

	public Vector3 getRandomPosition(float padding)
	{
		return new Vector3(Random.Range(min.x + padding, max.x - padding), Random.Range(min.y + padding, max.y - padding), 0.0f);
	}
}
