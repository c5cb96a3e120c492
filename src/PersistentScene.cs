using UnityEngine;

/// <summary>
/// Sits on the root object of a scene that must outlive the non-additive loads of the mode scenes.
/// </summary>
public class PersistentScene : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
