/*
 * Same ring behaviour as TutorialCircle but driven by the EnableCircles2 event, and it posts the
 * same CyclosWentInsideCircle event, so listeners cannot tell the two apart.
 */
using UnityEngine;

public class TutorialCircle2 : TutorialObject {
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

    void updatePosition() {
        this.transform.position = this.cyclos.cyclosCenter + this.cyclosOffset;
    }

    protected override void onEnableCircles2() {
        base.onEnableCircles2();
        if (this.cyclos == null) {
            return;
        }

        // Unlike TutorialCircle, started is set only when a cyclos exists, so enabling without one
        // leaves the ring idle until EnableCircles2 arrives again.
        this.started = true;
        this.updatePosition();
        this.GetComponent<SpriteRenderer>().enabled = true;
    }

    protected override void onDisableCircles2() {
        base.onDisableCircles2();
    }

    protected override void Awake() {
        base.Awake();
    }

    void Update() {
        if (!this.started) {
            return;
        }
        if (this.cyclos == null) {
            return;
        }
        // Follows the cyclos only once it is more than 10 units away in the x-y plane.
        if (Vector2.Distance(this.cyclos.cyclosCenter, this.transform.position) > MAX_DISTANCE_TO_CYCLOS) {
            this.updatePosition();
        }
        // Entry is measured from the cyclos transform position, not cyclosCenter, and triggers
        // once.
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
            // Clamped so the last frame writes alpha 0 rather than a negative value.
            float f = Mathf.Clamp01(this.secondsRemaining / fadeDuration);
            this.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, f);
        }
    }
}
