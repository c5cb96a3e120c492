/*
 * Polled timer: each read of isTriggered returns true once the current period has passed since the
 * last trigger, then reschedules and draws the next period at random between minimum and maximum.
 */
using UnityEngine;

public class Every
{
	private float lastTriggerTime;
	private float currentPeriod;
	private float minimumPeriod;
	private float maximumPeriod;

	public Every(float period)
	{
		this.minimumPeriod = this.maximumPeriod = period;
		// A zero period and a far-past trigger time make the first poll trigger.
		this.lastTriggerTime = -10000.0f;
		this.currentPeriod = 0.0f;
	}

	public Every(float period, float plusMinus)
	{
		this.minimumPeriod = period - plusMinus;
		this.maximumPeriod = period + plusMinus;
		this.lastTriggerTime = -10000.0f;
		this.currentPeriod = 0.0f;
	}
	
	public bool isTriggered
	{
		get
		{
			if(Time.time >= (this.lastTriggerTime + currentPeriod))
			{
				this.reschedule();
				return true;
			}
			return false;
		}
	}

	public void reschedule()
	{
		this.lastTriggerTime = Time.time;
		this.currentPeriod = Random.Range(minimumPeriod, maximumPeriod);
	}
}
