// Stand-in for the mobile ad service: nothing is fetched or drawn; each ad shown, closed or destroyed
// writes one line to standard output.
using System;

namespace AdService {

	public class InterstitialAd {
		public bool isShown { get; private set; }

		public void Show () {
			isShown = true;
			Console.WriteLine("ad: interstitial shown");
		}

		public void Destroy () {
			isShown = false;
			Console.WriteLine("ad: interstitial destroyed");
		}
	}

	// Closes as soon as it is shown and says so to OnAdClosed.
	public class RewardedAd {
		public event Action OnAdClosed;

		public void Show () {
			Console.WriteLine("ad: rewarded ad shown");
			Console.WriteLine("ad: rewarded ad closed");
			OnAdClosed?.Invoke();
		}
	}
}
