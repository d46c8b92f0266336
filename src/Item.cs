using UnityEngine;

public class Item : MonoBehaviour {

	public static int playerItem = 0;
	public static string itemName;
	public int itemNum;

	// Use this for initialization
	void Start () {
		// Runs before Result's Start, which reads the count for the review panel.
		if(IsOwned()){
			Result.haveItemNum++;
		}
	}

	public void ItemButtonPush () {
		if(IsOwned()){
			playerItem = itemNum;
			itemName = gameObject.name;
		}
	}

	// Unlock saves an owned item as ITEMLIST<n> = 1.
	bool IsOwned () {
		return PlayerPrefs.GetInt("ITEMLIST"+itemNum, 0) == 1;
	}
}
