// The console host: does the Unity player's part on the engine stand-in. It builds the scenes Main,
// Result and Unlock from code and runs frames from commands read one a line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared by the console loop and the tests. Start registers the scene builders and shows Main. Do
/// then turns each command line into Engine calls and answers with Status.
/// </summary>
public static class Player {

	/// <summary>
	/// The index is the item number everywhere. It picks Main's sprite, sets Item.itemNum and the x
	/// of i × 1.5 in Result, and orders Unlock's item objects. For example, 5 is Balloon.
	/// </summary>
	public static readonly string[] ItemNames = { "Broom", "Umbrella", "Mop", "Tree", "Lamp", "Balloon", "Bottle", "Cactus", "Sword", "Torch", "Bat", "Flag", "Ladder", "Tray" };

	public static void Main () {
		Console.WriteLine(Start());
		string line;
		// ReadLine gives null at the end of input, which ends the loop.
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(Do(line));
	}

	public static string Start () {
		Engine.Register("Main", BuildMain);
		Engine.Register("Result", BuildResult);
		Engine.Register("Unlock", BuildUnlock);
		Engine.Load("Main");
		// One frame runs Start and then a first Update on every built behaviour, so the first
		// status already shows their effect.
		Engine.Frame();
		return Status();
	}

	public static string Do (string line) {
		// Empty entries are dropped, so repeated spaces do not shift the words.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		// Only three-word commands name a target. Find sees active objects only, so an inactive or
		// missing name gives "cannot read".
		GameObject target = words.Length == 3 ? GameObject.Find(words[1]) : null;
		// The x is a screen pixel. GameDirector maps it through the camera, so 330 puts the hand
		// at world x 0.1. Press runs no frame; a wait is needed to see its effect.
		if (command == "press" && words.Length == 2 && Number(words[1], out float x))
			Engine.Press(x);
		else if (command == "release" && words.Length == 1)
			Engine.Release();
		else if (command == "wait" && words.Length == 2 && Number(words[1], out float seconds))
			Wait(seconds);
		else if (command == "push" && target != null) {
			// Every component of the target with that method name is called, and a name none has
			// does nothing. The frame that follows also performs any scene load the method queued.
			target.SendMessage(words[2]);
			Engine.Frame();
		} else if (command == "drag" && target != null && Number(words[2], out float dragX))
			target.transform.position = new Vector2(dragX, target.transform.position.y);
		else
			return "cannot read: " + line;
		return Status();
	}

	public static void Wait (float seconds) {
		// Frames = seconds / Step, rounded. For example, wait 0.04 runs 2 frames and wait 1 runs
		// 50. Less than half a step runs none.
		for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
			Engine.Frame();
	}

	static bool Number (string word, out float value) {
		// Invariant culture keeps "0.5" readable whatever the machine's locale. NumberStyles.Float
		// also accepts a sign and an exponent.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static string Decimal (float value) { return value.ToString("0.00", CultureInfo.InvariantCulture); }

	// The scene, each shown Text as name=text and each shown Image by name, the hand's x, the item and
	// its tilt, the item scroll's x, each falling object's position, and whether the music plays.
	public static string Status () {
		List<string> parts = new List<string> { Engine.Scene };
		// Inactive objects are left out. Disabled Text and Image components are skipped further
		// down.
		GameObject[] shown = Engine.Objects.Where(o => o.activeSelf).ToArray();
		foreach (GameObject o in shown) {
			Text text = o.GetComponent<Text>();
			if (text != null && text.enabled)
				parts.Add(o.name + "=" + text.text);
			Image image = o.GetComponent<Image>();
			if (image != null && image.enabled)
				parts.Add(o.name);
		}
		GameObject hand = GameObject.Find("Hand");
		if (hand != null)
			parts.Add("hand=" + Decimal(hand.transform.position.x));
		// Find<T> also searches inactive objects. The tilt is read in the 0–360 range that the
		// stub's Transform wraps to.
		Broom broom = Find<Broom>();
		if (broom != null)
			parts.Add("item=" + broom.GetComponent<SpriteRenderer>().sprite.name + " tilt=" + Decimal(broom.transform.localEulerAngles.z));
		ToggleGr scroll = Find<ToggleGr>();
		if (scroll != null)
			parts.Add("scroll=" + Decimal(scroll.transform.position.x));
		// Wall is on both falling wall and pickup clones. Templates are not in Engine.Objects, so
		// only clones are listed.
		foreach (GameObject o in shown.Where(o => o.GetComponent<Wall>() != null))
			parts.Add(o.name + "(" + Decimal(o.transform.position.x) + "," + Decimal(o.transform.position.y) + ")");
		// A missing BGMManager gives null, and the == true comparison treats that as no music.
		if (GameObject.Find("BGMManager")?.GetComponent<AudioSource>().isPlaying == true)
			parts.Add("music");
		return string.Join(" ", parts);
	}

	public static T Find<T> () {
		// Takes the first object in scene order that has the component, active or not. If none has
		// it, the result is the type's default.
		return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	/// <summary>
	/// The GameObject constructor adds the object to Engine.objects, so it belongs to the scene
	/// being built and goes at the next Load.
	/// </summary>
	static GameObject Make (string name, float x = 0, float y = 0) {
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = new Vector2(x, y);
		return gameObject;
	}

	static GameObject Label (string name, string text) {
		GameObject label = Make(name);
		label.AddComponent<Text>().text = text;
		return label;
	}

	static GameObject Picture (string name, float x = 0, float y = 0) {
		GameObject picture = Make(name, x, y);
		picture.AddComponent<Image>();
		return picture;
	}

	static AudioClip Clip (string name) { return new AudioClip { name = name }; }

	static void BuildMain () {
		GameObject camera = Make("MainCamera");
		camera.AddComponent<Camera>();
		GameObject bgm = Make("BGMManager");
		bgm.AddComponent<AudioSource>();
		bgm.AddComponent<BGMManager>();
		GameObject hand = Make("Hand", 0, -3);
		// Templates stay outside the scene, so walls and pickups appear only through
		// GameDirector's Instantiate. The pickup's collider is a trigger, so its contact sends
		// OnTriggerEnter2D rather than OnCollisionEnter2D.
		GameObject wall = Engine.Template("Wall");
		wall.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.4f);
		wall.AddComponent<Wall>();
		GameObject pickup = Engine.Template("Pickup");
		CircleCollider2D pickupCollider = pickup.AddComponent<CircleCollider2D>();
		pickupCollider.radius = 0.3f;
		pickupCollider.isTrigger = true;
		pickup.AddComponent<Wall>();
		GameDirector director = Make("GameDirector").AddComponent<GameDirector>();
		director.Hand = hand;
		director.FallPrefabs = new[] { wall, pickup };
		GameObject admob = Make("AdmobMa");
		admob.AddComponent<AdmobManager>();

		// The item starts 0.08 right of the hand, at the same y. Its Rigidbody2D is what lets the
		// contact step test it against falling objects at all.
		GameObject item = Make("Broom", 0.08f, -3);
		item.AddComponent<SpriteRenderer>().sortingOrder = 1;
		item.AddComponent<BoxCollider2D>();
		item.AddComponent<CircleCollider2D>();
		item.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
		item.AddComponent<AudioSource>();
		Broom broom = item.AddComponent<Broom>();
		broom.TitleImg = Picture("TitleImg");
		broom.TutoImg = Picture("TutoImg");
		broom.ScoreText = Label("ScoreText", "0");
		broom.BestScoreText = Label("BestScoreText", "BEST:0");
		broom.Hand = hand;
		broom.MainCamera = camera;
		broom.AdmobMa = admob;
		broom.ItemSprite = ItemNames.Select(n => new Sprite { name = n }).ToArray();
		broom.wallSound = Clip("wall");
		broom.scoreSound = Clip("score");
	}

	static void BuildResult () {
		GameObject scroll = Make("ItemScroll", 0, -1);
		scroll.AddComponent<ToggleGr>().itemNameText = Label("ItemNameText", "");
		for (int i = 0; i < ItemNames.Length; i++)
			Make(ItemNames[i], i * 1.5f, -1).AddComponent<Item>().itemNum = i;

		GameObject resultObj = Make("Result");
		resultObj.AddComponent<AudioSource>();
		Result result = resultObj.AddComponent<Result>();
		result.ScoreText = Label("ScoreText", "");
		result.BestScoreText = Label("BestScoreText", "");
		result.CoinText = Label("CoinText", "");
		result.UnlockBtn = Picture("UnlockBtn");
		result.UnlockBtn.AddComponent<Animator>();
		result.UnlockNGText = Label("UnlockNGText", "NOT ENOUGH COINS");
		// Starts disabled, so Status hides it until a failed unlock enables it.
		result.UnlockNGText.GetComponent<Text>().enabled = false;
		result.AdmobMa = Make("AdmobMa");
		result.AdmobMa.AddComponent<AdmobManager>();
		result.ModalPanel = Label("ModalPanel", "PLEASE REVIEW");
		// Starts inactive, so GameObject.Find cannot see it until Result shows it.
		result.ModalPanel.SetActive(false);
		result.GetCoinBtn = Picture("GetCoinBtn", 1, -3);
		result.GetCoinBtn.AddComponent<GetCoin>();
		result.CoinPrefab = Engine.Template("Coin");
		// Instantiate copies the Transform, so each coin clone starts at the GetCoinBtn's spot,
		// (1, −3).
		result.CoinPrefab.transform.position = new Vector2(1, -3);
		result.CoinPrefab.AddComponent<ResultCoin>();
		result.CoinImg = Picture("CoinImg", -1, 2);
		result.coinSound = Clip("coin");
	}

	static void BuildUnlock () {
		GameObject unlockObj = Make("Unlock");
		unlockObj.AddComponent<AudioSource>();
		Unlock unlock = unlockObj.AddComponent<Unlock>();
		unlock.GiftBox = Picture("GiftBox");
		unlock.StartLabel = Label("StartLabel", "PUSH THE BOX");
		unlock.NewItemLabel = Label("NewItemLabel", "");
		unlock.RetryBtn = Picture("RetryBtn");
		unlock.RetryBtn.SetActive(false);
		unlock.ConfettiPrefab = Engine.Template("Confetti");
		unlock.ConfettiPrefab.AddComponent<SpriteRenderer>();
		unlock.ConfettiPrefab.AddComponent<Confetti>();
		// Item objects start at zero scale and inactive. Find and Status skip them until Unlock
		// reveals one.
		unlock.Items = ItemNames.Select(n => Make(n)).ToArray();
		foreach (GameObject item in unlock.Items) {
			item.transform.localScale = new Vector3(0, 0, 0);
			item.SetActive(false);
		}
		unlock.ShakeSound = Clip("shake");
		unlock.CrackerSound = Clip("cracker");
		unlock.CheerSound = Clip("cheer");
	}
}
