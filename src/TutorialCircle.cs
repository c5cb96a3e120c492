/*
 * A ring placed at an offset from the cyclos once circles are enabled; it follows when the cyclos
 * strays too far, reports the first time the cyclos enters its radius, then fades over a second
 * and deactivates itself.
 */
using UnityEngine;

public class TutorialCircle : TutorialObject {
    const float MAX_DISTANCE_TO_CYCLOS = 10;
    const float fadeDuration = 1f;
    public Vector3 cyclosOffset;

    bool started;
    bool inside;

    public float radius = 4f;
    float secondsRemaining = fadeDuration;

    protected override void Start() {
        base.Start();
    }

    protected override void onEnableCircles() {
        base.onEnableCircles();

        // Set before the null check, so Update runs but returns early while there is no cyclos.
        this.started = true;

        if (this.cyclos == null) {
            return;
        }

        this.updatePosition();
        this.GetComponent<SpriteRenderer>().enabled = true;
    }

    protected override void onDisableCircles() {
        base.onDisableCircles();
    }

    protected override void Awake() {
        base.Awake();
    }

    void updatePosition() {
        this.transform.position = this.cyclos.cyclosCenter + this.cyclosOffset;
    }

    void Update() {
        if (!this.started) {
            return;
        }
        if (this.cyclos == null) {
            return;
        }
        // Re-anchors only past 10 units, so small moves let the cyclos approach the ring; Vector2
        // distance ignores z.
        if (Vector2.Distance(this.cyclos.cyclosCenter, this.transform.position) > MAX_DISTANCE_TO_CYCLOS) {
            this.updatePosition();
        }
        // The inside flag makes the event fire once per circle.
        if (Vector2.Distance(this.cyclos.transform.position, this.transform.position) <= this.radius
            && this.inside == false) {
            this.inside = true;
            this.secondsRemaining = fadeDuration;
            postEvent(new CETutorial(CETutorial.Type.CyclosWentInsideCircle));
        }
        if (this.inside) {
            this.secondsRemaining -= Time.deltaTime;
            if (this.secondsRemaining <= 0f) {
                this.gameObject.SetActive(false);
            }
            // Alpha tracks remaining time: 0.25 s after entry it is 0.75.
            float f = Mathf.Clamp01(this.secondsRemaining / fadeDuration);
            this.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, f);
        }
    }
}
