/// <summary>
/// Holds string constants that name achievement and leaderboard identifiers, so callers refer to
/// each one through a named member instead of repeating the literal text.
/// </summary>
public static class GPGSIDs {
	/// <summary>
	/// The combo achievements (4, 8, 16, 32, 64, 250, 500, 1000) and score achievements (2000,
	/// 4000, 8000) are declared out of numeric order.
	/// </summary>
	public const string achievement_8_combo = "ACHIEVEMENT_8_COMBO_ID";
	public const string achievement_welcome = "ACHIEVEMENT_WELCOME_ID";
	public const string achievement_250_combo = "ACHIEVEMENT_250_COMBO_ID";
	public const string achievement_16_combo = "ACHIEVEMENT_16_COMBO_ID";
	public const string achievement_500_combo = "ACHIEVEMENT_500_COMBO_ID";
	public const string achievement_32_combo = "ACHIEVEMENT_32_COMBO_ID";
	public const string achievement_1000_combo = "ACHIEVEMENT_1000_COMBO_ID";
	public const string achievement_4000_score = "ACHIEVEMENT_4000_SCORE_ID";
	public const string achievement_64_combo = "ACHIEVEMENT_64_COMBO_ID";
	/// <summary>
	/// This is the only leaderboard constant; every other member names an achievement.
	/// </summary>
	public const string leaderboard_ranking = "LEADERBOARD_RANKING_ID";
	public const string achievement_4_combo = "ACHIEVEMENT_4_COMBO_ID";
	public const string achievement_2000_score = "ACHIEVEMENT_2000_SCORE_ID";
	public const string achievement_8000_score = "ACHIEVEMENT_8000_SCORE_ID";
	public const string achievement_review = "ACHIEVEMENT_REVIEW_ID";
}
