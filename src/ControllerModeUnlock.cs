/*
 * Builds a price for every ModeType from the data's _modePrices list, posts the data and passes it
 * to each new CEModeUnlockData listener. It remembers the latest CEMenuEvent. When an unlock is
 * clicked, it marks that event's mode as unlocked, adds the mode's price to the points spent, and
 * posts the persistence data.
 */
using UnityEngine;

public class ControllerModeUnlock : ControllerBase
{
	public CEModeUnlockData data;
	/// <summary>
	/// The latest menu event; its modeButton decides which mode an unlock click applies to.
	/// </summary>
	CEMenuEvent menuEvent;

	protected override void Start()
	{
		base.Start();

		registerEventListeners();
		initData();
	}

	void registerEventListeners()
	{
		registerEventListener(typeof(CEMenuEvent), menuEventListener);
	}

	void initData()
	{
		if(data._modePrices == null)
		{
			Debug.LogError("Mode prices are null");
			return;
		}
		foreach (ModeType t in System.Enum.GetValues(typeof(ModeType)))
		{
			// Modes missing from the list cost 0; when a mode is listed twice, the later entry
			// wins.
			data.modePrices[t] = 0;
		}
		
		foreach (var p in data._modePrices)
		{
			data.modePrices[p.modeType] = p.price;
		}
		postEvent(data);
	}

	protected override void onModeViewUnlockClicked()
	{
		base.onModeViewUnlockClicked();

		if(persistenceData == null)
		{
			Debug.LogError("Persistence data is null while unlocking mode");
			return;
		}
		// Uses the menu event stored by a CEMenuEvent that arrived before this click.
		persistenceData.unlockedModes[menuEvent.modeButton.mode] = true;
		persistenceData.pointsSpentToUnlockModes += data.modePrices[menuEvent.modeButton.mode];
		postEvent(persistenceData);
	}

	void menuEventListener(ConvexEvent e)
	{
		menuEvent = e as CEMenuEvent;
	}

	protected override void onEventListenerRegistration(System.Type type, Messenger.EventListener eventListener)
	{
		base.onEventListenerRegistration(type, eventListener);
		if (type == typeof(CEModeUnlockData))
		{
			eventListener(data);
		}
	}
}
