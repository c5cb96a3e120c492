/// <summary>
/// Shows or hides the start screen controls.
/// </summary>
public class CEStartScreen : ConvexEvent
{
	public bool enable;

	public CEStartScreen(bool enable)
	{
		this.enable = enable;
	}
}
