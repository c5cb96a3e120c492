using UnityEngine;

public class Envelope
{
	public float[] values;

	public Envelope()
	{
	}

	public float sample(float t)
	{
		// Needs a non-empty values array; t outside 0..1 returns the end values.
		if (t <= 0.0f) return values[0];
		if (t >= 1.0f) return values[values.Length-1];
		// Example: four values and t = 0.6 gives v = 1.8, blending values[1] and values[2] at 0.8
		// with a cosine ease.
		float v = t * (values.Length - 1);
		int i = (int)v;
		t = v - i;
		
		int i1 = i+1;
		if(i1 >= values.Length)
			i1 = values.Length - 1;

		// Cosine easing maps 0..1 to 0..1 with zero slope at both ends, so segments join smoothly.
		float cosT = (1.0f - Mathf.Cos (t * Mathf.PI))/2.0f;
		return values[i]*(1.0f-cosT) + values[i1] * cosT;
	}
}
