/*
 * One option of a settings selector for music, sound effects or vibration. Sibling MultiSelectors
 * under one parent each hold a value, and only the one matching the persisted setting sits at its
 * placed position with its button enabled. Clicking the shown option hides it and shows the next
 * sibling, wrapping to the first. The sibling's value is then stored in persistence data, posted,
 * and a sound plays. Hidden options are moved to y 2000 and made non-interactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MultiSelector : GUIObject
{
    public ValueType valueType;
    public int value;

    private Vector3 initialPosition;
    public SoundFXType[] sound;

    protected override void Awake()
    {
        // Captured before base.Awake as the visible position that activate restores.
        initialPosition = GetComponent<RectTransform>().anchoredPosition;
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        if (transform.parent == null)
        {
            Debug.LogError("Something went wrong with multi selectors");
            return;
        }

        button.onClick.AddListener(onClick);
    }

    public enum ValueType
    {
        Music,
        SFX,
        Vibration,
    }

    private int lastValue = -1;

    private void activate()
    {
        rectTransform.anchoredPosition = initialPosition;
        button.interactable = true;
    }

    private void deactivate()
    {
        Vector3 newPosition = rectTransform.anchoredPosition;
        newPosition.y = 2000;
        rectTransform.anchoredPosition = newPosition;
        button.interactable = false;
    }

    public void onClick()
    {
        deactivate();
        // Wraps around: with three siblings, clicking the last option shows index 0. A next
        // sibling without a MultiSelector leaves every option hidden and stores nothing.
        int newSibling = (transform.GetSiblingIndex() + 1) % transform.parent.childCount;
        Transform nextSibling = transform.parent.GetChild(newSibling);
        MultiSelector ms = nextSibling.GetComponent<MultiSelector>();
        if (ms != null)
        {
            ms.activate();
            persistValue(ms.value);
        }
    }

    protected override void onPersistenceDataChanged()
    {
        base.onPersistenceDataChanged();
        switch (valueType)
        {
            case ValueType.Music:
                setValue(persistenceData.musicVolume);
                break;

            case ValueType.SFX:
                setValue(persistenceData.sfxVolume);
                break;

            case ValueType.Vibration:
                // Vibration is mapped to 1 for on and 0 for off, to match the options' values.
                setValue(persistenceData.vibration ? 1 : 0);
                break;
        }
    }

    private void setValue(int newValue)
    {
        // Skips repeats, so a persistence change that does not touch this setting leaves the
        // option where it is. lastValue starts at -1, so the first call applies for any other
        // value.
        if (lastValue == newValue)
        {
            return;
        }

        lastValue = newValue;

        if (value == newValue)
        {
            activate();
        }
        else
        {
            deactivate();
        }
    }

    private void persistValue(int v)
    {
        switch (valueType)
        {
            case ValueType.Music:
                persistenceData.musicVolume = v;
                break;

            case ValueType.SFX:
                persistenceData.sfxVolume = v;
                break;

            case ValueType.Vibration:
                // Any non-zero value turns vibration on.
                persistenceData.vibration = v == 0 ? false : true;
                break;
        }
        // Posting the changed persistence data is what lets every option's
        // onPersistenceDataChanged move it.
        postEvent(persistenceData);
        playRandomSoundFX(sound);
    }
}
