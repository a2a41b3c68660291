using System.Collections.Generic;

// The level's shared state, set by GameManager1 at each level's start and read by the player's scripts.
public class Parameters {

	public static Dictionary<int,bool> FilledEnemyPosition;
	public static bool GameInProgress;

	public class Constants
	{
		public static bool HasFired;
		public static bool EnemyAlert;
		public static bool CameraMovementAllowed;
		public static bool TrainSHotAllowed;
		public static bool StopTrain;
		public static int MaxEnemiesAllowedOnTrain;
		public static int EnemiesKilled;
		public static float TimeForWave;
	}

	public class Variables
	{
		public static bool PlayerHealthDecreaseAllowed;
	}
}
