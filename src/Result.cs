/*
 * Shows the end-of-run screen: saves a new best score, adds the run's score to the saved coin
 * total, and decides whether to show the unlock prompt, an interstitial ad and the one-time review
 * panel. Static fields carry state across scene loads, so the unlock scene can spend coins and
 * mark the score as already counted, and other code can raise closeAdFlag so Update plays the
 * 50-coin reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Result : MonoBehaviour {

	public GameObject ScoreText;
	public GameObject BestScoreText;
	public GameObject CoinText;
	public GameObject UnlockBtn;
	public GameObject UnlockNGText;
	public GameObject AdmobMa;
	/// <summary>
	/// InsteNum counts result screens and goes up by one after each; starting at 3 with InsteSpan
	/// 5, the ad shows when it is 5, 10, 15 and so on, so on the third result and then every fifth.
	/// </summary>
	public static int InsteNum = 3;
	public static int InsteSpan = 5;
	/// <summary>
	/// Set only when this screen showed an interstitial, so leaving the scene destroys that ad
	/// once.
	/// </summary>
	bool adedFlag;
	public static int	coin;
	public static int	haveItemNum;
	public static bool	itemCompFlag;
	public GameObject	ModalPanel;
	public static bool	closeAdFlag;
	public GameObject	GetCoinBtn;
	public GameObject	CoinPrefab;
	public GameObject	CoinImg;
	public AudioClip	coinSound;
	int price = 250;
	static bool	coinAddedFlag;


	// Use this for initialization
	void Start () {

		int BestScore = PlayerPrefs.GetInt("BESTSCORE",0);
		int score = Broom.score;

		//ベストスコア判定処理
		if(BestScore < score){
			BestScore = score;
			PlayerPrefs.SetInt("BESTSCORE", score);
			PlayerPrefs.Save ();
		}

		//スコア処理
		ScoreText.GetComponent<Text>().text = "SCORE:" + score;
        BestScoreText.GetComponent<Text>().text = "BEST:" + BestScore;

		// A first-time player starts with 100 coins; the whole run score is added as coins once, e.g.
		// 100 + 40 = 140, and not again on the way back from the unlock scene.
		coin = PlayerPrefs.GetInt("COIN", 100);
		if(!coinAddedFlag)
			coin += score;
		// Cleared right after use so the next run's score is added again.
		coinAddedFlag = false;
		CoinText.GetComponent<Text>().text = "" + coin;
		PlayerPrefs.SetInt("COIN", coin);
		PlayerPrefs.Save();

		//アイテム全解除処理
		if(haveItemNum >= 14){
			UnlockBtn.SetActive(false);
			itemCompFlag = true;
		}
		if(coin >= price) {
			//アイテムが解除可能かのアニメーション
			Animator UnlockBtnAnim = UnlockBtn.GetComponent<Animator>();
			UnlockBtnAnim.SetBool("unlockBtnAnim", true);
			UnlockBtn.transform.SetAsLastSibling();
		}

		//インステの表示
		if(InsteNum % InsteSpan == 0){
			AdmobManager AdManager = AdmobMa.GetComponent<AdmobManager>();
	 		AdManager.InsteShow();
			adedFlag = true;
		}
        InsteNum++;

		//レビュー処理
		int reviewFlag = PlayerPrefs.GetInt("REVIEWFLAG",0);
		// The review panel is shown at most once, remembered through REVIEWFLAG, and only after
		// haveItemNum reaches 3.
		if(reviewFlag == 0 && haveItemNum >= 3){
			ModalPanel.SetActive(true);
			PlayerPrefs.SetInt("REVIEWFLAG", 1);
			PlayerPrefs.Save();
		}

		haveItemNum = 0;

	}

	// Update is called once per frame
	void Update () {

		if(closeAdFlag == true){
			StartCoroutine("CoinAnim");
			closeAdFlag = false;
		}

	}

	IEnumerator CoinAnim() {
		GetCoin.AdFlag++;
		// The full 50-coin reward is saved before the animation; the loop then adds 2 coins 25
		// times, so the shown total ends at the same coin + 50.
		PlayerPrefs.SetInt("COIN", coin + 50);
		PlayerPrefs.Save();

		GetCoinBtn.GetComponent<Image>().enabled = false;

		for(int i = 0; i < 25; i++){
			//アニメーション用のコインの生成
			GameObject Coin = Instantiate(CoinPrefab) as GameObject;
			iTween.MoveTo(Coin, iTween.Hash("position",new Vector3(CoinImg.transform.position.x,CoinImg.transform.position.y,0.0f),"time",0.7f,"easetype", "easeOutCubic"));
			yield return new WaitForSeconds(0.07f);
			GetComponent<AudioSource>().PlayOneShot(coinSound, 0.5f);
			coin += 2;
			CoinText.GetComponent<Text>().text = "" + coin;
		}
	}

    public void RetryButtonPush () {
		if(adedFlag == true){
			AdmobManager AdManager = AdmobMa.GetComponent<AdmobManager>();
			AdManager.DestInste();
			adedFlag = false;
		}

		GameDirector.Startflag = true;
        SceneManager.LoadScene("Main");
    }

	public void UnlockButtonPush () {
		if(coin >= price){
			if(adedFlag == true){
				AdmobManager AdManager = AdmobMa.GetComponent<AdmobManager>();
				AdManager.DestInste();
				adedFlag = false;
			}
			// Undoes the increment from Start, because returning from the unlock scene runs Start
			// again and would otherwise count as another result in the ad schedule.
			InsteNum--;
			coinAddedFlag = true;
        	SceneManager.LoadScene("Unlock");
		}else{
			UnlockNGText.GetComponent<Text>().enabled = true;
		}
	}

	public void PushOnModal () {
		ModalPanel.SetActive(true);
	}

	public void TweetBtn () {
		ModalPanel.SetActive(true);
	}
}
