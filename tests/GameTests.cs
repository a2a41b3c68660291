/*
 * Drives the whole game through Program.Start and Program.Run, one command per frame, and checks
 * the scripts' shared statics, the objects in the live scene and the lines printed to the console.
 * The constructor resets the statics that would carry over from an earlier test and points Console
 * at screen, so printed lines such as "open", "show" and "play" can be searched. The helpers look
 * objects up on each use, because a scene load empties the live list and builds new objects.
 * Seeding Random through Program.Start makes the chance events repeatable.
 */
using System.IO;
using System.Linq;
using UnionAssets.FLE;
using UnityEngine;
using Xunit;

// The scripts' statics, PlayerPrefs and Time.timeScale outlive a scene: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each part of the game as a player runs it, through the example's scenes and commands.
public class GameTests
{
	/// <summary>
	/// Collects every line the game and the engine print during one test.
	/// </summary>
	StringWriter screen = new StringWriter();

	// Each test starts as a first launch.
	public GameTests ()
	{
		PlayerPrefs.DeleteAll();
		// Program.Start resets neither of these, and level selection opens on
		// current_level_screen, so a page left by an earlier test would carry over.
		Constants.current_level_screen = 0;
		Constants.ShowRateAppDialog = true;
		MobileNativeRateUs.shown = null;
		// A test that ends in a pause, a level end or game over would otherwise leave the next one
		// frozen at timeScale 0.
		Time.timeScale = 1;
		System.Console.SetOut(screen);
	}

	static void Play (params string[] commands)
	{
		foreach(string command in commands)
			Program.Run(command);
	}

	/// <summary>
	/// Found again on each use: once a scene is loaded, the objects held before are no longer in
	/// Engine.live.
	/// </summary>
	static LevelSelectionPage Page => Object.FindObjectOfType<LevelSelectionPage>();
	static PlayerController1 Player => Object.FindObjectOfType<PlayerController1>();
	static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("ParentEnemy");
	/// <summary>
	/// The stub's GetInt gives 0 for a key that was never set.
	/// </summary>
	static int Unlocked => PlayerPrefs.GetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED);

	static void InLevel1 ()
	{
		// Seed 1 makes the rate prompt's chance repeatable; Level1 on page 0 loads scene 2, and
		// clearing the briefing starts play.
		Program.Start(1);
		Play("tap Level1", "tap ClearInstructionButton");
	}

	// The spawn points stand 10 degrees apart from -30 to 40: one shot at each.
	static void ShootAll ()
	{
		// The tests take one look unit as 10 degrees here: -3 faces the point at -30, and each
		// "look 1 0" after a shot steps to the next point.
		Play("look -3 0");
		for(int i = 0; i < 8; i++)
			Play("tap Trigger", "look 1 0");
	}

	static bool Prompt ()
	{
		// Restarts level selection with up to 30 seeds until one brings up the rate dialog; false
		// means none did.
		for(int seed = 0; seed < 30 && MobileNativeRateUs.shown == null; seed++)
			Program.Start(seed);
		return MobileNativeRateUs.shown != null;
	}

	[Fact]
	public void LevelSelectionOpensOnTheFirstPageWithMusicAsSet ()
	{
		Program.Start(1);
		// A first launch stores one unlocked level while the scene starts.
		Assert.Equal(1, Unlocked);
		Assert.True(Page.Levels[0].activeSelf);
		Assert.False(Page.lockScreen.activeSelf);
		// Music plays only once PlayerPrefs "Audio" is 1, which is read when the scene starts
		// again.
		Assert.False(Page.audio.isPlaying);
		PlayerPrefs.SetInt("Audio", 1);
		Program.Start(1);
		Assert.True(Page.audio.isPlaying);
	}

	[Fact]
	public void PagesGoDownAndUpWithinTheTenAndShowTheLock ()
	{
		Program.Start(1);
		// Up on page 0 stays on page 0, then down reaches page 1, which is locked while only one
		// level is open.
		Play("tap up", "tap down");
		Assert.Equal(1, Constants.current_level_screen);
		Assert.True(Page.Levels[1].activeSelf && Page.lockScreen.activeSelf && Page.next_locked.activeSelf);
		Assert.False(Page.Levels[1].collider.enabled);
		Play("tap up");
		Assert.Equal(0, Constants.current_level_screen);
		Assert.True(Page.Levels[0].activeSelf);
		Assert.False(Page.Levels[1].activeSelf || Page.lockScreen.activeSelf);
		// Twelve downs from page 0 stop at the tenth page, index 9.
		for(int i = 0; i < 12; i++)
			Play("tap down");
		Assert.Equal(9, Constants.current_level_screen);
		Assert.True(Page.Levels[9].activeSelf);
	}

	[Fact]
	public void ChoosingAnOpenLevelShowsLoadingAndLoadsItsScene ()
	{
		Program.Start(1);
		LevelSelectionPage page = Page;
		// Level2 is still locked, so its tap neither loads a scene nor shows LoadingView, and
		// scene 1 stays loaded.
		Play("tap down", "tap Level2");
		Assert.True(Application.loadedLevel == 1 && !page.LoadingView.activeSelf);
		Play("tap up", "tap Level1");
		// page was taken before the load, because FindObjectOfType no longer finds it once scene 2
		// is built.
		Assert.True(page.LoadingView.activeSelf);
		Assert.Equal(1, Constants.selectedLevel);
		Assert.Equal(2, Application.loadedLevel);
		PlayerPrefs.SetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED, 2);
		Program.Start(1);
		Play("tap down", "tap Level2");
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void LeavingGoesToTheMainMenuQuitsOrOpensTheStore ()
	{
		Program.Start(1);
		Play("tap BackToMainMenu");
		Assert.Equal(0, Application.loadedLevel);
		Program.Start(1);
		// Escape on level selection also leads to the main menu, scene 0.
		Play("key Escape");
		Assert.Equal(0, Application.loadedLevel);
		Program.Start(1);
		Play("tap RateButton");
		Assert.Contains("open market://details?id=" + Constants.GAME_PACKAGE_NAME, screen.ToString());
		Play("tap Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void RatePromptShowsOnAboutOneVisitInThreeUntilRatedOrDeclined ()
	{
		int shown = 0;
		// Counts how many of 30 seeded visits bring up the dialog; 5 to 15 allows for about one in
		// three.
		for(int seed = 0; seed < 30; seed++)
		{
			Program.Start(seed);
			shown += MobileNativeRateUs.shown != null ? 1 : 0;
			// Clearing shown lets the next visit be counted on its own.
			MobileNativeRateUs.shown = null;
		}
		Assert.InRange(shown, 5, 15);
		Assert.True(Prompt());
		// REMIND lets the prompt come back, DECLINED stops it, and setting ShowRateAppDialog again
		// brings it back until RATED, which opens the store and stops it too.
		Play("answer REMIND");
		Assert.True(Prompt());
		Play("answer DECLINED");
		Assert.False(Prompt());
		Constants.ShowRateAppDialog = true;
		Assert.True(Prompt());
		Play("answer RATED");
		Assert.Contains("open market://details?id=" + Constants.GAME_PACKAGE_NAME, screen.ToString());
		Assert.False(Prompt());
	}

	[Fact]
	public void LevelStartSpawnsSevenEnemiesAtDistinctPointsWithIdleAnimations ()
	{
		Program.Start(1);
		Play("tap Level1");
		string[] idle = Object.FindObjectOfType<GameManager1>().Idle_Animations;
		// Seven of the eight spawn points get an enemy at level 1, each joined to a different
		// point and standing on it.
		Assert.Equal(7, Enemies.Length);
		Assert.Equal(7, Enemies.Select(e => e.GetComponent<FixedJoint>().connectedBody).Distinct().Count());
		foreach(GameObject enemy in Enemies)
		{
			Assert.Equal(enemy.GetComponent<FixedJoint>().connectedBody.transform.position, enemy.transform.position);
			Assert.Contains(idle, name => enemy.animation.IsPlaying(name));
		}
		Assert.Equal(7, Parameters.Constants.MaxEnemiesAllowedOnTrain);
		PlayerPrefs.SetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED, 5);
		// The loop counter is the page itself: page 2 holds Level3 and page 3 Level4, whose caps
		// are 12 and 13, and Start(1) reopens level selection on that page.
		for(Constants.current_level_screen = 2; Constants.current_level_screen < 4; Constants.current_level_screen++)
		{
			Program.Start(1);
			Play("tap Level" + (Constants.current_level_screen + 1));
			Assert.Equal(10 + Constants.current_level_screen, Parameters.Constants.MaxEnemiesAllowedOnTrain);
		}
	}

	[Fact]
	public void BriefingHoldsTheLevelFrozenUntilCleared ()
	{
		Program.Start(1);
		// While the briefing is up, pause and Escape change nothing, and at timeScale 0 the
		// 100-second wait moves no time on.
		Play("tap Level1", "tap PauseButton", "key Escape", "wait 100");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Player.MissionBriefing.activeSelf && !Player.PauseLayer.activeSelf && !Player.arrowBoard.activeSelf);
		Play("tap ClearInstructionButton");
		Assert.Equal(1, Time.timeScale);
		Assert.True(!Player.MissionBriefing.activeSelf && Player.pauseButton.collider.enabled && Parameters.GameInProgress);
	}

	[Fact]
	public void PauseAndResumeByButtonAndEscapeThenHome ()
	{
		InLevel1();
		Play("tap PauseButton");
		Assert.True(Player.PauseLayer.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Play("tap ResumeButton");
		Assert.False(Player.PauseLayer.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Play("key Escape");
		Assert.True(Player.PauseLayer.activeSelf);
		Assert.Equal(Constants.Game_State.In_Pause, Constants.State);
		Play("key Escape");
		Assert.False(Player.PauseLayer.activeSelf);
		Assert.Equal(Constants.Game_State.In_Game, Constants.State);
		Play("tap PauseButton", "tap HomeButton");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void FirstShotAlertsAndAHitEnemyDiesOnce ()
	{
		InLevel1();
		// Tilting up 5 units aims over the enemies, so this shot only alerts them.
		Play("look 0 5", "tap Trigger");
		Assert.True(Parameters.Constants.EnemyAlert);
		Assert.Equal(0, Parameters.Constants.EnemiesKilled);
		GameObject enemy = Enemies[0];
		double yaw = System.Math.Atan2(enemy.transform.position.x, enemy.transform.position.z) * 180 / System.Math.PI;
		// The look turns to the enemy's yaw in 10-degree units and tilts back level; of the two
		// triggers, the kill count goes up only once.
		Play("look " + System.Math.Round(yaw / 10) + " -5", "tap Trigger", "tap Trigger");
		Assert.Equal("deadEnemy", enemy.tag);
		Assert.True(enemy.animation.IsPlaying("Daying_on_back") && !enemy.GetComponent<EnemyShooting>().enabled);
		Assert.Equal(1, Parameters.Constants.EnemiesKilled);
		Assert.Contains("show BloodDetonator(Clone)", screen.ToString());
	}

	[Fact]
	public void ScopeTogglesWithAHalfSecondGuardAndStepsFromLevel1ToLevel4 ()
	{
		InLevel1();
		// The second ZoomButton comes 0.02 seconds after the first, inside the half-second guard,
		// so the scope stays on at 80 degrees with sensitivity 8.
		Play("tap Zoom+", "tap ZoomButton", "tap ZoomButton");
		Assert.Equal(80, Camera.main.fieldOfView);
		Assert.Equal(8, Constants.Sensitivity);
		Assert.True(Player.ZoomView.activeSelf && !Player.CrossHair.activeSelf);
		Play("tap Zoom+", "tap Zoom+", "tap Zoom+", "tap Zoom+");
		// Four steps either way stop at 50 and at 80.
		Assert.Equal(50, Camera.main.fieldOfView);
		Play("tap Zoom-", "tap Zoom-", "tap Zoom-", "tap Zoom-");
		Assert.Equal(80, Camera.main.fieldOfView);
		// After half a second the toggle works again, giving back 90 degrees and sensitivity 12.
		Play("wait 0.5", "tap ZoomButton");
		Assert.Equal(90, Camera.main.fieldOfView);
		Assert.Equal(12, Constants.Sensitivity);
		Assert.True(!Player.ZoomView.activeSelf && Player.CrossHair.activeSelf);
	}

	[Fact]
	public void KillingAllEnemiesCompletesTheLevelAndUnlocksTheNext ()
	{
		InLevel1();
		ShootAll();
		Assert.True(Player.LevelCompleteLayer.activeSelf);
		Assert.Equal(0, Time.timeScale);
		// Finishing level 1 stores a second unlocked level at once.
		Assert.Equal(2, Unlocked);
		Play("tap RetryButton");
		// Retry reloads scene 2 with all seven enemies back and the kill count reset.
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(7, Enemies.Length);
		Assert.Equal(0, Parameters.Constants.EnemiesKilled);
		Play("tap ClearInstructionButton");
		ShootAll();
		// Continue returns to level selection, where page 1 is now open.
		Play("tap ContinueButton", "tap down");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Page.lockScreen.activeSelf);
	}

	[Fact]
	public void EnemyFireWearsHealthDownToGameOverAtTwoTenths ()
	{
		InLevel1();
		Transform bar = Player.PlayerHealthBar.transform;
		Play("wait 5", "look 0 5", "tap Trigger");
		// health starts at 0.8, so only drops below it are checked, each at most 0.05; last keeps
		// the value before the latest drop, so game over must come on the first drop to 0.2 or
		// less.
		float health = 0.8f, last = 1;
		// Up to 300 one-second frames, stopping at game over.
		for(int i = 0; i < 300 && !Player.GameOverLayer.activeSelf; i++)
		{
			Play("wait 1");
			if(bar.localScale.x < health)
			{
				Assert.InRange(health - bar.localScale.x, 0, 0.05f);
				last = health;
				health = bar.localScale.x;
			}
		}
		Assert.True(Player.GameOverLayer.activeSelf && health <= 0.2f && last > 0.2f);
		Assert.Equal(0, Time.timeScale);
		// The game-over freeze holds through waiting and Escape, and the bar stays where it fell.
		Play("wait 10", "key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(health, bar.localScale.x);
		Play("tap RetryButton");
		Assert.Equal(7, Enemies.Length);
	}

	[Fact]
	public void MouseTurnsTheCameraOnlyWhilePlayIsOn ()
	{
		Program.Start(1);
		Play("tap Level1", "look 3 0");
		// Before the briefing is cleared the view does not turn.
		Assert.Equal(0, Camera.main.transform.forward.x, 3);
		Play("tap ClearInstructionButton", "tap ZoomButton", "look 5 0");
		// Zoomed, 5 units at sensitivity 8 turn the view 40 degrees, and sin 40° is about 0.643.
		Assert.Equal(0.643, Camera.main.transform.forward.x, 3);
		Play("key Escape", "look 5 0");
		// Paused by Escape, the view holds still.
		Assert.Equal(0.643, Camera.main.transform.forward.x, 3);
	}

	[Fact]
	public void EnemyLaserFliesTowardThePlayerAndGoes ()
	{
		InLevel1();
		Play("look 0 5", "tap Trigger");
		LaserMovement laser = Object.FindObjectOfType<LaserMovement>();
		Vector3 start = laser.transform.position;
		Play("wait 0.1", "wait 0.1");
		// Two 0.1-second frames bring the laser 1.4 units nearer the player at the origin, 7 units
		// a second.
		Assert.Equal(1.4, start.magnitude - laser.transform.position.magnitude, 3);
		Play("wait 3");
		// Three seconds later that laser is gone; another may have been fired since.
		Assert.NotSame(laser, Object.FindObjectOfType<LaserMovement>());
	}

	[Fact]
	public void TrainCanBeShotOnlyAfterTheWaveTimerAndStopsAtTwoTenths ()
	{
		InLevel1();
		// Turned to -50 degrees the view faces the train engine, but shots before the wave timer
		// ends leave its health at 1; the timer runs out within the following second.
		Play("look -5 0", "tap Trigger", "wait 89", "tap Trigger");
		Assert.True(Player.TrainHealthBar.transform.localScale.x == 1 && !Player.arrowBoard.activeSelf);
		Play("wait 1");
		Assert.True(Player.arrowBoard.activeSelf);
		// Five hits take the bar from 1 to 0.3, 0.14 each; the sixth brings it to 0.16, which
		// stops the train and plays the blast.
		Play("tap Trigger", "tap Trigger", "tap Trigger", "tap Trigger", "tap Trigger");
		Assert.Equal(0.3, Player.TrainHealthBar.transform.localScale.x, 3);
		Assert.False(Parameters.Constants.StopTrain);
		Play("tap Trigger");
		Assert.True(Parameters.Constants.StopTrain && !Player.arrowBoard.activeSelf);
		Assert.Contains("play Blast", screen.ToString());
	}

	[Fact]
	public void LevelCompleteNeverLowersTheUnlockCount ()
	{
		// An unlock count above the one a win would store is kept.
		PlayerPrefs.SetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED, 5);
		InLevel1();
		ShootAll();
		Assert.True(Player.LevelCompleteLayer.activeSelf);
		Assert.Equal(5, Unlocked);
	}
}
