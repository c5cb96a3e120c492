/// <summary>
/// Starts or stops a music track.
/// </summary>
public class CEMusic : ConvexEvent
{
	public MusicType musicType;
	public bool start;

	public CEMusic(MusicType musicType, bool start)
	{
		this.musicType = musicType;
		this.start = start;
	}
}
