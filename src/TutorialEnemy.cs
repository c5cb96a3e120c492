/*
 * A practice target that stays hidden until EnableEnemies, sits at an offset from the cyclos,
 * follows it when more than 10 units away, and deactivates when reported killed or when enemies
 * are disabled.
 */
using UnityEngine;

public class TutorialEnemy : TutorialObject {
    const float MAX_DISTANCE_TO_CYCLOS = 10;
    public Vector3 cyclosOffset;

    bool started;

    protected override void Start() {
        base.Start();
        this.GetComponent<SpriteRenderer>().enabled = false;
    }

    protected override void onEnableEnemies() {
        base.onEnableEnemies();
        // Set even without a cyclos, so kills are recognised from this point on.
        this.started = true;
        if (this.cyclos == null) {
            return;
        }
        this.GetComponent<SpriteRenderer>().enabled = true;
        this.updatePosition();
    }

    void updatePosition() {
        if (this.cyclos == null) {
            return;
        }
        this.transform.position = this.cyclos.cyclosCenter + this.cyclosOffset;
    }

    protected override void onDisableEnemies() {
        base.onDisableEnemies();
        this.gameObject.SetActive(false);
    }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Runs before EnableEnemies too, so the hidden enemy already tracks the cyclos.
    /// </summary>
    void Update() {
        if (this.cyclos == null) {
            return;
        }
        if (Vector2.Distance(this.cyclos.cyclosCenter, this.transform.position) > MAX_DISTANCE_TO_CYCLOS) {
            this.updatePosition();
        }
    }

    protected override void onCyclosKilledEnemy(GameObject killedObject) {
        base.onCyclosKilledEnemy(killedObject);
        if (!this.started) {
            return;
        }
        // The kill event is broadcast to every enemy, so each checks whether it is the one killed.
        if (killedObject == this.gameObject) {
            this.playSpecialFX(SpecialFXType.TutorialDummy);
            this.gameObject.SetActive(false);
        }
    }

    public void onEnterCyclos() {
        this.updatePosition();
    }
}
