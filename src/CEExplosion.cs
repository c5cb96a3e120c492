using UnityEngine;

/// <summary>
/// An explosion pushing things away from position with the given magnitude for duration seconds
/// from startTime. The push falls off with the square of the distance.
/// </summary>
public class CEExplosion : ConvexEvent
{
	public Vector3 position;
	public float magnitude;
	public float duration;
	public float startTime;

	public bool hasEnded
	{
		get { return Time.time > startTime + duration; }
	}

	public Vector2 getForce(Vector3 at)
	{
		Vector2 away = new Vector2(at.x - position.x, at.y - position.y);
		float distance = away.magnitude;
		if (distance <= 0.0f)
			return Vector2.zero;

		return away / distance * (magnitude / (1.0f + distance * distance));
	}
}
