// Stand-in for the Google Play Games plug-in's achievement record.
namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public string Id { get; set; }
		public bool IsIncremental { get; set; }
		public bool IsRevealed { get; set; }
		public bool IsUnlocked { get; set; }
		public int CurrentSteps { get; set; }
		public int TotalSteps { get; set; }

		public override string ToString()
		{
			return string.Format("[Achievement] id={0}, revealed={1}, unlocked={2}, steps={3}/{4}",
				Id, IsRevealed, IsUnlocked, CurrentSteps, TotalSteps);
		}
	}
}
