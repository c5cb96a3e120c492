/*
 * Maps each child AudioSource to a MusicType by its GameObject name, then starts and stops tracks
 * from CEMusic events. Stopped tracks fade out over fadeOutDuration. Starting game music that is
 * not already playing waits inGameMusicDelay seconds. CELowPass events drive a small state machine
 * that sweeps a low-pass cutoff between 22000 and 1000 Hz over lowPassFadeDuration. Each source's
 * volume is its track volume times a master level taken from persistence data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerMusic : ControllerBase
{
	const int MAX_FREQUENCY = 22000;
	const int MIN_FREQUENCY = 1000;

	/// <summary>
	/// Set by a CEMusic start for game music and cleared when that music starts or is stopped.
	/// </summary>
	bool deferredGameMusicPlay = false;
	float deferredGameMusicPlaySecondsRemaining = 0.0f;
		
    public float fadeOutDuration = 1.0f;
    public float lowPassFadeDuration = 1.0f;
    public float inGameMusicDelay = 1.0f;

	class Music
	{
		public AudioSource audioSource;
		public bool playing = false;
		public bool fadingOut = false;
		public float volume = 0.0f;
		public float fadeOutSeconds = 0.0f;

		public Music(AudioSource audioSource)
		{
			this.audioSource = audioSource;
		}

		public void updateFadeOut(float duration)
		{
			// Volume is (1 − t)², taken before time advances, so with duration 1 a track is at
			// 0.25 after 0.5 s. It ends exactly at 0.
			float t = Mathf.Clamp01(fadeOutSeconds / duration);
			volume = Mathf.Pow(1.0f - t, 2.0f);
            fadeOutSeconds += Time.unscaledDeltaTime;
			if (fadeOutSeconds >= duration)
			{
				fadeOutSeconds = 0.0f;
				fadingOut = false;
				volume = 0.0f;
			}
		}
	}

	Dictionary<MusicType, Music> music = new Dictionary<MusicType, Music>();
	AudioListener audioListener;
	AudioLowPassFilter lowPassFilter;

	enum LowPassState
	{
		None,
		Enter,
		Leave
	}

    private LowPassState _lowPassState;
    private LowPassState lowPassState
    {
        get
        {
            return _lowPassState;
        }
        set
        {
            // Leave and enter run only when the value changes, so a second Enter during an Enter
            // sweep does not restart it.
            if (_lowPassState != value)
            {
                leaveLowPassState(_lowPassState);
                enterLowPassState(value);
                _lowPassState = value;
            }
        }
    }
    
	float lowPassSeconds = 0.0f;

	float masterMusicVolume = 1.0f;

	protected override void onPersistenceDataChanged()
	{
		base.onPersistenceDataChanged();

		// For example, a musicVolume of 3 gives 1.0, and 1 gives about 0.33.
		masterMusicVolume = persistenceData.musicVolume / 3.0f;

		updateVolumes();
	}

	protected override void Start()
	{
		base.Start();

		registerEventListeners();

		audioListener = GetComponentInChildren<AudioListener>();
		if (audioListener == null)
		{
			Debug.LogError("Audio listener not found");
		}

		lowPassFilter = GetComponentInChildren<AudioLowPassFilter>();
		if (lowPassFilter == null)
		{
			Debug.LogError("Failed to find low pass filter!");
		}
		if (lowPassFilter != null)
		{
            // disable by default
            lowPassFilter.enabled = false;
		}

        AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();

		if (audioSources == null || audioSources.Length == 0)
		{
			Debug.LogError("Did not find any music audio sources");
		}

		foreach (AudioSource source in audioSources)
		{
			addMusic(source);
		}
	}

	void registerEventListeners()
	{
		registerEventListener(typeof(CEMusic), musicEventListener);
		registerEventListener(typeof(CELowPass), lowPassEventListener);
	}

	void musicEventListener(ConvexEvent e)
	{
		CEMusic musicEvent = e as CEMusic;
		if (musicEvent.start)
		{
			// A second request during the delay restarts the countdown.
			if (musicEvent.musicType == MusicType.Music002_Game && music.ContainsKey(MusicType.Music002_Game) && !music[MusicType.Music002_Game].playing)
			{
				// we wish to play the game music, in a few seconds
				deferredGameMusicPlay = true;
				deferredGameMusicPlaySecondsRemaining = inGameMusicDelay;
			}
			else
			{
            	startMusic(musicEvent.musicType);
			}
		}

		if (!musicEvent.start)
		{
			stopMusic(musicEvent.musicType);
		}
	}

	void startMusic(MusicType t)
	{
		if (!music.ContainsKey(t))
		{
			return;
		}
		Music m = music[t];

		if (m.playing)
		{
			return;
		}

		// Full volume also cancels any fade-out still running on this track.
		m.volume = 1.0f;
		updateVolumes();

		m.audioSource.Play();

		m.fadingOut = false;
		m.playing = true;
	}

	void stopMusic(MusicType t)
	{
		if (!music.ContainsKey(t))
		{
			return;
		}

		// Stopping game music cancels a pending delayed start, even if the track never began.
		if(t == MusicType.Music002_Game)
		{
			deferredGameMusicPlay = false;
			deferredGameMusicPlaySecondsRemaining = 0.0f;
		}

		Music m = music[t];

		if (!m.playing)
		{
			return;
		}

		m.playing = false;
		m.fadingOut = true;

		m.volume = 1.0f;
		// The fade always restarts from full volume, even if an earlier fade was partway done.
		m.fadeOutSeconds = 0.0f;

		updateVolumes();
	}

	void lowPassEventListener(ConvexEvent e)
	{
		CELowPass lowPassEvent = e as CELowPass;
		if (lowPassEvent.enable)
		{
            lowPassState = LowPassState.Enter;
		}
		else
		{
            lowPassState = LowPassState.Leave;
		}
	}

	void addMusic(AudioSource s)
	{
		// Enum.Parse throws if a source's name is not exactly a MusicType name; for two sources
		// with the same name, the later one wins.
		MusicType t = (MusicType)System.Enum.Parse(typeof(MusicType), s.name);
		music[t] = new Music(s);
	}

	protected override void Update()
	{
		base.Update();

		if (deferredGameMusicPlay)
		{
			// Scaled deltaTime, unlike the fades, so this delay follows Time.timeScale.
			deferredGameMusicPlaySecondsRemaining -= Time.deltaTime;

			if (deferredGameMusicPlaySecondsRemaining <= 0.0f)
			{
		   		startMusic(MusicType.Music002_Game);
				deferredGameMusicPlay = false;
				deferredGameMusicPlaySecondsRemaining = 0.0f;
			}
		}

		if (lowPassFilter != null)
		{
            // When a sweep reaches its duration it sets None, which runs the matching leave step:
            // Enter pins the cutoff at minimum, and Leave disables the filter.
            updateLowPassState(lowPassState);
		}

		bool doUpdateVolumes = false;
		foreach (Music m in music.Values)
		{
			if (m.fadingOut)
			{
				m.updateFadeOut(fadeOutDuration);
				doUpdateVolumes = true;
			}
		}

		if (doUpdateVolumes)
		{
			updateVolumes();
		}
	}

	void updateVolumes()
	{
		foreach (Music m in music.Values)
		{
			m.audioSource.volume = m.volume * masterMusicVolume;
		}
	}

	// low pass state machine

	void enterLowPassState(LowPassState s)
	{
		switch (s)
		{
		case LowPassState.Enter:
			enterLowPassEnter();
			break;
		case LowPassState.Leave:
			enterLowPassLeave();
			break;
		}
	}

	void updateLowPassState(LowPassState s)
	{
		switch (s)
		{
		case LowPassState.Enter:
			updateLowPassEnter();
			break;
		case LowPassState.Leave:
			updateLowPassLeave();
			break;
		}
	}

	void leaveLowPassState(LowPassState s)
	{
		switch (s)
		{
		case LowPassState.Enter:
			leaveLowPassEnter();
			break;
		case LowPassState.Leave:
			leaveLowPassLeave();
			break;
		}
	}

	// low pass enter states

	void enterLowPassEnter()
	{
		lowPassFilter.cutoffFrequency = MAX_FREQUENCY;
		lowPassFilter.enabled = true;
		lowPassSeconds = 0.0f;
	}

	void updateLowPassEnter()
	{
		float t = Mathf.Clamp01(lowPassSeconds / lowPassFadeDuration);

		// With a duration of 1 s, the cutoff after 0.5 s is 11500 Hz.
		lowPassFilter.cutoffFrequency = ((int)Mathf.Lerp(MAX_FREQUENCY, MIN_FREQUENCY, t));

		lowPassSeconds += Time.unscaledDeltaTime;
		if (lowPassSeconds >= lowPassFadeDuration)
		{
			lowPassState = LowPassState.None;
			return;
		}
	}

	void leaveLowPassEnter()
	{
		lowPassFilter.cutoffFrequency = MIN_FREQUENCY;
	}

	void enterLowPassLeave()
	{
		// Starts from minimum even if an Enter sweep was interrupted partway, because leaving
		// Enter pins the cutoff there first.
		lowPassFilter.cutoffFrequency = MIN_FREQUENCY;
		lowPassSeconds = 0.0f;
	}

	void updateLowPassLeave()
	{
		float t = Mathf.Clamp01(lowPassSeconds / lowPassFadeDuration);

		// Sweeps back up to 22000 Hz, then reaching None disables the filter.
		lowPassFilter.cutoffFrequency = ((int)Mathf.Lerp(MIN_FREQUENCY, MAX_FREQUENCY, t));

		lowPassSeconds += Time.unscaledDeltaTime;
		if (lowPassSeconds >= lowPassFadeDuration)
		{
			lowPassState = LowPassState.None;
			return;
		}
	}

	void leaveLowPassLeave()
	{
		// we must disable the low pass filter to cancel it from 
		// non musical audio sources
		lowPassFilter.enabled = false;
		Debug.Log("Low pass filter DISABLED");

		// reset back to max frequency
		// incase that we might re-enable
		// because we are attached directly to the listener
		lowPassFilter.cutoffFrequency = MAX_FREQUENCY;
	}
}
