using UnityEngine;

// Turns the player's camera by the mouse (or drag) axes times Constants.Sensitivity.
public class MouseLooking : MonoBehaviour {

	float rotationX, rotationY;

	void Update () 
	{
		rotationX += Input.GetAxis("Mouse X") * Constants.Sensitivity;
		rotationY += Input.GetAxis("Mouse Y") * Constants.Sensitivity;
		transform.rotation = Quaternion.Euler(-rotationY, rotationX, 0);
	}
}
