using UnityEngine;

/// <summary>
/// Chance picks: select(25.0f) is true about one time in four.
/// </summary>
public static class RandomSelector
{
	public static bool select(float percent)
	{
		return Random.value * 100.0f < percent;
	}
}
