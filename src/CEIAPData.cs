/// <summary>
/// In-app purchase state.
/// </summary>
public class CEIAPData : ConvexEvent
{
	public bool fullVersionUnlocked;
}
