/// <summary>
/// The answer to a CEConfirmation.
/// </summary>
public class CEConfirmationResult : ConvexEvent
{
	public ConfirmationType type;
	public bool yes;

	public CEConfirmationResult(ConfirmationType type, bool yes)
	{
		this.type = type;
		this.yes = yes;
	}
}
