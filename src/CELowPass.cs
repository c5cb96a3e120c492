/// <summary>
/// Switches the music low-pass filter on or off.
/// </summary>
public class CELowPass : ConvexEvent
{
	public bool enable;

	public CELowPass(bool enable)
	{
		this.enable = enable;
	}
}
