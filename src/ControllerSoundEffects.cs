/*
 * Plays pooled sound effects on CESoundFX events and returns them to their pools on CESoundFXDied
 * events. A coroutine builds the pools one per frame. A per-type counter, cleared every Update,
 * caps how many sounds of each type can start in one frame. Playing sources are tracked so that a
 * change to the saved sfx volume reaches sounds already playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerSoundEffects : ControllerBase
{
    private ObjectPool[] sfxPools;
    public int maxSfxInstances = 8;
    public int maxSFXPerFrame = 3;
    
    private float masterVolume = 1f;
    /// <summary>
    /// Indexed by SoundFXType. It stays null until every pool exists, and events that arrive before
    /// then are dropped.
    /// </summary>
    private int[] sfxPlaysThisFrame;

    private List<AudioSource> activeSfx = new List<AudioSource>();

	protected override void Start ()
	{
        base.Start();
        StartCoroutine(initializeSfxPools());
        registerEventListeners();
	}

    private IEnumerator initializeSfxPools()
    {
        sfxPools = new ObjectPool[(int)SoundFXType.Max];
        // Index 0 is left null, and the listener ignores any type whose pool is null.
        // StartCoroutine runs up to the first yield at once, so the array and the first pool exist
        // before Start returns.
        for (int i = 1; i < sfxPools.Length; ++i)
        {
            SoundFXType type = (SoundFXType)i;
            sfxPools[i] = new ObjectPool("Sfx/" + type, maxSfxInstances);
            yield return null;
        }
        sfxPlaysThisFrame = new int[(int)SoundFXType.Max];
        clearSFXPlaysThisFrame();
        postEvent(new CELoadingState(CELoadingState.Type.FilledSoundFXPools));
    }

    private void clearSFXPlaysThisFrame()
    {
        if (sfxPlaysThisFrame == null) return;
        for (int i = 0; i < sfxPlaysThisFrame.Length; ++i)
        {
            sfxPlaysThisFrame[i] = 0;
        }
    }

    private void registerEventListeners()
    {
        registerEventListener(typeof(CESoundFX), soundFXEventListener);
        registerEventListener(typeof(CESoundFXDied), soundFXDiedEventListener);
    }

	protected override void Update ()
	{
	 	base.Update();
        clearSFXPlaysThisFrame();
	}

    private void soundFXEventListener(ConvexEvent e)
    {
        CESoundFX soundFXEvent = e as CESoundFX;
        if (sfxPools[(int)soundFXEvent.type] == null) return;
        if (sfxPlaysThisFrame == null) return;   //mysterious race condition
        // With maxSFXPerFrame at 3, a fourth request for the same type in one frame is ignored.
        if (sfxPlaysThisFrame[(int)soundFXEvent.type] >= maxSFXPerFrame) return;
        sfxPlaysThisFrame[(int)soundFXEvent.type]++;

        GameObject instance = sfxPools[(int)soundFXEvent.type].get(); 
        if (instance == null) return;
        instance.SetActive(true);

        instance.transform.position = soundFXEvent.position;

        AudioSource source = instance.GetComponent<AudioSource>();
        source.volume = masterVolume;
        source.Play();
        activeSfx.Add(source);
    }

    private void soundFXDiedEventListener(ConvexEvent e)
    {
        CESoundFXDied soundFXDiedEvent = e as CESoundFXDied;
        retireSfx(soundFXDiedEvent.fxGO);
    }

    private void retireSfx(GameObject instance)
    {
        instance.SetActive(false);
        activeSfx.Remove(instance.GetComponent<AudioSource>());
        // The died event does not say which type the instance came from, so every pool is offered
        // it.
        for (int i = 1; i < sfxPools.Length; ++i)
        {
            sfxPools[i].retire(instance);
        }
    }

    private void retireAllSFX()
    {
        for (int i = 1; i < sfxPools.Length; ++i)
        {
            sfxPools[i].retireAll();
        }
        foreach(AudioSource aus in activeSfx)
        {
            aus.gameObject.SetActive(false);
        }
        activeSfx.Clear();
    }

    protected override void onGameEvent(CEGameEvent e)
    {
        base.onGameEvent(e);
    }

    protected override void onPersistenceDataChanged()
    {
        base.onPersistenceDataChanged();
        // Maps the stored 0 to 3 setting onto 0 to 1: a setting of 2 gives about 0.67, and values
        // above 3 clamp to 1.
        masterVolume = Mathf.Clamp01(persistenceData.sfxVolume/3f);
        updateVolumes();
    }

    private void updateVolumes()
    {
        foreach(AudioSource aus in activeSfx)
        {
            aus.volume = masterVolume;
        }
    }
}
