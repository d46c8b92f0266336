using UnityEngine;
using AdService;

public class AdmobManager : MonoBehaviour {

	// One interstitial for the whole game, since the ad covers any scene.
	public static InterstitialAd interstitial = new InterstitialAd();

	public void InsteShow () {
		interstitial.Show();
	}

	public void DestInste () {
		interstitial.Destroy();
	}
}
