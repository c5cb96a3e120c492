/*
 * Pools are built one per frame by a coroutine started in Start, and FilledMechanicPools is posted
 * once all exist. Each CEMechanic event for a type that has a pool answers with a CRMechanic
 * response, which holds null when the pool gives no object. Spawned objects are tracked so they
 * can be deactivated together on game over, mode start and quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools mechanic objects by MechanicType and spawns them at positions given by CEMechanic events.
/// </summary>
public class ControllerMechanicPool : ControllerBase
{
	ObjectPool[] mechanicPools;
	public int maxMechanicInstances = 8;
	List<GameObject> activeMechanics = new List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start ()
	{
		base.Start();

		registerEventListeners();

		StartCoroutine(initializeMechanicPools());
	}

	protected override void Update ()
	{
		base.Update();
	}

	void registerEventListeners()
	{
		registerEventListener(typeof(CEMechanic), mechanicEventListener);
	}

	IEnumerator initializeMechanicPools()
	{
		// Index 0 is never filled, so MechanicType value 0 has no pool. For example, Max = 4 gives
		// pools 1, 2 and 3.
		mechanicPools = new ObjectPool[(int)MechanicType.Max];

		for (int i = 1; i < mechanicPools.Length; ++i)
		{
			MechanicType t = (MechanicType)i;
			// Each pool is named "Mechanic/" plus the type name and holds at most
			// maxMechanicInstances objects.
			mechanicPools[i] = new ObjectPool("Mechanic/" + t, maxMechanicInstances);
			yield return null;
		}

		postEvent(new CELoadingState(CELoadingState.Type.FilledMechanicPools, 0, 0));
	}

	void mechanicEventListener(ConvexEvent e)
	{
		CEMechanic mechanicEvent = (CEMechanic)e;

		// Events for a type without a pool, including types whose pool the coroutine has not built
		// yet, return without adding a response.
		if (mechanicPools[(int)mechanicEvent.type] == null)
		{
			return;
		}

		GameObject mechanic = mechanicPools[(int)mechanicEvent.type].get();
		if (mechanic != null)
		{
			Vector3 pos = mechanicEvent.position;
			// Only x and y come from the event; the object keeps its own z.
			pos.z = mechanic.transform.position.z;
			mechanic.transform.position = pos;
			mechanic.SetActive(true);

			// keep track of the active spawned objects
			activeMechanics.Add(mechanic);
		}

		mechanicEvent.AddResponse(new CRMechanic(mechanic));
	}

	protected override void onSpawnableRetire(Spawnable s)
	{
		base.onSpawnableRetire(s);
		// The object's type is not looked up, so it is offered to each pool in turn.
		for (int i = 1; i < mechanicPools.Length; ++i)
		{
			mechanicPools [i].retire (s.gameObject);
		}
		s.gameObject.SetActive(false);
	}

	void retireAllMechanics()
	{
		for (int i = 1; i < mechanicPools.Length; ++i)
		{
			if (mechanicPools [i] != null) 
			{
				mechanicPools [i].retireAll ();
			}
		}

		// disable all active objects
		foreach (GameObject g in activeMechanics)
		{
			g.SetActive(false);
		}
		// This list only grows in the event listener and is emptied here.
		activeMechanics.Clear();
	}

	protected override void onGameOver()
	{
		base.onGameOver();
		retireAllMechanics();
	}

	protected override void onModeStart()
	{
		base.onModeStart();
		retireAllMechanics();
	}

	protected override void onWillQuitNow()
	{
		base.onWillQuitNow ();
		retireAllMechanics();
	}
}
