using UnityEngine;

public class LaserMovement : MonoBehaviour 
{
	public float speed = 7f;
	bool check;
	void Start () 
	{
		check = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The flag makes the move run once only, on the first frame, before the object is
		// destroyed.
		if(check)
		{
			check = false;
			transform.position = transform.position + transform.forward * speed * Time.deltaTime;
			Destroy(gameObject);
		}
	}
}
