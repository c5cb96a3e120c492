/*
 * Unlocks when the player bounces into all four corners of the level bounds in one run that starts
 * at a top corner. Each bounce must follow the last within a time limit scaled by the player's
 * period.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

public class AchievementJudgeUBounce : AchievementJudge {
	private const int topLeft = 0;
	private const int topRight = 1;
	private const int bottomRight = 2;
	private const int bottomLeft = 3;

	// corners: TL, TR, BR, BL
	private bool[] corners = new bool[4];

	private bool startedUBounce;

	private int lastVisitedCorner = -1;
	private float lastBounceTime;

	public float bounceSensitivity = 1.0f;

	public float cornerSensitivity = 0.1f;

	/// <summary>
	/// Uses a plain multiple of the player's period. With period 2 and sensitivity 1, bounces may
	/// be up to 2 s apart. Without a player object, the raw value is used as seconds.
	/// </summary>
	private float absoluteBounceSensitivity {
		get {
			if(cyclos == null) {
				return bounceSensitivity;
			}

			return cyclos.period * bounceSensitivity;
		}
	}

	void reset() {
		corners[topLeft] = corners[topRight] = corners[bottomRight] = corners[bottomLeft] = false;
		startedUBounce = false;
		lastVisitedCorner = -1;
		lastBounceTime = 0.0f;
	}

	protected override void judgeBounce (Vector3 bouncePosition)
	{
		base.judgeBounce (bouncePosition);

		var corner = checkCorner(bouncePosition);

		// Going straight across between the two top corners clears the run. The current corner,
		// being a top one, then starts a new run below.
		if((corner == topLeft && lastVisitedCorner == topRight)
		   || (corner == topRight && lastVisitedCorner == topLeft)) {
			reset();
		}

		if(startedUBounce) {
			// A gap longer than the limit abandons the run before this bounce is counted.
			if(Time.time - lastBounceTime > absoluteBounceSensitivity) {
				reset();
			}
		}

		if(!startedUBounce) {
			if(corner == topLeft || corner == topRight) {
				startedUBounce = true;
			}
		}

		if(startedUBounce) {
			// Bounces away from any corner (-1) keep the run alive and refresh the time, but mark
			// nothing.
			if(corner >= 0) {
				corners[corner] = true;
				lastVisitedCorner = corner;
			}
			lastBounceTime = Time.time;

			if(corners[topLeft] && corners[topRight] && corners[bottomRight] && corners[bottomLeft]) {
				unlock();
			}
		}
	}

	/// <summary>
	/// Returns the index of the corner within the radius of the bounce, or -1. The radius is
	/// cornerSensitivity times the smaller side of the bounds. Bounds 40 by 20 with 0.1 give a
	/// radius of 2.
	/// </summary>
	int checkCorner(Vector3 position) {
		if(levelBounds == null || !levelBounds.valid) {
			return -1;
		}

		// Depth is ignored, and distances are measured in x and y only.
		position.z = 0.0f;

		var delta = levelBounds.max - levelBounds.min;
		delta.x = Mathf.Abs(delta.x);
		delta.y = Mathf.Abs(delta.y);
		delta *= cornerSensitivity;
		delta.z = 0.0f;
		var deltaMin = Mathf.Min(delta.x, delta.y);

		if(Vector3.Distance(position, new Vector3(levelBounds.min.x, levelBounds.max.y)) <= deltaMin) {
			return topLeft;
		}

		if(Vector3.Distance(position, new Vector3(levelBounds.max.x, levelBounds.max.y)) <= deltaMin) {
			return topRight;
		}

		if(Vector3.Distance(position, new Vector3(levelBounds.min.x, levelBounds.min.y)) <= deltaMin) {
			return bottomLeft;
		}

		if(Vector3.Distance(position, new Vector3(levelBounds.max.x, levelBounds.min.y)) <= deltaMin) {
			return bottomRight;
		}

		return -1;
	}
}
