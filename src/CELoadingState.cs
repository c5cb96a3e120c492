/// <summary>
/// Loading progress; totalTasks 0 means the event carries no progress count.
/// </summary>
public class CELoadingState : ConvexEvent
{
	public enum Type
	{
		LoadingStart,
		LoadingProgress,
		LoadingEnd,
		FilledMechanicPools,
		FilledSpecialFXPools,
		FilledSoundFXPools,
	}

	public Type type;
	public int tasksCompleted;
	public int totalTasks;

	public CELoadingState(Type type, int tasksCompleted = 0, int totalTasks = 0)
	{
		this.type = type;
		this.tasksCompleted = tasksCompleted;
		this.totalTasks = totalTasks;
	}
}
