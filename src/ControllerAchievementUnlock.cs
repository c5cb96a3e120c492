/*
 * Queues incoming achievement events and applies their progress to the persisted per-achievement
 * progress, clamped to 0–100 and allowed only to rise. Each accepted change posts progress events
 * and then the updated persistence data. Requests that arrive before persistence data exists stay
 * queued until a later event or an intermediate state transition drains them. At start it builds
 * the bonus table, giving every achievement type the global bonus and then applying overrides, and
 * it posts the table. Listeners that register later for that data type are handed it at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ControllerAchievementUnlock : ControllerBase
{
	public CEAchievementUnlockData data;

	private Queue<CEAchievement> deferredAchievementRequests = new Queue<CEAchievement>();

	protected override void Start()
	{
		base.Start();
		registerEventListeners();
		initData();
	}

	private void registerEventListeners()
	{
		registerEventListener(typeof(CEAchievement), achievementEventListener, false);
	}

	private void achievementEventListener(ConvexEvent e)
	{
		CEAchievement achievement = e as CEAchievement;

		log("Pushing to deferred: " + achievement.achievementType);
		deferredAchievementRequests.Enqueue(achievement);

		if (persistenceData == null)
		{
			return;
		}

		processDeferredRequests();
	}

	protected override void onStateTransitionIntermediate()
	{
		base.onStateTransitionIntermediate();
		processDeferredRequests();
	}

	private void processDeferredRequests()
	{
		// Drains at most 100 requests per call; with 150 queued, 50 stay for the next event or
		// transition.
		for (int i = 0; i < 100 && deferredAchievementRequests.Count > 0; i++)
		{
			CEAchievement achievement = deferredAchievementRequests.Dequeue();

			// Requests without the progress flag are dequeued and discarded.
			if (achievement.setAchievementProgress)
			{
				setAchievementProgress(achievement.achievementType, achievement.achievementProgress);
			}
		}
	} 

	// Init achievement data
	private void initData()
	{
		if (data._achievementBonusOverrides == null) {
			loge("Achievement bonuses are null");
			return;
		}

		// Every type gets the global default first, so overrides replace only the types they list;
		// for a duplicate override the later one wins.
		foreach (AchievementType t in Enum.GetValues(typeof(AchievementType)))
		{
			data.achievementBonuses[t] = data.globalAchievementBonus;
		}

		foreach (CEAchievementUnlockData.AchievementBonusOverride o in
			data._achievementBonusOverrides)
		{
			data.achievementBonuses[o.achievementType] = o.bonus;
		}

		postEvent(data);
	}

	protected override void onEventListenerRegistration(Type type, Messenger.EventListener eventListener)
	{
		base.onEventListenerRegistration(type, eventListener);

		if (type == typeof(CEAchievementUnlockData))
		{
			eventListener(data);
		}
	}

	private void setAchievementProgress(AchievementType t, int progress)
	{
		// Negative requests are ignored and values above 100 are clamped, so 130 becomes 100.
		if (progress < 0)
		{
			return;
		}
		if (progress > 100)
		{
			progress = 100;
		}

		if (persistenceData == null)
		{
			loge("This should NEVER HAPPEN");
			return;
		}

		// Progress only rises: with 40 stored, a request of 30 or 40 changes nothing.
		if (persistenceData.achievementProgress[t] >= progress)
		{
			return;
		}

		// A negative stored value first gets a progress event of 0. A request of 0 then posts
		// nothing more, but it still stores 0.
		if (persistenceData.achievementProgress[t] < 0)
		{
			CEAchievementProgress progressEvent = new CEAchievementProgress(t, 0);
			postEvent(progressEvent);
		}

		if (progress > 0)
		{
			CEAchievementProgress progressEvent = new CEAchievementProgress(t, progress);
			postEvent(progressEvent);
		}

		persistenceData.achievementProgress[t] = progress;
		postEvent(persistenceData);
	}

	protected override void onOverviewAchievementsClicked()
	{
		base.onOverviewAchievementsClicked();
	}
}
