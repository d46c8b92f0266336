using UnityEngine;

public class GameDirector : MonoBehaviour {

	public static bool Startflag = false;
	public GameObject Hand;
	public GameObject[] FallPrefabs;
	float span = 1.0f;
	float delta = 0;

	// Update is called once per frame
	void Update () {
		// Holding the pointer starts the round and moves the hand to the pointer's x.
		if(Input.GetMouseButton(0)){
			Startflag = true;
			Vector3 pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Hand.transform.position = new Vector2(pointerPos.x, Hand.transform.position.y);
		}

		if(Startflag){
			delta += Time.deltaTime;
			if(delta > span){
				delta = 0;
				FallObject();
			}
		}
	}

	/// <summary>
	/// Drops a wall or a pickup, chosen at random, from above the view at a random x.
	/// </summary>
	void FallObject () {
		GameObject fallObj = Instantiate(FallPrefabs[Random.Range(0, FallPrefabs.Length)]) as GameObject;
		fallObj.transform.position = new Vector2(Random.Range(-2.5f, 2.5f), 6.0f);
	}
}
