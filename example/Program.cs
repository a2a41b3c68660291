// The host's part, which Unity plays for the game: builds each scene as the editor's scene files would
// hold it, then reads the player's input, one command a line, each one frame:
// tap TAG, key Escape, look DX DY, wait SECONDS, answer RATED|REMIND|DECLINED.
using System;
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public static class Program
{
	// Where each scene put its buttons on the screen, by tag.
	static Dictionary<string, Vector2> buttons = new Dictionary<string, Vector2>();

	public static void Main (string[] args)
	{
		// A first argument seeds UnityEngine.Random so a run can be repeated; without one the
		// stub's unseeded generator is kept.
		Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
		string line;
		// Reading stops once Application.Quit has set Engine.quit or the input ends.
		while(!Engine.quit && (line = Console.ReadLine()) != null)
			Run(line);
	}

	public static void Start (int? seed)
	{
		if(seed.HasValue)
			UnityEngine.Random.seed = seed.Value;
		Engine.quit = false;
		Engine.scenes = new[] { "MainMenuScene", "LevelSelection", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9", "Level10" };
		Engine.build = Build;
		// LoadLevel only records the scene; Frame(0) below builds it through Build and starts its
		// behaviours without moving time on, so scenes and build must be set first.
		Application.LoadLevel("LevelSelection");
		Engine.Frame(0);
	}

	public static void Run (string command)
	{
		// Runs of spaces count as one separator.
		string[] word = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float seconds = 0.02f;
		if(word.Length == 0)
			return;
		// A tag the current scene did not place is ignored, and the command only passes a frame.
		if(word[0] == "tap" && buttons.TryGetValue(word[1], out Vector2 point))
		{
			// The tap is given both as a beginning touch and as a mouse press at the same screen
			// point, so a script reading either sees it; Engine.Frame clears both after this one
			// frame.
			Input.touches = new[] { new Touch { position = point, phase = TouchPhase.Began } };
			Input.mousePosition = point;
			Input.mouseButtonDown = true;
		}
		if(word[0] == "key")
			Input.keyDown = Enum.Parse<KeyCode>(word[1]);
		if(word[0] == "look")
		{
			// These are this frame's axis deltas, which MouseLooking multiplies by
			// Constants.Sensitivity; Frame sets them back to 0.
			Input.mouseX = float.Parse(word[1]);
			Input.mouseY = float.Parse(word[2]);
		}
		if(word[0] == "wait")
			seconds = float.Parse(word[1]);
		if(word[0] == "answer" && MobileNativeRateUs.shown != null)
			MobileNativeRateUs.shown.Answer(Enum.Parse<MNDialogResult>(word[1]));
		// Except a blank line, which returned above, every command runs exactly one frame.
		Engine.Frame(seconds);
	}

	static void Build (int index)
	{
		// Each scene starts with an empty table, so taps reach only its own buttons.
		buttons.Clear();
		// Indexes 2 to 11 are Level1 to Level10 in Engine.scenes, and every one is built by the
		// same Level method.
		if(index == 0)
			Console.WriteLine("MainMenuScene: the main menu is not in this code");
		else if(index == 1)
			LevelSelection();
		else
			Level();
	}

	static void LevelSelection ()
	{
		Camera camera = MakeCamera("MainCamera", new Vector3(0, 0, 0));
		GameObject menu = new GameObject("LevelSelection");
		menu.AddComponent<AudioSource>().clip = new AudioClip { name = "Music" };
		LevelSelectionPage page = menu.AddComponent<LevelSelectionPage>();
		page.Levels = new GameObject[10];
		// Every page's level button sits at the screen centre, tagged Level1 to Level10 and named
		// Page1 to Page10, and starts hidden.
		for(int i = 0; i < 10; i++)
			page.Levels[i] = Hide(Button("Level" + (i + 1), 400, 240, camera, null, "Page" + (i + 1)));
		page.lockScreen = Hide(new GameObject("LockScreen"));
		page.next_locked = Hide(new GameObject("NextLocked"));
		page.LoadingView = Hide(new GameObject("LoadingView"));
		Button("up", 400, 420, camera);
		Button("down", 400, 60, camera);
		Button("BackToMainMenu", 60, 440, camera);
		Button("Exit", 740, 440, camera);
		Button("RateButton", 740, 60, camera);
	}

	static void Level ()
	{
		// The HUD stands far below the world, out of reach of the player's camera.
		Camera hud = MakeCamera("Untagged", new Vector3(0, -5000, 0));
		GameObject timer = new GameObject("WaveTimer");
		timer.AddComponent<canvashandler>();

		// Prefabs leave the live scene, so they get no Update and no search or ray finds them, yet
		// Instantiate can still copy them.
		GameObject laser = Prefab(new GameObject("Laser"));
		laser.AddComponent<LaserMovement>();
		GameObject enemy = new GameObject("Marine_Troop_rifle");
		enemy.tag = "ParentEnemy";
		enemy.AddComponent<FixedJoint>();
		enemy.AddComponent<Animation>();
		enemy.AddComponent<EnemyShooting>().Laser = laser;
		// The collider sits on a child tagged enemy, one unit in radius, while the parent carries
		// the tag ParentEnemy and the scripts.
		GameObject body = new GameObject("Body");
		body.tag = "enemy";
		body.AddComponent<Collider>().radius = 1;
		body.transform.parent = enemy.transform;

		// The spawn points stand on an arc in front of the player, 10 degrees apart, from -30 to 40.
		GameManager1 manager = new GameObject("GameManager").AddComponent<GameManager1>();
		// Prefab removes the Body child along with the enemy.
		manager.Enemy = Prefab(enemy);
		manager.TimerObject = timer;
		manager.Idle_Animations = new[] { "Idle_Aim", "Idle_Look", "Idle_Kneel", "Idle_Stand" };
		manager.PostionOfEnemy = new GameObject[8];
		// Eight points from -30 to 40 degrees; i = 7 gives Arc(40).
		for(int i = 0; i < 8; i++)
		{
			manager.PostionOfEnemy[i] = new GameObject("SpawnPoint" + i);
			manager.PostionOfEnemy[i].transform.position = Arc(i * 10 - 30);
			manager.PostionOfEnemy[i].AddComponent<Rigidbody>();
		}

		// This is the only MainCamera in a level, so Camera.main finds it.
		Camera view = MakeCamera("MainCamera", new Vector3(0, 0, 0));
		view.fieldOfView = 90;
		view.gameObject.AddComponent<MouseLooking>().enabled = false;
		PlayerController1 player = view.gameObject.AddComponent<PlayerController1>();
		player.HUDCamera = hud;
		player.TimerObject = timer;
		player.TrainEngine = new GameObject("TrainEngine");
		player.TrainEngine.tag = "trainCollider";
		player.TrainEngine.AddComponent<Collider>().radius = 2;
		// Arc(-50) puts the train engine 20 units out, 20 degrees left of the first spawn point.
		player.TrainEngine.transform.position = Arc(-50);
		player.currentDetonator = Prefab(new GameObject("TrainDetonator"));
		player.EngineHitDetonator = Prefab(new GameObject("EngineHitDetonator"));
		player.EnemyBloodDetonator = Prefab(new GameObject("BloodDetonator"));
		player.Shot = new AudioClip { name = "Shot", length = 1 };
		player.Blast = new AudioClip { name = "Blast", length = 2 };

		player.MissionBriefing = Hide(new GameObject("MissionBriefing"));
		// Each layer's buttons are its children, so they stay inactive, and skipped by
		// Physics.Raycast, while the layer is hidden. RetryButton and HomeButton are placed twice
		// at the same points, so one entry per tag still reaches whichever copy is showing.
		Button("ClearInstructionButton", 400, 240, hud, player.MissionBriefing);
		player.PauseLayer = Hide(new GameObject("PauseLayer"));
		Button("ResumeButton", 300, 240, hud, player.PauseLayer);
		Button("HomeButton", 500, 240, hud, player.PauseLayer);
		player.LevelCompleteLayer = Hide(new GameObject("LevelCompleteLayer"));
		Button("ContinueButton", 300, 240, hud, player.LevelCompleteLayer);
		Button("RetryButton", 400, 120, hud, player.LevelCompleteLayer);
		player.GameOverLayer = Hide(new GameObject("GameOverLayer"));
		Button("RetryButton", 400, 120, hud, player.GameOverLayer);
		Button("HomeButton", 500, 240, hud, player.GameOverLayer);
		player.pauseButton = Button("PauseButton", 760, 440, hud);
		Button("Trigger", 720, 80, hud);
		Button("ZoomButton", 720, 200, hud);
		Button("Zoom+", 720, 320, hud);
		Button("Zoom-", 620, 320, hud);
		player.ZoomView = Hide(new GameObject("ZoomView"));
		player.CrossHair = new GameObject("CrossHair");
		player.arrowBoard = Hide(new GameObject("ArrowBoard"));
		player.TrainHealthBar = new GameObject("TrainHealthBar");
		player.PlayerHealthBar = new GameObject("PlayerHealthBar");
	}

	static Camera MakeCamera (string tag, Vector3 position)
	{
		GameObject camera = new GameObject(tag == "MainCamera" ? "Camera" : "HUDCamera");
		camera.tag = tag;
		camera.transform.position = position;
		return camera.AddComponent<Camera>();
	}

	// A button at a screen point of the camera that sees it.
	static GameObject Button (string tag, float x, float y, Camera camera, GameObject parent = null, string name = null)
	{
		GameObject button = new GameObject(name ?? tag);
		button.tag = tag;
		button.AddComponent<Collider>();
		// The button stands 10 units along the ray through its screen point, so a later ray from
		// this camera through that point meets its sphere: for the HUD camera the centre, 400,240,
		// puts it at (0, -5000, 10).
		Ray ray = camera.ScreenPointToRay(new Vector3(x, y, 0));
		button.transform.position = ray.origin + ray.direction * 10;
		// The stub's positions are world positions, so parenting after placing leaves the button
		// where the ray put it.
		button.transform.parent = parent?.transform;
		// A tag placed again keeps only its last point.
		buttons[tag] = new Vector2(x, y);
		return button;
	}

	static GameObject Hide (GameObject gameObject)
	{
		// Objects hidden during Build are already inactive when the scene's Start methods run.
		gameObject.SetActive(false);
		return gameObject;
	}

	static GameObject Prefab (GameObject gameObject)
	{
		Engine.Remove(gameObject);
		return gameObject;
	}

	static Vector3 Arc (float degrees)
	{
		// Turning forward (0, 0, 1) about the up axis gives (sin, 0, cos) times 20: Arc(-30) is
		// about (-10, 0, 17.32).
		return Quaternion.Euler(0, degrees, 0) * Vector3.forward * 20;
	}
}
