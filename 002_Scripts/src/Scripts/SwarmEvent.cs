/// <summary>
/// Event codes with explicit values 1 to 10, where declaration order differs from numeric order.
/// </summary>
public enum SwarmEvent
{
	LoggedIn = 1,
	LoggedOut,
	LoginCanceled,
	GotLeaderboards = 6,
	GotAchievements = 8,
	
	SubmitScoreSuccess = 4,
	SubmitScoreFailed,
	SubmitAchievementSuccess = 9,
	SubmitAchievementFailed,
	CloudResult = 7
}
