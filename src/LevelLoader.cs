public class LevelLoader {
	// The difficulty of the level being played.
	public static string difficulty = "";
}
