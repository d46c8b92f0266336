using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ToggleGr : MonoBehaviour {

	public GameObject	itemNameText;
	/// <summary>
	/// 99.0 marks that no scroll position has been saved yet.
	/// </summary>
	public static float	contPos = 99.0f;

	// Use this for initialization
	void Start () {
		// Restores the scroll position from the last visit; the static field keeps it across scene
		// loads.
		if(contPos != 99.0f){
			transform.position = new Vector2(contPos,transform.position.y);
		}
	}
	
	// Update is called once per frame
	void Update () {
		//スクロール後の位置を保存
		contPos = transform.position.x;

		//アイテム名表示処理
		if(Item.itemName != null){
			itemNameText.GetComponent<Text>().text = Item.itemName;
		}
	}
}
