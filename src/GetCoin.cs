using UnityEngine;
using AdService;

public class GetCoin : MonoBehaviour {

	public static int AdFlag;

	public void GetCoinButtonPush () {
		RewardedAd rewardedAd = new RewardedAd();
		// Result.Update turns the flag into the 50-coin animation.
		rewardedAd.OnAdClosed += () => Result.closeAdFlag = true;
		rewardedAd.Show();
	}
}
