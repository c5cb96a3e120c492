using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed number of inactive copies of the prefab at a Resources path, made up front and kept
/// across scene loads. A path without a prefab gives an empty pool.
/// </summary>
public class ObjectPool
{
	private List<GameObject> free = new List<GameObject>();
	private List<GameObject> used = new List<GameObject>();

	public ObjectPool(string resourcePath, int maxInstances)
	{
		GameObject prefab = Resources.Load(resourcePath) as GameObject;
		if (prefab == null)
		{
			return;
		}

		// The prefab is switched off while copying, so the copies start inactive and wake only
		// when they are taken out and activated.
		bool prefabActive = prefab.activeSelf;
		prefab.SetActive(false);

		for (int i = 0; i < maxInstances; ++i)
		{
			GameObject instance = (GameObject)Object.Instantiate(prefab);
			Object.DontDestroyOnLoad(instance);
			free.Add(instance);
		}

		prefab.SetActive(prefabActive);
	}

	/// <summary>
	/// An inactive copy for the caller to place and activate, or null when all copies are out.
	/// </summary>
	public GameObject get()
	{
		if (free.Count == 0)
		{
			return null;
		}

		GameObject instance = free[free.Count - 1];
		free.RemoveAt(free.Count - 1);
		used.Add(instance);
		return instance;
	}

	/// <summary>
	/// Objects that are not out of this pool are ignored.
	/// </summary>
	public void retire(GameObject instance)
	{
		if (used.Remove(instance))
		{
			free.Add(instance);
		}
	}

	public void retireAll()
	{
		free.AddRange(used);
		used.Clear();
	}
}
