using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultCoin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine("DestroyCoin");
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Each animated coin removes itself after 1.5 seconds, which is longer than its 0.7-second
	/// flight.
	/// </summary>
	IEnumerator DestroyCoin() {
		yield return new WaitForSeconds(1.5f);
		Destroy(this.gameObject);
		yield break;
	}

}
