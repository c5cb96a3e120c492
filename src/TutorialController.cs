/*
 * Sequences the tutorial bubbles found under this object. Start sorts them by sibling order,
 * aligns them to the first bubble's position and hides them; the first Update posts the start
 * events and shows bubble 0. Each BubbleEnd then starts the next bubble, and the last one stops
 * the game music and posts TutorialEnd.
 */
using UnityEngine;

public class TutorialController : ControllerBase {
    private TutorialBubble[] bubbles;

    bool firstUpdate = true;

    protected override void Awake() {
        base.Awake();
        this.registerEventListeners();
    }

    void registerEventListeners() {
        this.registerEventListener(typeof(CETutorial), new Messenger.EventListener(this.tutorialEventListener));
    }

    protected override void Start() {
        base.Start();
        // Without includeInactive this finds only active bubbles, so they must start active; they
        // are hidden below.
        this.bubbles = this.GetComponentsInChildren<TutorialBubble>();
        if (this.bubbles == null || this.bubbles.Length == 0) {
            Debug.LogError("Failed to find bubbles");
            return;
        }
        // Sibling index orders the sequence; it is only meaningful between bubbles under the same
        // parent.
        System.Array.Sort(this.bubbles, (TutorialBubble a, TutorialBubble b) => {
            return a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex());
        });
        // Every bubble is moved to the first bubble's anchored position, so all prompts appear in
        // one spot.
        Vector3 p = this.bubbles[0].rectTransform.anchoredPosition;
        foreach (TutorialBubble b in this.bubbles) {
            b.rectTransform.anchoredPosition = p;
            b.gameObject.SetActive(false);
        }
    }

    void broadcastStartOfTutorial() {
        postEvent(new CETutorial(CETutorial.Type.TutorialStart));
        postEvent(new CETutorial(CETutorial.Type.BubbleStart, this.bubbles[0]));
        postEvent(new CETutorial(CETutorial.Type.DisableInput));
        postEvent(new CETutorial(CETutorial.Type.DisableCyclosWeapon));
        this.bubbles[0].gameObject.SetActive(true);
    }

    protected override void Update() {
        base.Update();
        // Deferred to the first Update so it runs after Start has sorted and hidden the bubbles.
        if (this.firstUpdate) {
            this.firstUpdate = false;
            this.broadcastStartOfTutorial();
        }
    }

    void tutorialEventListener(ConvexEvent e) {
        CETutorial tutorialEvent = (CETutorial)e;
        // Only the listed event types are handled; others are ignored here.
        switch (tutorialEvent.type) {
            case CETutorial.Type.TutorialStart: this.onTutorialStart(); break;
            case CETutorial.Type.BubbleStart: this.onBubbleStart(tutorialEvent.bubble); break;
            case CETutorial.Type.BubbleEnd: this.onBubbleEnd(tutorialEvent.bubble); break;
            case CETutorial.Type.TutorialEnd: this.onTutorialEnd(); break;
            case CETutorial.Type.EnableEnemies: this.onEnableEnemies(); break;
            case CETutorial.Type.DisableEnemies: this.onDisableEnemies(); break;
        }
    }

    protected virtual void onTutorialStart() {
        Debug.Log("TUTORIAL START");
    }

    protected virtual void onTutorialEnd() {
        Debug.Log("TUTORIAL END");
    }

    protected virtual void onEnableEnemies() {
    }

    protected virtual void onDisableEnemies() {
    }

    protected virtual void onBubbleStart(TutorialBubble bubble) {
    }

    protected override void onTutorialSkipClicked() {
        base.onTutorialSkipClicked();
        this.stopMusic(MusicType.Music002_Game);

    }

    protected override void onPlatformEscape() {
        base.onPlatformEscape();
        this.stopMusic(MusicType.Music002_Game);
    }

    protected virtual void onBubbleEnd(TutorialBubble bubble) {
        // The last bubble ends the tutorial; a bubble not in the array gives -1 and so starts
        // bubbles[0].
        int index = System.Array.IndexOf(this.bubbles, bubble);
        if (index >= (this.bubbles.Length-1)) {
            this.stopMusic(MusicType.Music002_Game);
            postEvent(new CETutorial(CETutorial.Type.TutorialEnd));
            return;
        }
        index += 1;
        postEvent(new CETutorial(CETutorial.Type.BubbleStart, this.bubbles[index]));
        this.bubbles[index].gameObject.SetActive(true);
    }
}
