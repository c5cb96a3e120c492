/// <summary>
/// A step in a spawnable's life. Without an explicit flag, killed follows the spawnable's own.
/// </summary>
public class CESpawnable : ConvexEvent
{
	public enum Type
	{
		AddToScene,
		Birth,
		Death,
		Killed,
		Retire,
	}

	public Type type;
	public Spawnable spawnable;
	public bool killed;

	public CESpawnable(Type type, Spawnable spawnable)
	{
		this.type = type;
		this.spawnable = spawnable;
		this.killed = spawnable.killed;
	}

	public CESpawnable(Type type, Spawnable spawnable, bool killed)
	{
		this.type = type;
		this.spawnable = spawnable;
		this.killed = killed;
	}
}
