/// <summary>
/// Menu zoom and mode-view progress; t runs from 0 to 1 while zooming.
/// </summary>
public class CEMenuEvent : ConvexEvent
{
	public enum Type
	{
		ModeButtonClicked,
		EnterZoomIn,
		ZoomingIn,
		LeaveZoomIn,
		EnterModeView,
		LeaveModeView,
		EnterZoomOut,
		ZoomingOut,
		LeaveZoomOut,
	}

	public Type type;
	public ModeButton modeButton;
	public float modeButtonDisplacement;
	public float t;

	public CEMenuEvent(Type type, ModeButton modeButton, float t = 0.0f)
	{
		this.type = type;
		this.modeButton = modeButton;
		this.t = t;
	}
}
