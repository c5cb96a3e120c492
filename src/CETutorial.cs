using UnityEngine;

/// <summary>
/// Tutorial progress and switches. None comes first because it is the default of the bubbles'
/// inspector fields.
/// </summary>
public class CETutorial : ConvexEvent
{
	public enum Type
	{
		None,
		TutorialStart,
		TutorialEnd,
		BubbleStart,
		BubbleEnd,
		DisableInput,
		EnableInput,
		DisableCyclosWeapon,
		EnableCyclosWeapon,
		DisableEnemies,
		EnableEnemies,
		DisableCircles,
		EnableCircles,
		DisableCircles2,
		EnableCircles2,
		CyclosSwitched,
		CyclosCollectedDot,
		CyclosKilledEnemy,
		CyclosWentInsideCircle,
	}

	public Type type;
	public TutorialBubble bubble;
	public GameObject gameObject;

	public CETutorial(Type type)
	{
		this.type = type;
	}

	public CETutorial(Type type, TutorialBubble bubble)
	{
		this.type = type;
		this.bubble = bubble;
	}

	public CETutorial(Type type, GameObject gameObject)
	{
		this.type = type;
		this.gameObject = gameObject;
	}
}
