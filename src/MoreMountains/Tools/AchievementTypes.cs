namespace MoreMountains.Tools
{
	/// <summary>
	/// Same name as MiveVex.Achievement.AchievementTypes, so qualify it where both are imported.
	/// </summary>
	public enum AchievementTypes { Simple, Progress }
}
