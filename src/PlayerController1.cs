/*
 * Drives a gameplay scene from touch input. Each new touch is cast from the HUD camera, and its
 * tag picks an action: shoot, pause, resume, leave the briefing, change zoom, retry or leave. A
 * shot casts a second ray from the centre of the main camera, where it can kill an enemy or damage
 * the train. Play is frozen with Time.timeScale 0 and the shotAllowed and
 * Parameters.GameInProgress flags in the briefing, pause, game-over and level-complete states.
 * Update ends the level once the shared kill count reaches the enemy count, and completing a level
 * saves the unlock progress that the level-selection screen reads.
 */
using UnityEngine;
using System.Collections;
using UnionAssets.FLE;

public class PlayerController1 : MonoBehaviour {

	public GameObject PauseLayer;
	public GameObject pauseButton;
	public GameObject LevelCompleteLayer;
	public GameObject GameOverLayer;
	public GameObject TrainEngine;
	public GameObject MissionBriefing;
	public GameObject currentDetonator;
	public GameObject EngineHitDetonator;
	public GameObject EnemyBloodDetonator;
	public GameObject ZoomView;
	public GameObject CrossHair;
	public GameObject TimerObject;
	public Camera HUDCamera;
	public AudioClip Shot;
	public AudioClip Blast;
	/// <summary>
	/// Gates the trigger and every zoom action; it is cleared by pause, game over and level
	/// completion.
	/// </summary>
	public bool shotAllowed = false;
	public GameObject arrowBoard;
	public GameObject TrainHealthBar;
	public GameObject PlayerHealthBar;
	
	public GameObject[] Enemies;
	/// <summary>
	/// Set by the first GameCheck call and never cleared in this class.
	/// </summary>
	private bool GameOverAdDisplayed = false;
	private ScoreEffect ScoreScript;
	bool zoomPressed;
	bool zoom;
	bool IsReloading;
	float x,y;
	Ray rayButton;
	Ray rayObject;
	RaycastHit hitButton;
	RaycastHit hitObject;
	GameObject obj;
	float StandardFOV;
	/// <summary>
	/// Level1 on entering the scope, raised to at most Level4 by Zoom+, and set to Level0 on
	/// leaving.
	/// </summary>
	ScopeLevel ZoomLevel;
	float minFov = 15f;
	float maxFov = 90f;

	float explosionLife = 2.0f;
	/// <summary>
	/// Taken from the field of view on each step. With a standard view of 60, the scope opens at
	/// 50, and Zoom+ goes to 40, 30 and 20; with a standard of 50, the last step would be clamped
	/// to 15.
	/// </summary>
	float AmountToZoom = 10; 
	/// <summary>
	/// Used directly as the x scale of TrainHealthBar, as playerHealth is for PlayerHealthBar.
	/// </summary>
	float trainHealth = 0.8f;
	float playerHealth = 0.8f;
	
	void Start () 
	{
		TimerObject.GetComponent<canvashandler> ().RestartTimer = true;
		StandardFOV = Camera.main.fieldOfView;
		x = y = 0f;
		Constants.Sensitivity = 10f;
		Constants.State = Constants.Game_State.In_Briefing;
		Parameters.GameInProgress = false;
		// Scaled time stops here, which also holds any WaitForSeconds coroutine until the briefing
		// is cleared.
		Time.timeScale = 0;
		pauseButton.collider.enabled = false;
		MissionBriefing.SetActive (true);
		zoom = false;
		IsReloading = false;
		shotAllowed = true;
		// Collected once here and read only by a log line in FiringControl.
		Enemies = GameObject.FindGameObjectsWithTag ("ParentEnemy");

	}
	
	/// <summary>
	/// Holds zoomPressed for half a second so one tap cannot toggle the scope twice; zoom runs only
	/// while the game is in progress, so time is not frozen during the wait.
	/// </summary>
	IEnumerator RefreshZoomCall()
	{
		yield return new WaitForSeconds (0.5f);
		zoomPressed = false;
	}
	
	enum ScopeLevel
	{
		Level0 = 0,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4
	};
	
	// Update is called once per frame
	void Update () 
	{
		// Escape toggles pause in both directions, but resumes only from the pause layer, not from
		// the briefing, game over or level end. The pause button's collider is left as it is
		// here, unlike the on-screen pause and resume.
		if( Input.GetKeyDown(KeyCode.Escape))
		{
			if (Parameters.GameInProgress) 
			{
				Parameters.GameInProgress = false;
				PauseLayer.SetActive (true);
				shotAllowed = false;
				Time.timeScale = 0;
				this.gameObject.GetComponent<MouseLooking> ().enabled = false;
				Constants.State = Constants.Game_State.In_Pause;
			} 
			else if (!Parameters.GameInProgress && PauseLayer.activeSelf) 
			{
				Parameters.GameInProgress = true;
				Time.timeScale = 1;
				PauseLayer.SetActive (false);
				shotAllowed = true;
				if(Parameters.Constants.CameraMovementAllowed)
					this.gameObject.GetComponent<MouseLooking> ().enabled = true;
				Constants.State = Constants.Game_State.In_Game;
			}
		}
		
		FiringControl();

		// Checked every frame; since Update still runs when time is frozen, LevelComplete repeats
		// each frame while the counts stay equal.
		if(Parameters.Constants.EnemiesKilled == Parameters.Constants.MaxEnemiesAllowedOnTrain)
		{
			LevelComplete();
		}

	}
	
	
	IEnumerator PlayerHealth()
	{
		Parameters.Variables.PlayerHealthDecreaseAllowed = true;
		// Holds the shared flag true for a random 1 to 3 seconds before one health loss.
		yield return new WaitForSeconds(Random.Range(1f,3f));
		DecreasePlayerHealth();
		Parameters.Variables.PlayerHealthDecreaseAllowed = false;
	}
	
	public void DecreasePlayerHealth()
	{
		Debug.Log("DecreasePlayerHealth : ");
		// The float Range includes both ends, so each loss is 0 to 0.05. For example, 0.22 minus
		// 0.04 leaves 0.18, which then meets the second check and ends the game in the same call.
		float reduceValue = Random.Range(0.0f,0.05f);
		if(playerHealth >= 0.2f)
		{
			playerHealth-= reduceValue;
			Debug.Log ("Reduction : " + playerHealth);
			PlayerHealthBar.transform.localScale = new Vector3(playerHealth,1, 1f);
			Debug.Log("Image scale: " + PlayerHealthBar.transform.localScale.x);
		}
		if(playerHealth <= 0.2f)
		{
			GameCheck();
		}
	}
	
	void ActivateDestroyTrain()
	{
		if(!Parameters.Constants.StopTrain)
		{
			arrowBoard.SetActive(true);
			Parameters.Constants.TrainSHotAllowed = true;
		}
	}
	
	/// <summary>
	/// Each hit while health is at least 0.2 removes 0.1, so from 0.8 about six hits reach the
	/// threshold. At that point StopTrain is set and the blast plays, and any later allowed hit
	/// repeats the blast branch.
	/// </summary>
	void ReduceTrainHealth()
	{
		if(trainHealth >= 0.2f)
		{
			trainHealth-= 0.1f;
			Instantiate(EngineHitDetonator,TrainEngine.transform.position, Quaternion.identity);
			TrainHealthBar.transform.localScale = new Vector3(trainHealth,1f, 1f);
			Debug.Log("Image scale: " + TrainHealthBar.transform.localScale.x);
		}
		if(trainHealth <= 0.2f)
		{
			Parameters.Constants.StopTrain = true;
			Instantiate(currentDetonator, TrainEngine.transform.position , Quaternion.identity);
			arrowBoard.SetActive(false);
			AudioSource.PlayClipAtPoint(Blast,transform.position,0.1f);
		}
		
	}
	
	/// <summary>
	/// The temporary object is destroyed after one second, which also ends a longer clip and the
	/// returned source.
	/// </summary>
	AudioSource PlayClipAt(AudioClip clip, Vector3 pos) 
	{
		GameObject tempGO = new GameObject("TempAudio"); // create the temp object
		tempGO.transform.position = pos; // set its position
		AudioSource aSource = tempGO.AddComponent<AudioSource>(); // add an audio source
		aSource.clip = clip; // define the clip
		aSource.Play(); // start the sound
		Debug.Log("clip.length: " + clip.length);
		Destroy(tempGO, 1f); // destroy object after one second
		return aSource; // return the AudioSource reference
	}
	
	/// <summary>
	/// Puts the game into the frozen end state, like LevelComplete, but shows the game-over layer
	/// and saves nothing.
	/// </summary>
	void GameCheck()
	{
		pauseButton.collider.enabled = false;
		Parameters.GameInProgress = false;
		GameOverLayer.SetActive(true);
		shotAllowed = false;
		gameObject.GetComponent<MouseLooking> ().enabled = false;
		Time.timeScale = 0;
		if(!GameOverAdDisplayed)
		{
			GameOverAdDisplayed = true;
		}
	}
	
	
	IEnumerator AlertEnemies()
	{
		yield return new WaitForSeconds(1f);
		Parameters.Constants.EnemyAlert = true;
	}
	
	void FiringControl()
	{
		Touch[] inputs = Input.touches;

		// Only touches in the Began phase act, and a single touch runs every tag check below in
		// order.
		for(int i=0;i<Input.touchCount;i++)
		{
			if(inputs[i].phase == TouchPhase.Began)
			{
				rayButton=HUDCamera.ScreenPointToRay(inputs[i].position);
				if(Physics.Raycast(rayButton,out hitButton,2000))
				{
					Debug.Log("Touched: " + hitButton.collider.tag);
					// The first allowed shot sets the shared EnemyAlert flag.
					if(hitButton.collider.tag=="Trigger" && !IsReloading && shotAllowed)
					{
						Debug.Log("hitButton.collider.tag "+ hitButton.collider.tag);
						if(!Parameters.Constants.EnemyAlert)
						{
							Parameters.Constants.EnemyAlert = true;
							Debug.Log("Enemies : " + Enemies.Length);
						}
						PlayClipAt (Shot, transform.position); // play clip
						// Integer division sets the shot point, for example 1081 / 2 = 540, so the
						// shot goes through the screen centre under the crosshair.
						x = Screen.width/2;
						y = Screen.height/2;
						rayObject=Camera.main.ScreenPointToRay(new Vector3(x,y,0));
						
						if(Physics.Raycast(rayObject,out hitObject,2000))
						{
							Debug.Log("hitObject.collider.tag ! "+ hitObject.collider.tag);
							if(hitObject.collider.tag=="enemy")
							{
								Debug.Log("Enemy is SHot!");
								KillEnemy(hitObject);
							}
							if(hitObject.collider.tag=="trainCollider" && Parameters.Constants.TrainSHotAllowed)
								ReduceTrainHealth();
						}
					}
					if(hitButton.collider.tag == "tunnel")
					{
						Debug.Log("tunnel is hit!");
					}
					if(hitButton.collider.tag == "trainCollider")
					{
						Debug.Log("train is hit!");					
					}
					// Unlike Escape, this also disables the pause button's collider and leaves
					// MouseLooking and Constants.State unchanged; ResumeButton turns the collider
					// back on.
					if(hitButton.collider.tag == "PauseButton" )
					{
						pauseButton.collider.enabled = false;
						Parameters.GameInProgress = false;
						PauseLayer.SetActive(true);
						shotAllowed = false;
						Time.timeScale = 0;
						
					}
					if(hitButton.collider.tag == "HomeButton" )
					{
						Application.LoadLevel("MainMenuScene");
					}
					if(hitButton.collider.tag == "ResumeButton" )
					{
						pauseButton.collider.enabled = true;
						Parameters.GameInProgress = true;
						Time.timeScale = 1;
						PauseLayer.SetActive(false);
						shotAllowed = true;
						if(Parameters.Constants.CameraMovementAllowed)
							gameObject.GetComponent<MouseLooking> ().enabled = true;
					}
					if(hitButton.collider.tag == "ClearInstructionButton" )
					{
						// The way out of the frozen briefing state that Start sets up, since
						// Escape resumes only from the pause layer.
						Parameters.GameInProgress = true;
						pauseButton.collider.enabled = true;
						Time.timeScale = 1;
						MissionBriefing.SetActive(false);
						if(Parameters.Constants.CameraMovementAllowed)
							gameObject.GetComponent<MouseLooking> ().enabled = true;
						shotAllowed = true;
					}
					if(hitButton.collider.tag == "RetryButton" )
					{
						Application.LoadLevel(Application.loadedLevel);
					}
					if(hitButton.collider.tag == "ContinueButton" )
					{
						Application.LoadLevel("LevelSelection");
					}

					// Entering the scope narrows the view by AmountToZoom and sets sensitivity to
					// 8. Leaving restores the view captured in Start and sets sensitivity to 12,
					// not the 10 that Start used.
					if(hitButton.collider.tag == "ZoomButton" && !zoomPressed && shotAllowed && Parameters.GameInProgress)
					{
						zoomPressed = true;
						if(!zoom)
						{
							Constants.Sensitivity = 8f;
							float fov = Camera.main.fieldOfView;
							fov -= AmountToZoom;
							fov = Mathf.Clamp(fov, minFov, maxFov);
							Camera.main.fieldOfView = fov;
							ZoomView.SetActive(true);
							CrossHair.SetActive(false);
							ZoomLevel = ScopeLevel.Level1;
							zoom = true;
						}
						else if(zoom)
						{
							Constants.Sensitivity = 12f;
							float fov = StandardFOV;
							fov = Mathf.Clamp(fov, minFov, maxFov);
							Camera.main.fieldOfView = fov;
							ZoomLevel = ScopeLevel.Level0;
							ZoomView.SetActive(false);
							CrossHair.SetActive(true);
							zoom = false;
						}
						StartCoroutine("RefreshZoomCall");
					}

					// Allowed below Level4, so Zoom+ adds at most three steps above the opening
					// Level1.
					if(hitButton.collider.tag == "Zoom+" && zoom && ZoomLevel < ScopeLevel.Level4 && shotAllowed && Parameters.GameInProgress)
					{
						float fov = Camera.main.fieldOfView;
						fov -= AmountToZoom;
						fov = Mathf.Clamp(fov, minFov, maxFov);
						Camera.main.fieldOfView = fov;
						ZoomLevel=ZoomLevel+1;
						ZoomView.SetActive(true);
						CrossHair.SetActive(false);
					}
					// Stops at Level1, so closing the scope fully needs ZoomButton.
					if(hitButton.collider.tag == "Zoom-" && zoom && ZoomLevel > ScopeLevel.Level1 && shotAllowed && Parameters.GameInProgress)
					{
						float fov = Camera.main.fieldOfView;
						fov += AmountToZoom;
						fov = Mathf.Clamp(fov, minFov, maxFov);
						Camera.main.fieldOfView = fov;
						ZoomLevel=ZoomLevel-1;
						ZoomView.SetActive(true);
						CrossHair.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks up the parents of the hitObject field, not the parameter, until it finds the exact
	/// clone name; the hit must lie under such an object, or the climb runs past the root.
	/// </summary>
	GameObject GetParentMarineTroopRifleObject(RaycastHit hit)
	{
		GameObject parent = hitObject.transform.gameObject; 
		string parentName= string.Empty; 
		while(!parentName.Equals("Marine_Troop_rifle(Clone)"))
		{
			parent = parent.transform.parent.gameObject;
			parentName = parent.name;
		}
		return parent;
	}
	
	void KillEnemy(RaycastHit hit)
	{
		// The deadEnemy tag on the root stops one enemy from being counted twice, which keeps
		// EnemiesKilled in step with Update's completion check.
		GameObject targetToShot = hit.transform.root.gameObject;
		Debug.Log ("Object to destroy : " + targetToShot.name);
		if(!targetToShot.tag.Equals("deadEnemy"))
		{
			Instantiate(EnemyBloodDetonator, hit.point, Quaternion.FromToRotation(Vector3.up,hit.normal)); 
			targetToShot.animation.Play("Daying_on_back");
			targetToShot.tag = "deadEnemy";
			targetToShot.GetComponent<EnemyShooting>().enabled= false;
			Parameters.Constants.EnemiesKilled++;
		}
	}

	public void LevelComplete()
	{
		Debug.Log ("Level Completed!");
		pauseButton.collider.enabled = false;
		Parameters.GameInProgress = false;
		LevelCompleteLayer.SetActive(true);
		shotAllowed = false;
		gameObject.GetComponent<MouseLooking> ().enabled = false;
		Time.timeScale = 0;
		// Level 1 is scene 2, so completing it stores 2, and the selection screen then opens panel
		// 1, the second level, because 1 + 1 > 2 is false.
		if (Application.loadedLevel > PlayerPrefs.GetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED))
		{
			PlayerPrefs.SetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED, Application.loadedLevel);
		}
	}
	
	/// <summary>
	/// Repeats LevelComplete after 0.75 seconds of scaled time, so the wait cannot finish while
	/// time is frozen.
	/// </summary>
	IEnumerator levelCompleted()
	{
		yield return  new WaitForSeconds(0.75f);
		pauseButton.collider.enabled = false;
		Parameters.GameInProgress = false;
		LevelCompleteLayer.SetActive(true);
		shotAllowed = false;
		gameObject.GetComponent<MouseLooking> ().enabled = false;
		Time.timeScale = 0;
		if (Application.loadedLevel > PlayerPrefs.GetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED))
		{
			PlayerPrefs.SetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED, Application.loadedLevel);
		}
	}
}
