/*
 * Tints an image toward scrollingColor while the scroll content moves and eases it back to its
 * starting color once the content is still.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndicator : MonoBehaviour
{
	public Image image;
	public ScrollRect scrollRect;
	public Color scrollingColor;
	private Color initialColor;
	
	private float position;
	private Color currentColor;
	public float interpolateSpeed2 = 10;
	public float dragThreshold = 0.1f;
	
	// ***** MonoBehaviour functions
	
	private void Start()
	{
		this.initialColor = this.image.color;
		this.currentColor = this.initialColor;
		this.position = this.scrollRect.content.transform.position.y;
	}
	
	private void Update()
	{
		if (this.image == null) {
			return;
		}
		
		// Movement is the change in the content's world y since the previous frame; a change above
		// dragThreshold selects scrollingColor.
		float dif = Mathf.Abs(this.scrollRect.content.transform.position.y - this.position);
		this.position = this.scrollRect.content.transform.position.y;
		
		Color targetColor = this.initialColor;
		
		if (dif > this.dragThreshold) {
			targetColor = this.scrollingColor;
		}
		
		// Lerp by speed times unscaled frame time closes a share of the gap each frame and keeps
		// working at time scale zero; at 10 and 0.016 s it covers about 16%.
		this.currentColor = Color.Lerp(this.currentColor, targetColor, this.interpolateSpeed2 * Time.unscaledDeltaTime);

		this.image.color = this.currentColor;
	}
}
