/*
 * Drives a backdrop Image's alpha between zero and the alpha it had at Start, through enter,
 * update and leave hooks for a fade-in and a fade-out; Start must run first, because it caches the
 * image and its color.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsBackdropComponent : MonoBehaviour {
  private Image image;
  private Color color;
  private float initialAlpha;

  void Start() {
    image = GetComponent<Image>();
    if (image == null) {
      Debug.LogError("Could not find backdrop image");
    }
    color = image.color;
    initialAlpha = color.a;
  }

    public void enterFadeIn() {
        color.a = 0.0f;
        image.color = color;
    }

    /// <summary>
    /// Alpha rises linearly, so t = 0.5 gives half of initialAlpha.
    /// </summary>
    public void updateFadeIn(float t) {
        color.a = initialAlpha * t;
        image.color = color;
    }

    public void leaveFadeIn() {
        color.a = initialAlpha;
        image.color = color;
    }

    public void enterFadeOut() {
        color.a = initialAlpha;
        image.color = color;
    }

    public void updateFadeOut(float t) {
        // Alpha falls along a cube curve, so t = 0.5 gives initialAlpha * 0.125.
        color.a = initialAlpha * Mathf.Pow(1.0f - t, 3.0f);
        image.color = color;
    }

    public void leaveFadeOut() {
        color.a = 0.0f;
        image.color = color;
    }
}
