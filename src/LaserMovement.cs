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
		// The bolt flies forward every frame. The flag sets its end once, on the first frame: it is
		// destroyed three seconds later.
		transform.position = transform.position + transform.forward * speed * Time.deltaTime;
		if(check)
		{
			check = false;
			Destroy(gameObject, 3f);
		}
	}
}
