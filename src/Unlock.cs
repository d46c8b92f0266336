/*
 * Runs the unlock scene: tapping the gift box spends 250 coins, picks a random item not yet
 * unlocked, saves it, and plays a shake-and-confetti reveal before offering a return to the result
 * screen. Unlock state lives in PlayerPrefs keys ITEMLIST0 to ITEMLIST13, where 1 means unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Unlock : MonoBehaviour {

	public GameObject		GiftBox;
	public GameObject 		StartLabel;
	public GameObject 		NewItemLabel;
	public GameObject 		RetryBtn;
	public GameObject		ConfettiPrefab;
	public GameObject[]		Items;
	/// <summary>
	/// Index of the item to reveal; chosen in GiftBoxPush and read by UnlockItem after its first
	/// wait.
	/// </summary>
	int	unlockItem;
	public AudioClip ShakeSound;
	public AudioClip CrackerSound;
	public AudioClip CheerSound;

	//解除されているアイテムのリスト
	List<int> UnlockItemList = new List<int>();
	int itemNum = 14;
	int price = 250;
	//2重タップ防止フラグ
	bool TouchFlag = true;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void GiftBoxPush () {
		// TouchFlag is never set back to true here, so the gift box responds once per scene load.
		if(TouchFlag == true){
			TouchFlag = false;
			StartCoroutine("UnlockItem");

			//お金を減らす時に使用する
			Result.coin -= price;

			//お金を更新
			PlayerPrefs.SetInt("COIN", Result.coin);

			//解除されていたアイテムをリストに格納
			for(int i = 0;i < itemNum;i++){
				int flag = PlayerPrefs.GetInt("ITEMLIST"+i,999);
				if(flag == 1){
					UnlockItemList.Add(i);
				}
			}

			//購入されていないアイテムが存在するかどうか
			if(UnlockItemList.Count != itemNum){
				// Draws indices from 0 to 13 until one is not in the list; for example, with items
				// 0 to 12 unlocked, only a draw of 13 ends the loop. The Count check keeps the
				// loop from running forever once every item is unlocked.
				unlockItem = Random.Range(0, itemNum);
				//購入されていないアイテムになるまで抽選を行う
				while(UnlockItemList.Contains(unlockItem)){
					unlockItem = Random.Range(0, itemNum);
				}
				PlayerPrefs.SetInt("ITEMLIST"+unlockItem,1);
				PlayerPrefs.Save();
			}
		}
	}

	IEnumerator UnlockItem () {
		//アニメーション
		Destroy(StartLabel);
		iTween.ShakePosition(GiftBox, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 3.0f));
		iTween.ShakeRotation(GiftBox, iTween.Hash("z", 5, "time", 3.0f));
		iTween.ScaleTo(GiftBox, iTween.Hash("x", 0.5f, "y", 0.5f,"time", 20));
		//ガサガサ音
		GetComponent<AudioSource>().PlayOneShot(ShakeSound, 0.5f);

		// The coroutine runs up to this wait as soon as it is started, which is before GiftBoxPush
		// picks unlockItem; the code after the wait reads unlockItem, which is set by then.
		yield return new WaitForSeconds(2.0f);

		//クラッカー演出
		Destroy(GiftBox);
		for(int i = 0;i < 30;i++){
			GameObject Confetti = Instantiate(ConfettiPrefab) as GameObject;

			//クラッカーランダムで変更
			int colorNum = Random.Range(0, 6);
			if(colorNum == 0){
				Confetti.GetComponent<SpriteRenderer>().color = Color.red;
			}
			if(colorNum == 1){
				Confetti.GetComponent<SpriteRenderer>().color = Color.blue;
			}
			if(colorNum == 2){
				Confetti.GetComponent<SpriteRenderer>().color = Color.green;
			}
			if(colorNum == 3){
				Confetti.GetComponent<SpriteRenderer>().color = Color.yellow;
			}
			if(colorNum == 4){
				Confetti.GetComponent<SpriteRenderer>().color = Color.cyan;
			}
			if(colorNum == 5){
				Confetti.GetComponent<SpriteRenderer>().color = Color.magenta;
			}

			//回転＆放射状に飛んでいく
			Confetti.transform.Rotate(new Vector3(0,0,Random.Range(-80,80)));
			iTween.MoveTo(Confetti, iTween.Hash("position",new Vector3(Random.Range(-3.0f,3.0f),Random.Range(-3.0f,3.0f),0),"time",1.5f,"easetype", "easeOutCirc"));
		}
		//音
		GetComponent<AudioSource>().PlayOneShot(CrackerSound, 0.5f);
		GetComponent<AudioSource>().PlayOneShot(CheerSound, 0.5f);

		// Shows the chosen item, grows it to full scale and uses its object name as the label.
		Items[unlockItem].gameObject.SetActive(true);
		//拡大
		iTween.ScaleTo(Items[unlockItem], iTween.Hash("x", 1, "y", 1,"time", 0.5f));
		NewItemLabel.GetComponent<Text>().text = Items[unlockItem].name;

		//リトライボタンの表示
		yield return new WaitForSeconds(1f);
		RetryBtn.gameObject.SetActive(true);
	}

	public void RetryBtnPush () {
		// Back in the result scene, Start skips adding the score again because UnlockButtonPush
		// set coinAddedFlag.
		GetCoin.AdFlag = 1;
		SceneManager.LoadScene("Result");
	}
}
