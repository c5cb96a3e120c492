/// <summary>
/// The overview pager's current page.
/// </summary>
public class CEPager : ConvexEvent
{
	public int currentPage;
	public int pageCount;
	public bool sliding;

	public CEPager(int currentPage, int pageCount, bool sliding)
	{
		this.currentPage = currentPage;
		this.pageCount = pageCount;
		this.sliding = sliding;
	}
}
