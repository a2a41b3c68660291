using UnityEngine;

// An enemy's gun: once the enemies are alerted and play is on, a live enemy fires a laser bolt at the
// player whenever no hit is pending, and the player's PlayerHealth coroutine does the rest.
public class EnemyShooting : MonoBehaviour {

	public int idle_animation_state;
	public GameObject Laser;

	void Update () 
	{
		if(Parameters.Constants.EnemyAlert && Parameters.GameInProgress && !Parameters.Variables.PlayerHealthDecreaseAllowed)
		{
			PlayerController1 player = FindObjectOfType<PlayerController1>();
			Instantiate(Laser, transform.position, Quaternion.FromToRotation(Vector3.forward, player.transform.position - transform.position));
			player.StartCoroutine("PlayerHealth");
		}
	}
}
