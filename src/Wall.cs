using UnityEngine;

public class Wall : MonoBehaviour {

	float speed = 0.05f;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void FixedUpdate () {
		// Moves 0.05 units down on each physics step, so the speed follows the fixed timestep, not
		// the frame rate.
		transform.position = new Vector2(transform.position.x,transform.position.y - speed);
	}

	void OnCollisionEnter2D(){
		// Turns the collider off after the first hit, so later contacts pass through.
		GetComponent<BoxCollider2D>().enabled = false;
	}
}
