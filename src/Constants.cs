// The game's settings and state that outlive a scene.
public class Constants {

	public const string PLAYER_PREF_LEVELS_UNLOCKED = "LevelsUnlocked";
	// A placeholder store id: the game's real one is not in this code.
	public const string GAME_PACKAGE_NAME = "com.example.sniper";
	public static int current_level_screen = 0;
	public static bool ShowRateAppDialog = true;
	public static int selectedLevel;
	public static float Sensitivity;
	public static Game_State State;

	public enum Game_State
	{
		In_Briefing,
		In_Pause,
		In_Game
	};
}
