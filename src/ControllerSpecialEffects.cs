/*
 * Spawns pooled visual effects on CESpecialFX events and tracks each active instance with a
 * countdown. An instance is retired when a CESpecialFXDied event names it or when its countdown
 * reaches zero. All instances are retired at once when Cyclos dies or the options restart is
 * clicked. Retiring returns the object to the pools, stops its particle systems and drops it from
 * the active list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerSpecialEffects : ControllerBase
{
    private class ActiveSpecialFX
    {
        public GameObject gameObject;
        public float secondsRemaining;
        public ActiveSpecialFX(GameObject gameObject)
        {
            this.gameObject = gameObject;
            // Every effect starts with the same lifetime, so one that never reports its own death
            // is still retired after 6 seconds.
            this.secondsRemaining = MAX_EFFECT_LIFETIME;
        }
    }

    private const float MAX_EFFECT_LIFETIME = 6f;
    private ObjectPool[] specialFXPools;
    public int maxFXInstances = 16;
    private List<ActiveSpecialFX> activeSpecialFX = new List<ActiveSpecialFX>();
    private List<GameObject> effectsToRetire = new List<GameObject>();

	protected override void Start ()
	{
		base.Start();
        StartCoroutine(initializeSpecialFXPools());
        registerEventListeners();
	}

    private IEnumerator initializeSpecialFXPools()
    {
        // Index 0 stays null and is skipped wherever the pools are walked; one pool is built per
        // frame.
        specialFXPools = new ObjectPool[(int)SpecialFXType.Max];
        for (int i = 1; i < specialFXPools.Length; ++i)
        {
            SpecialFXType type = (SpecialFXType)i;
            specialFXPools[i] = new ObjectPool("Vfx/" + type, maxFXInstances);
            yield return null;
        }
        postEvent(new CELoadingState(CELoadingState.Type.FilledSpecialFXPools));
    }
    private void registerEventListeners()
    {
        registerEventListener(typeof(CESpecialFX), specialFXEventListener);
        registerEventListener(typeof(CESpecialFXDied), specialFXDiedEventListener);
    }

	protected override void Update ()
	{
	 	base.Update();
        updateActiveSpecialFX();
	}

    private void specialFXEventListener(ConvexEvent e)
    {
        CESpecialFX specialFXEvent = (CESpecialFX)e;
        if (specialFXPools[(int)specialFXEvent.type] == null) return;
        GameObject instance = specialFXPools[(int)specialFXEvent.type].get(); 
        if (instance == null) return;
        // Keeps the instance's own depth and takes only x and y from the event.
        specialFXEvent.position.z = instance.transform.position.z;
        instance.transform.position = specialFXEvent.position;
        // The facing changes only when the event supplies a direction; otherwise the instance
        // keeps its current one.
        if (specialFXEvent.hasRight) instance.transform.forward = specialFXEvent.right;
        instance.SetActive(true);
        activeSpecialFX.Add(new ActiveSpecialFX(instance));
        // After activation, each SpecialEffectController under the instance receives the
        // triggering event so it can restart from that event's data.
        var controllers = instance.GetComponentsInChildren<SpecialEffectController>();
        if (controllers != null)
        {
            foreach(SpecialEffectController controller in controllers)
            {
                controller.reset(specialFXEvent);
            }
        }
    }

    private void specialFXDiedEventListener(ConvexEvent e)
    {
        CESpecialFXDied specialFXDiedEvent = (CESpecialFXDied)e;
        retireSpecialFX(specialFXDiedEvent.fxGO);
    }

    private void retireSpecialFX(GameObject gameObject)
    {
        foreach(ActiveSpecialFX specialFX in activeSpecialFX)
        {
            if (specialFX.gameObject == gameObject)
            {
                // The break is required, because continuing a foreach after removing from the same
                // list throws.
                activeSpecialFX.Remove(specialFX);
                break;
            }
        }
        // The caller does not know which pool owns the object, so each non-null pool is asked to
        // retire it.
        for (int i = 1; i < specialFXPools.Length; ++i)
        {
            if (specialFXPools[i] == null) continue;
            specialFXPools[i].retire(gameObject);
            resetSpecialFX(gameObject);
        }

        ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();
        if (ps != null)
        {
            ps.Stop();
            ps.Clear();
        }
    }

    private void retireAllSpecialFX()
    {
        foreach(ActiveSpecialFX specialFX in activeSpecialFX)
        {
            specialFX.gameObject.SetActive(false);
        }
        activeSpecialFX.Clear();

        for (int i = 1; i < specialFXPools.Length; ++i)
        {
            specialFXPools[i].retireAll();
        }

    }

    protected override void onGameEvent(CEGameEvent e)
    {
        base.onGameEvent(e);
        if (e.type == CEGameEvent.Type.CyclosDied)
        {
            retireAllSpecialFX();
        }
    }

    protected override void onOptionsRestartClicked()
    {
        base.onOptionsRestartClicked();
        retireAllSpecialFX();
    }

    private void resetSpecialFX(GameObject fx)
    {
        ParticleSystem[] particleSystems = fx.GetComponentsInChildren<ParticleSystem>();
        if (particleSystems != null)
        {
            foreach(ParticleSystem ps in particleSystems)
            {
                ps.Stop();
            }
        }
    }

    private void updateActiveSpecialFX()
    {
        // Expired objects are collected first because retireSpecialFX removes entries from
        // activeSpecialFX, which cannot change while it is enumerated here. Example: at 60 frames
        // per second an effect passes zero after about 360 frames.
        effectsToRetire.Clear();
        foreach(ActiveSpecialFX specialFX in activeSpecialFX)
        {
            specialFX.secondsRemaining -= Time.deltaTime;
            if (specialFX.secondsRemaining <= 0)
            {
                effectsToRetire.Add(specialFX.gameObject);
            }
        }


        foreach(GameObject go in effectsToRetire)
        {
            retireSpecialFX(go);
            go.SetActive(false);
        }
    }
}
