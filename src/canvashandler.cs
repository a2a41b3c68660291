using UnityEngine;

// The HUD's wave timer: RestartTimer starts it again from Parameters.Constants.TimeForWave, and when
// it runs out the player is told that the train can be shot.
public class canvashandler : MonoBehaviour {

	public bool RestartTimer;
	float timeLeft;

	void Update () 
	{
		if(RestartTimer)
		{
			RestartTimer = false;
			timeLeft = Parameters.Constants.TimeForWave;
		}
		if(timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0)
			{
				FindObjectOfType<PlayerController1>().SendMessage("ActivateDestroyTrain");
			}
		}
	}
}
