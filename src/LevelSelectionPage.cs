/*
 * Runs the level-selection screen, showing one level panel at a time. Start reads the unlocked
 * count from PlayerPrefs, seeding it to 1 on first run, and shows the panel indexed by the static
 * Constants.current_level_screen, which stays set across scene loads. Update casts a ray from the
 * main camera on each click and acts on the hit collider's tag: up and down move between panels,
 * and a level tag records Constants.selectedLevel and loads that level's scene. A rate prompt may
 * also open at start, and its result decides whether it can appear again.
 */
using UnionAssets.FLE;
using UnityEngine;
using System;

public class LevelSelectionPage : MonoBehaviour {

	public GameObject[] Levels;
	public GameObject lockScreen;
	public GameObject next_locked;
	/// <summary>
	/// A one-based count, so zero-based panel index i is open when i + 1 is at most this value.
	/// </summary>
	private int levelsUnlocked = 1;
	public GameObject LoadingView;
	// Use this for initialization
	void Start () 
	{
		// GetInt returns 0 for a missing key, so music stays off unless the preference was stored
		// as 1.
		if(PlayerPrefs.GetInt("Audio") == 1)
		{
			audio.Play ();
		}
		else
		{
			audio.Stop();
		}
		Debug.Log("In start of level selection page");
		if(!PlayerPrefs.HasKey(Constants.PLAYER_PREF_LEVELS_UNLOCKED))
		{
			PlayerPrefs.SetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED, 1);
		}
		levelsUnlocked = PlayerPrefs.GetInt(Constants.PLAYER_PREF_LEVELS_UNLOCKED);
		Debug.Log ("levelsUnlocked: " + levelsUnlocked);
		Set_Current_Level_Screen (Constants.current_level_screen);

		// Integer Range(0,3) yields 0, 1 or 2, so the prompt has a one-in-three chance while
		// ShowRateAppDialog is still true.
		if(UnityEngine.Random.Range(0,3)==1 && Constants.ShowRateAppDialog)
		{
			MobileNativeRateUs rateUsPopUp = new MobileNativeRateUs("Like this game?", "Please rate to support future updates!");
			rateUsPopUp.SetAndroidAppUrl("market://details?id="+Constants.GAME_PACKAGE_NAME);
			rateUsPopUp.OnComplete += OnRatePopUpClose;
			rateUsPopUp.Start();
		}
	}

	void Reset()
	{
		// Hides the first ten panels, so Levels needs at least ten entries; this matches the 0 to
		// 9 clamp on the current screen.
		for(int i=0;i<10;i++)
		{
			Levels[i].SetActive(false);
		}
		next_locked.SetActive (false);
		lockScreen.SetActive(false);
	}

	void Set_Current_Level_Screen(int selected_level)
	{
		Reset ();
		Levels[Constants.current_level_screen].SetActive(true);
		// With levelsUnlocked 3, panel 2 gives 3 > 3, which is false, so it stays open, while
		// panel 3 gives 4 > 3 and is covered by the lock screen.
		if(selected_level+1 > levelsUnlocked)
		{
			next_locked.SetActive(true);
			lockScreen.SetActive(true);
			// With the collider off, clicks no longer reach the panel's tag, so a locked level
			// cannot be loaded.
			Levels[Constants.current_level_screen].collider.enabled = false;
		}
	}

	void ShowLoading()
	{
		LoadingView.SetActive (true);
	}
	Ray ray;
	RaycastHit hit;
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("MainMenuScene");
		}
		if(Input.GetMouseButtonDown(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray,out hit))
			{
				Debug.Log (hit.collider.tag);
				if(hit.collider.tag=="BackToMainMenu")
				{
					ShowLoading();
					Application.LoadLevel("MainMenuScene");
				}
				// Tag LevelN sets selectedLevel to N and loads scene N + 1, so Level1 opens scene
				// 2. A collider has one tag, so at most one of these checks matches.
				if(hit.collider.tag=="Level1")
				{
					ShowLoading();
					Constants.selectedLevel = 1;
					Application.LoadLevel(2);
				}
				if(hit.collider.tag=="Level2")
				{
					ShowLoading();
					Constants.selectedLevel = 2;
					Application.LoadLevel(3);
				}
				if(hit.collider.tag=="Level3")
				{
					ShowLoading();
					Constants.selectedLevel = 3;
					Application.LoadLevel(4);
				}
				if(hit.collider.tag=="Level4")
				{
					ShowLoading();
					Constants.selectedLevel = 4;
					Application.LoadLevel(5);
				}
				if(hit.collider.tag=="Level5")
				{
					ShowLoading();
					Constants.selectedLevel = 5;
					Application.LoadLevel(6);
				}
				if(hit.collider.tag=="Level6")
				{
					ShowLoading();
					Constants.selectedLevel = 6;
					Application.LoadLevel(7);
				}
				if(hit.collider.tag=="Level7")
				{
					ShowLoading();
					Constants.selectedLevel = 7;
					Application.LoadLevel(8);
				}
				if(hit.collider.tag=="Level8")
				{
					ShowLoading();
					Constants.selectedLevel = 8;
					Application.LoadLevel(9);
				}
				if(hit.collider.tag=="Level9")
				{
					ShowLoading();
					Constants.selectedLevel = 9;
					Application.LoadLevel(10);
				}
				if(hit.collider.tag=="Level10")
				{
					ShowLoading();
					Constants.selectedLevel = 10;
					Application.LoadLevel(11);
				}
				if(hit.collider.tag=="Exit")
				{
					Application.Quit();
				}
				if(hit.collider.tag=="up")
				{
					// Clamped to 0 so that pressing up on the first panel keeps showing the first
					// panel.
					Constants.current_level_screen--;
					if(Constants.current_level_screen < 0)
					{
						Constants.current_level_screen = 0;
					}
					Set_Current_Level_Screen(Constants.current_level_screen);
				}
				if(hit.collider.tag=="down")
				{
					// Clamped to 9, the last of the ten panels that Reset handles.
					Constants.current_level_screen++;
					if(Constants.current_level_screen > 9)
					{
						Constants.current_level_screen = 9;
					}
					Set_Current_Level_Screen(Constants.current_level_screen);
				}
				if(hit.collider.tag=="RateButton")
				{
					RateApp();
				}
			}
		}
	}

	private void RateApp()
	{
		Application.OpenURL("market://details?id="+Constants.GAME_PACKAGE_NAME);
	}
	/// <summary>
	/// Rating or declining turns the prompt off, while REMIND leaves the flag set, so the
	/// one-in-three chance applies on later visits to this screen.
	/// </summary>
	void OnRatePopUpClose(MNDialogResult result) {
		switch(result) {
		case MNDialogResult.RATED:
			Constants.ShowRateAppDialog = false; //yes
			break;
		case MNDialogResult.REMIND:
			//wait until we ask again
			break;
		case MNDialogResult.DECLINED:
			Constants.ShowRateAppDialog = false; //no, thanks
			break;
		}
	}
}
