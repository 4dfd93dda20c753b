/*
 * Holds compile-time string constants that name one leaderboard and fifteen achievements, so other
 * code can refer to them by field instead of repeating literals.
 */
namespace MagnetGo {
	/// <summary>
	/// Const values are copied into each caller when it is compiled, so changing a value here takes
	/// effect only after dependent code is rebuilt.
	/// </summary>
	public static class GPGSIds {
		public const string leaderboard_scoreboard = "LEADERBOARD_ID_SCOREBOARD";
		/// <summary>
		/// Each value is its field name in upper case with the ACHIEVEMENT_ID_ prefix; for example,
		/// achievement_wew maps to ACHIEVEMENT_ID_WEW.
		/// </summary>
		public const string achievement_are_you_dead = "ACHIEVEMENT_ID_ARE_YOU_DEAD";
		public const string achievement_show_off = "ACHIEVEMENT_ID_SHOW_OFF";
		public const string achievement_deadloop = "ACHIEVEMENT_ID_DEADLOOP";
		public const string achievement_magnetgo = "ACHIEVEMENT_ID_MAGNETGO";
		public const string achievement_never_enough = "ACHIEVEMENT_ID_NEVER_ENOUGH";
		public const string achievement_at_least_you_tried = "ACHIEVEMENT_ID_AT_LEAST_YOU_TRIED";
		public const string achievement_semiconductor = "ACHIEVEMENT_ID_SEMICONDUCTOR";
		public const string achievement_beginner = "ACHIEVEMENT_ID_BEGINNER";
		public const string achievement_wew = "ACHIEVEMENT_ID_WEW";
		public const string achievement_lightning_bender = "ACHIEVEMENT_ID_LIGHTNING_BENDER";
		public const string achievement_halfmagnet = "ACHIEVEMENT_ID_HALFMAGNET";
		public const string achievement_conductor = "ACHIEVEMENT_ID_CONDUCTOR";
		public const string achievement_true_explorer = "ACHIEVEMENT_ID_TRUE_EXPLORER";
		public const string achievement_respect_your_dad = "ACHIEVEMENT_ID_RESPECT_YOUR_DAD";
		public const string achievement_quarter_boy = "ACHIEVEMENT_ID_QUARTER_BOY";
	}
}
