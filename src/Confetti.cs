/*
 * Waits 1.5 seconds, then fades the sprite's alpha from 1 toward 0 in ten steps 0.05 seconds
 * apart, then destroys its GameObject.
 */
using UnityEngine;
using System.Collections;

public class Confetti : MonoBehaviour {

	float fade = 1;
	// Use this for initialization
	void Start () {
		StartCoroutine ("Destroy");
	}
	
	// Update is called once per frame
	void Update () {

	}

	IEnumerator Destroy(){
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < 10; i++) {
			// After ten steps of 0.1 the alpha is about zero, about two seconds after Start.
			fade -= 0.1f;
			GetComponent<SpriteRenderer> ().color = new Color (GetComponent<SpriteRenderer> ().color.r, GetComponent<SpriteRenderer> ().color.g, GetComponent<SpriteRenderer> ().color.b, fade );
			yield return new WaitForSeconds (0.05f);
		}
		Destroy (this.gameObject);
	}
}
