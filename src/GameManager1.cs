/*
 * Sets up one train level's shared state and spawns its enemies. Start rebuilds the static
 * Parameters.FilledEnemyPosition table with one false entry per spawn point and resets the flags
 * and counters that other scripts read. It then calls CreateEnemies, which relies on that table:
 * each enemy takes a random free point, is joined to it, starts a random idle animation, and marks
 * the point taken.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameManager1 : MonoBehaviour {

	public string[] Idle_Animations;
	public GameObject Enemy;
	public GameObject[] PostionOfEnemy;
	public GameObject TimerObject;
	float t; 
	// Use this for initialization
	void Start () 
	{
		Parameters.FilledEnemyPosition = new Dictionary<int,bool>();
		for (int i=0;i<PostionOfEnemy.Length;i++) 
		{
			Parameters.FilledEnemyPosition.Add(i, false);
		}
		Parameters.Constants.HasFired = false;
		Parameters.Constants.EnemyAlert = false;
		Parameters.Variables.PlayerHealthDecreaseAllowed = false;
		Parameters.Constants.CameraMovementAllowed = true;
		TimerObject.GetComponent<canvashandler> ().RestartTimer = true;
		Parameters.Constants.TrainSHotAllowed = false;
		Parameters.Constants.StopTrain = false;
		// Reset to 7 before spawning, because CreateEnemies raises this static count on scenes 4
		// and 5 and the raised value would otherwise carry into the next load.
		Parameters.Constants.MaxEnemiesAllowedOnTrain = 7;
		Parameters.Constants.EnemiesKilled = 0;
		Parameters.Constants.TimeForWave = 90.0f;//= (1 minutes 30 seconds in between)
		CreateEnemies ();
	}

	void Update () 
	{

	}
	
	void CreateEnemies()
	{
		for(int i=0;i<Parameters.Constants.MaxEnemiesAllowedOnTrain;i++)
		{
			int pos = GetUniqueRandomPosition();
			Debug.Log("Enemy is generated at: " + pos);
			GameObject Marine_Troop_rifle = Instantiate(Enemy, 
			                                            PostionOfEnemy[pos].transform.position,
			                                            Quaternion.identity) as GameObject; 
			// The joint binds the enemy to the spawn point's rigidbody, so it follows that point.
			Marine_Troop_rifle.GetComponent<FixedJoint>().connectedBody = PostionOfEnemy[pos].rigidbody;
			// Integer Range excludes the upper bound, giving 0 to 3, so Idle_Animations needs at
			// least four entries.
			int animation_index = UnityEngine.Random.Range(0,4);
			Debug.Log("animation_index: " + animation_index);
			Debug.Log("animation_index: " + animation_index + " Idle_Animations [animation_index]: "+ Idle_Animations[animation_index]);
			Marine_Troop_rifle.animation.Play (Idle_Animations[animation_index]);
			Marine_Troop_rifle.GetComponent<EnemyShooting>().idle_animation_state = animation_index;
			Parameters.FilledEnemyPosition[pos] = true;			
		}
		// The raise comes after the loop, so this call always spawns 7; later readers of the count
		// see 12 on scene 4 and 13 on scene 5.
		if(Application.loadedLevel == 4)
			Parameters.Constants.MaxEnemiesAllowedOnTrain += 5;
		if(Application.loadedLevel == 5)
			Parameters.Constants.MaxEnemiesAllowedOnTrain += 6;
	}
	
	/// <summary>
	/// Keeps drawing until a slot is still marked false, so it returns only while a free slot
	/// exists and MaxEnemiesAllowedOnTrain must not exceed PostionOfEnemy.Length.
	/// </summary>
	int GetUniqueRandomPosition()
	{
		bool IsValidPosition = false;
		int position = -1;
		while(!IsValidPosition)
		{
			position = Random.Range(0,PostionOfEnemy.Length);
			if(!Parameters.FilledEnemyPosition[position])
				IsValidPosition = true;
		}
		return position;
	}
}
