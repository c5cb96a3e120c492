using UnityEngine;

/// <summary>
/// Scrolls the background texture opposite to the object's world position for a parallax look.
/// </summary>
public class TutorialBackground : MonoBehaviour
{
	public float scrollScale = 1.0f;
	
	Vector2 initialOffset;
	
	
	#region Monobehaviour messages
	// Use this for initialization
	void Start ()
	{
		initialOffset = renderer.material.GetTextureOffset("_MainTex");
	}
	#endregion

	Vector2 posxy {
		get {
			return new Vector2(transform.position.x, transform.position.y);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Moving right 1 unit with scale 1 shifts the offset by -1 on x.
		renderer.material.SetTextureOffset("_MainTex", initialOffset-posxy*scrollScale);
	}
}
