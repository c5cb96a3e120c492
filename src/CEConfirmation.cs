/// <summary>
/// Asks for a yes/no confirmation; the answer comes back as CEConfirmationResult.
/// </summary>
public class CEConfirmation : ConvexEvent
{
	public ConfirmationType type;

	public CEConfirmation(ConfirmationType type)
	{
		this.type = type;
	}
}
