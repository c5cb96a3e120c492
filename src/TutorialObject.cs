/*
 * Base for tutorial scene objects: in Awake it subscribes to CETutorial events and routes each
 * event type to a virtual hook that does nothing by default. Subclasses override only the hooks
 * they need, and each override shown calls base first; bubble and killed-object payloads are
 * passed through from the event. Overriders of Awake must call base.Awake or the object receives
 * no tutorial events.
 */
using System;
using UnityEngine;

public class TutorialObject : GameEntity {
    protected override void Awake() {
        base.Awake();
        this.registerEventListeners();
    }

    void registerEventListeners() {
        this.registerEventListener(typeof(CETutorial), new Messenger.EventListener(this.tutorialEventListener));
    }

    void tutorialEventListener(ConvexEvent e) {
        // The cast relies on the listener being registered only for CETutorial.
        CETutorial tutorialEvent = (CETutorial)e;
        // Types without a case, such as DisableInput, reach no hook here.
        switch (tutorialEvent.type) {
            case CETutorial.Type.TutorialStart: this.onTutorialStart(); break;
            // Every tutorial object receives every bubble event, so hooks that care about one
            // bubble must compare it themselves.
            case CETutorial.Type.BubbleStart: this.onBubbleStart(tutorialEvent.bubble); break;
            case CETutorial.Type.BubbleEnd: this.onBubbleEnd(tutorialEvent.bubble); break;
            case CETutorial.Type.TutorialEnd: this.onTutorialEnd(); break;
            case CETutorial.Type.EnableCircles: this.onEnableCircles(); break;
            case CETutorial.Type.CyclosWentInsideCircle: this.onCyclosWentInsideCircle(); break;
            case CETutorial.Type.DisableCircles: this.onDisableCircles(); break;
            case CETutorial.Type.EnableCircles2: this.onEnableCircles2(); break;
            case CETutorial.Type.DisableCircles2: this.onDisableCircles2(); break;
            case CETutorial.Type.EnableEnemies: this.onEnableEnemies(); break;
            case CETutorial.Type.DisableEnemies: this.onDisableEnemies(); break;
            case CETutorial.Type.CyclosSwitched: this.onCyclosSwitched(); break;
            case CETutorial.Type.CyclosCollectedDot: this.onCyclosCollectedDot(); break;
            // tutorialEvent.gameObject carries the killed object.
            case CETutorial.Type.CyclosKilledEnemy: this.onCyclosKilledEnemy(tutorialEvent.gameObject); break;
        }
    }

    protected virtual void onTutorialStart() {
    }

    protected virtual void onTutorialEnd() {
    }

    protected virtual void onBubbleStart(TutorialBubble bubble) {
    }

    protected virtual void onBubbleEnd(TutorialBubble bubble) {
    }

    protected virtual void onEnableCircles() {
    }

    protected virtual void onCyclosWentInsideCircle() {
    }

    protected virtual void onDisableCircles() {
    }

    protected virtual void onEnableCircles2() {
    }

    protected virtual void onDisableCircles2() {
    }

    protected virtual void onEnableEnemies() {
    }

    protected virtual void onDisableEnemies() {
    }

    protected virtual void onCyclosSwitched() {
    }

    protected virtual void onCyclosCollectedDot() {
    }

    protected virtual void onCyclosKilledEnemy(GameObject killedObject) {
    }
}
