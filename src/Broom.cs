/*
 * Drives the player's balanced object. It follows the hand horizontally, tips further the more it
 * already leans, and scores when it touches trigger colliders. A wall hit or a lean past 90
 * degrees ends the round. Start picks the item's shape and starts the music. FixedUpdate does
 * nothing until GameDirector.Startflag is set. GameOver runs only once and starts LoadScene, which
 * picks the next scene from the score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class Broom : MonoBehaviour {

	public GameObject TitleImg;
	public GameObject TutoImg;
	public GameObject ScoreText;
	public GameObject BestScoreText;
	/// <summary>
	/// Static, and reset to zero in each Start.
	/// </summary>
	public static int score =0;
	public GameObject Hand;
	bool isGameOver;
	/// <summary>
	/// Hand x before this step's move; broomPos1 holds it after, so their difference is the last
	/// step's sideways movement.
	/// </summary>
	float broomPos0;
	float broomPos1;
	public GameObject MainCamera;
	public Sprite[] ItemSprite;
	/// <summary>
	/// Base tilt added each step before the lean-dependent part; yureKasokudo is overwritten per
	/// item in ChangeItem.
	/// </summary>
	private float yureShoki = 0.05f;
	private float yureKasokudo =0.03f;

	public AudioClip wallSound;
	public AudioClip scoreSound;

	private GameObject BGMManager;
	public GameObject AdmobMa;

	// Use this for initialization
	void Start () {
		score = 0;
		ScoreText.GetComponent<Text> ().text = score.ToString ();
		BestScoreText.GetComponent<Text> ().text = score.ToString ();
		BestScoreText.GetComponent<Text> ().text = "BEST:" + PlayerPrefs.GetInt("BESTSCORE",0);

		// A tiny random lean of plus or minus 0.3 degrees, so the tipping logic has a side to grow
		// toward.
		if(Random.Range(0,2) == 0)
			transform.Rotate (new Vector3 (0, 0, -0.3f) * 1);
		else
			transform.Rotate (new Vector3 (0, 0, 0.3f) * 1);

		ChangeItem();

		 // Relies on a persistent object named BGMManager already existing; Find returns null
		 // otherwise.
		 BGMManager = GameObject.Find("BGMManager");
		 BGMManager.SendMessage("StartBgm");

	}

	void FixedUpdate () {

		if(GameDirector.Startflag){
			ScoreText.GetComponent<Text>().color = new Color (1, 1, 1, 1);
			BestScoreText.GetComponent<Text>().color = new Color (1, 1, 1, 1);
			Destroy(TitleImg);
				if(PlayerPrefs.GetInt("BESTSCORE",0)>3)
					Destroy(TutoImg);

			float broomSabun;
			// Uses the positions stored in the previous step, so the swing lags one step; a move
			// of +0.1 gives a swing of -(-0.1)*30 = +3 degrees.
			broomSabun = broomPos0-broomPos1;
			transform.Rotate (new Vector3 (0, 0, -broomSabun) * 30);
			broomPos0 = transform.position.x ;
			if(!isGameOver)
				transform.position = new Vector2(Hand.transform.position.x+0.08f , transform.position.y);

			broomPos1 = transform.position.x ;

			// Below 180 the object leans one way, above 180 it leans the other; each branch pushes
			// it further the same way.
			if(transform.localEulerAngles.z<180){
				float tilt = transform.localEulerAngles.z;

				// Lean feeds itself: at 10 degrees with yureKasokudo 0.05 it adds 0.05 + 0.5 =
				// 0.55 degrees this step.
				transform.Rotate (new Vector3 (0, 0, yureShoki+tilt*yureKasokudo));
				if(transform.localEulerAngles.z>90)
					GameOver();
			}else {
				float tilt = 360-transform.localEulerAngles.z;
				transform.Rotate (new Vector3 (0, 0, -(yureShoki+tilt*yureKasokudo)));
				// Below 270 means more than 90 degrees past upright on this side.
				if(transform.localEulerAngles.z<270)
					GameOver();
				}
			}
		}

	void OnCollisionEnter2D(){
		iTween.ShakePosition(MainCamera, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.3f));
		GetComponent<AudioSource> ().pitch =0.8f;   
		GetComponent<AudioSource> ().PlayOneShot(wallSound);
		GameOver ();
	}

	void GameOver(){
		// Wall hits and over-tilt can both call this; the flag stops LoadScene from starting
		// twice.
		if(isGameOver)
			return;
		isGameOver = true;
		// Removing the constraints lets physics make the object fall freely.
		transform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
		GetComponent<Renderer> ().sortingOrder = 0;

		StartCoroutine ("LoadScene"); 
	}

	IEnumerator LoadScene(){
		yield return new WaitForSeconds (0.7f);

		// A zero score reloads Main directly and leaves the music running; any other score stops
		// the music and opens Result.
		if (score == 0) {
			if (Result.InsteNum % Result.InsteSpan == 0) {
				AdmobManager ad = AdmobMa.GetComponent<AdmobManager> ();
				ad.DestInste ();
			}
			SceneManager.LoadScene ("Main");
		} else {
			BGMManager.SendMessage("StopBgm");
			SceneManager.LoadScene ("Result");
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		// Every trigger the object enters counts as one point and is removed, so it cannot score
		// twice.
		Destroy(col.gameObject);
		score ++;
		ScoreText.GetComponent<Text> ().text = score.ToString();
		GetComponent<AudioSource> ().PlayOneShot(scoreSound);

		if (score == 1)
			Destroy(TutoImg);
	}

	void ChangeItem(){
		SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();
		BoxCollider2D boxColl = GetComponent<BoxCollider2D>();
		CircleCollider2D circleColl = GetComponent<CircleCollider2D>();

		// Item.playerItem picks the sprite, collider shape and tipping rate. Items 11 and 13 keep
		// yureKasokudo at 0.03. Items 2, 3, 7, 9 and 10 leave the circle collider as it was.
		// Values outside 0 to 13 change nothing.
		if (Item.playerItem == 0) {
			spRenderer.sprite = ItemSprite [0];
			boxColl.offset = new Vector2 (-0.05f, 2.42f);
			boxColl.size = new Vector2 (0.45f, 1.45f);
			circleColl.offset = new Vector2 (-0.2f, 3.2f);
			circleColl.radius = 0.25f;
			yureKasokudo =0.05f;
		}	
		if (Item.playerItem == 1) {
			spRenderer.sprite = ItemSprite [1];
			boxColl.offset = new Vector2 (0f, 2.70f);
			boxColl.size = new Vector2 (1.2f, 1f);
			circleColl.offset = new Vector2 (0f, 3.1f);
			circleColl.radius = 0.55f;
			yureKasokudo =0.04f;
		}	
		if (Item.playerItem == 2) {
			spRenderer.sprite = ItemSprite [2];
			boxColl.offset = new Vector2 (-0.0f, 2.75f);
			boxColl.size = new Vector2 (0.45f, 1.59f);
			yureKasokudo =0.05f;
		}	
		if (Item.playerItem == 3) {
			spRenderer.sprite = ItemSprite [3];
			boxColl.offset = new Vector2 (0f, 2.23f);
			boxColl.size = new Vector2 (1.1f, 1.9f);
			yureKasokudo =0.035f;
		}
		if (Item.playerItem == 4) {
			spRenderer.sprite = ItemSprite [4];
			boxColl.offset = new Vector2 (0f, 2.07f);
			boxColl.size = new Vector2 (1f, 0.76f);
			circleColl.offset = new Vector2 (0f, 2.8f);
			circleColl.radius = 0.3f;
			yureKasokudo =0.045f;
		}	
		if (Item.playerItem == 5) {
			spRenderer.sprite = ItemSprite [5];
			// A zero-size box leaves only the circle collider for this item.
			boxColl.offset = new Vector2 (0f, 0f);
			boxColl.size = new Vector2 (0f, 0f);
			circleColl.offset = new Vector2 (0f, 2.65f);
			circleColl.radius = 0.55f;
			yureKasokudo =0.047f;
		}	
		if (Item.playerItem == 6) {
			spRenderer.sprite = ItemSprite [6];
			boxColl.offset = new Vector2 (0f, 1.58f);
			boxColl.size = new Vector2 (0.7f, 1.96f);
			circleColl.offset = new Vector2 (0f, 2.8f);
			circleColl.radius = 0.2f;
			yureKasokudo =0.045f;
		}	
		if (Item.playerItem == 7) {
			spRenderer.sprite = ItemSprite [7];
			boxColl.offset = new Vector2 (0.04f, 1.8f);
			boxColl.size = new Vector2 (0.9f, 2.45f);
			yureKasokudo =0.035f;
		}	
		if (Item.playerItem == 8) {
			spRenderer.sprite = ItemSprite [8];
			boxColl.offset = new Vector2 (0.05f, 1.6f);
			boxColl.size = new Vector2 (0.47f, 2.22f);
			circleColl.offset = new Vector2 (0.04f, 2.8f);
			circleColl.radius = 0.24f;
			yureKasokudo =0.05f;
		}	
		if (Item.playerItem == 9) {
			spRenderer.sprite = ItemSprite [9];
			boxColl.offset = new Vector2 (0f, 2.17f);
			boxColl.size = new Vector2 (0.67f, 2.12f);
			yureKasokudo =0.05f;
		}	
		if (Item.playerItem == 10) {
			spRenderer.sprite = ItemSprite [10];
			boxColl.offset = new Vector2 (0f, 1.53f);
			boxColl.size = new Vector2 (0.52f, 2.53f);
			yureKasokudo =0.05f;
		}	
		if (Item.playerItem == 11) {
			spRenderer.sprite = ItemSprite [11];
			boxColl.offset = new Vector2 (0.08f, 2.7f);
			boxColl.size = new Vector2 (1.3f, 0.8f);
			circleColl.offset = new Vector2 (0.58f, 1.85f);
			circleColl.radius = 0.28f;
		}	
		if (Item.playerItem == 12) {
			spRenderer.sprite = ItemSprite [12];
			boxColl.offset = new Vector2 (0f, 1.76f);
			boxColl.size = new Vector2 (1f, 3.17f);
			circleColl.offset = new Vector2 (0f, 3.3f);
			circleColl.radius = 0.25f;
			yureKasokudo =0.035f;
		}	
		if (Item.playerItem == 13) {
			spRenderer.sprite = ItemSprite [13];
			boxColl.offset = new Vector2 (0f, 2.98f);
			boxColl.size = new Vector2 (1.42f, 0.18f);
			circleColl.offset = new Vector2 (0f, 3.0f);
			circleColl.radius = 0.58f;
		}	
	}
}
