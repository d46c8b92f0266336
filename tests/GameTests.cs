/*
 * xUnit checks of the game, driven through the console host. The static constructor builds the
 * scenes once with Player.Start. Each test then calls Reset to put saved values and statics back
 * as a fresh install has them, loads a scene with Open, and steps frames directly or through
 * Player.Do and Player.Wait. It then asserts on objects found by name, on PlayerPrefs and on
 * static fields. Scenes, PlayerPrefs and statics are shared by every test, so each test depends on
 * Reset having run first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's statics live for the whole run, as in a Unity player, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	/// <summary>
	/// Runs once before the first test. Start registers the three scene builders, so Engine.Load by
	/// name works in every test afterwards.
	/// </summary>
	static GameTests () { Player.Start(); }

	// Sets every static a test relies on as a fresh install has it.
	static void Reset () {
		// Clears every saved key, including BESTSCORE, COIN and the ITEMLIST flags, so ownership
		// and coins start empty.
		PlayerPrefs.DeleteAll();
		// Without this, a press left by an earlier test would still count as a held pointer, which
		// starts the round and moves the hand.
		Engine.Release();
		GameDirector.Startflag = false;
		Broom.score = 0;
		Item.playerItem = 0;
		Item.itemName = null;
		ToggleGr.contPos = 99.0f;
		Result.InsteNum = 3;
		Result.haveItemNum = 0;
		// In the ad stub, Destroy clears isShown, so assertions on isShown start from false.
		AdmobManager.interstitial.Destroy();
	}

	/// <summary>
	/// The score is set between Load and the frame, so it is in place when that frame runs Start on
	/// the new scene's behaviours.
	/// </summary>
	static void Open (string scene, int score = 0) {
		Engine.Load(scene);
		Broom.score = score;
		Engine.Frame();
	}

	static GameObject Find (string name) { return GameObject.Find(name); }
	static string Text (string name) { return Find(name).GetComponent<Text>().text; }
	static Broom TheItem () { return Player.Find<Broom>(); }
	static bool Music () { return Find("BGMManager").GetComponent<AudioSource>().isPlaying; }

	/// <summary>
	/// Clones a falling template from GameDirector: index 0 is the wall, 1 the pickup. The clone is
	/// placed at x 0.08, the item's starting x, rather than left where GameDirector would drop it.
	/// </summary>
	static GameObject Drop (int prefab) {
		GameObject fall = Object.Instantiate(Player.Find<GameDirector>().FallPrefabs[prefab]) as GameObject;
		fall.transform.position = new Vector2(0.08f, -0.3f);
		return fall;
	}

	[Fact]
	public void LaunchShowsTitleTutorialBestMusicAndTheChosenItem () {
		Reset();
		PlayerPrefs.SetInt("BESTSCORE", 7);
		Item.playerItem = 5;
		// Main is loaded twice so that the single BGMManager assertion checks that a reload does
		// not add a second one.
		Open("Main");
		Open("Main");
		Assert.NotNull(Find("TitleImg"));
		Assert.NotNull(Find("TutoImg"));
		Assert.Equal("BEST:7", Text("BestScoreText"));
		Assert.Single(Engine.Objects, o => o.name == "BGMManager");
		Assert.True(Music());
		// Item 5 in Player.ItemNames is Balloon, so a chosen item number picks its sprite by
		// index.
		Assert.Equal("Balloon", TheItem().GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(0.55f, TheItem().GetComponent<CircleCollider2D>().radius);
	}

	[Fact]
	public void HoldingThePointerStartsTheRoundAndTheItemFollowsTheHand () {
		Reset();
		Open("Main");
		float before = TheItem().transform.localEulerAngles.z;
		// Screen x 330 maps to world x (330 − 320) / 100 = 0.1 through the stub camera. The test
		// expects the item at 0.18, which is 0.08 to the right of the hand. The press alone runs
		// no frame, so the wait of 0.04 s supplies two.
		Player.Do("press 330");
		Player.Do("wait 0.04");
		Assert.True(GameDirector.Startflag);
		Assert.Null(Find("TitleImg"));
		Assert.Equal(1f, Find("ScoreText").GetComponent<Text>().color.r);
		Assert.Equal(0.1f, Find("Hand").transform.position.x, 3);
		Assert.Equal(0.18f, TheItem().transform.position.x, 3);
		Player.Do("wait 0.02");
		// The tilt is taken mod 360 so that a lean either way past 0 still compares as a small
		// change. The test expects about 3 degrees in one frame.
		Assert.InRange((TheItem().transform.localEulerAngles.z - before + 360) % 360, 2.9f, 3.4f);
	}

	[Theory]
	[InlineData(10f, 10.55f, false)]
	[InlineData(350f, 349.45f, false)]
	[InlineData(89f, 93.5f, true)]
	[InlineData(271f, 266.5f, true)]
	public void SwayGrowsWithTheTiltAndTippingPastNinetyDegreesEndsTheRound (float tilt, float next, bool over) {
		Reset();
		Open("Main");
		GameDirector.Startflag = true;
		TheItem().transform.localEulerAngles = new Vector3(0, 0, tilt);
		Engine.Frame();
		Assert.Equal(next, TheItem().transform.localEulerAngles.z, 2);
		Assert.Equal(over, TheItem().GetComponent<Rigidbody2D>().constraints == RigidbodyConstraints2D.None);
	}

	[Fact]
	public void CatchingAPickupScoresAPointAndRemovesTheTutorial () {
		Reset();
		Open("Main");
		GameDirector.Startflag = true;
		Drop(1);
		Engine.Frame();
		Assert.Equal(1, Broom.score);
		Assert.Equal("1", Text("ScoreText"));
		Assert.Null(Find("Pickup(Clone)"));
		Assert.Null(Find("TutoImg"));
		Assert.Equal("score", TheItem().GetComponent<AudioSource>().lastOneShot.name);

		// The second half checks that a saved best of 4 removes the tutorial once the round runs,
		// with no catch needed.
		Reset();
		PlayerPrefs.SetInt("BESTSCORE", 4);
		Open("Main");
		GameDirector.Startflag = true;
		Engine.Frame();
		Assert.Null(Find("TutoImg"));
	}

	[Fact]
	public void HittingAWallShakesTheCameraPlaysTheWallSoundAndEndsTheRound () {
		Reset();
		Open("Main");
		GameDirector.Startflag = true;
		GameObject wall = Drop(0);
		Engine.Frame();
		Assert.NotNull(Find("MainCamera").GetComponent<iTween>());
		AudioSource audio = TheItem().GetComponent<AudioSource>();
		Assert.Equal(0.8f, audio.pitch);
		Assert.Equal("wall", audio.lastOneShot.name);
		Assert.Equal(RigidbodyConstraints2D.None, TheItem().GetComponent<Rigidbody2D>().constraints);
		// Besides the end of the round, the test expects the wall's own collider to be switched
		// off after the hit.
		Assert.False(wall.GetComponent<BoxCollider2D>().enabled);
	}

	[Theory]
	[InlineData(0, "Main", true, false)]
	[InlineData(2, "Result", false, true)]
	public void RoundEndRestartsMainWithNoScoreElseShowsResult (int score, string scene, bool music, bool adShown) {
		Reset();
		Open("Main");
		Result.InsteNum = 5;
		AdmobManager.interstitial.Show();
		GameDirector.Startflag = true;
		Broom.score = score;
		Broom first = TheItem();
		first.transform.localEulerAngles = new Vector3(0, 0, 100);
		// 0.68 / 0.02 rounds to 34 frames, and the scene must still be Main. Two more frames must
		// change it.
		Player.Wait(0.68f);
		Assert.Equal("Main", Engine.Scene);
		Player.Wait(0.04f);
		Assert.Equal(scene, Engine.Scene);
		Assert.NotSame(first, TheItem());
		Assert.Equal(music, Music());
		Assert.Equal(adShown, AdmobManager.interstitial.isShown);
	}

	[Fact]
	public void ResultSavesBestAndCoinsAnimatesUnlockShowsTheAdAndTheReviewPanelOnce () {
		Reset();
		Result.InsteNum = 5;
		foreach (int item in new[] { 0, 4, 9 })
			PlayerPrefs.SetInt("ITEMLIST" + item, 1);
		Open("Result", 7);
		Assert.Equal("SCORE:7", Text("ScoreText"));
		Assert.Equal("BEST:7", Text("BestScoreText"));
		Assert.Equal(7, PlayerPrefs.GetInt("BESTSCORE"));
		// From a cleared save, score 7 leaves 107 coins. The rewarded-ad test agrees: score 0
		// leaves 100, and 50 more make 150.
		Assert.Equal("107", Text("CoinText"));
		Assert.Equal(107, PlayerPrefs.GetInt("COIN"));
		Assert.True(AdmobManager.interstitial.isShown);
		Assert.NotNull(Find("ModalPanel"));
		Assert.False(Find("UnlockBtn").GetComponent<Animator>().GetBool("unlockBtnAnim"));

		// 247 + 3 = 250. At 250 coins the unlock button animates. The unlock test shows the same
		// price: 295 + 5 = 300, and after the draw 50 remain.
		PlayerPrefs.SetInt("COIN", 247);
		Open("Result", 3);
		// The review panel shows only on the first Result, but TweetBtn brings it back.
		Assert.Null(Find("ModalPanel"));
		Assert.Equal("BEST:7", Text("BestScoreText"));
		Assert.Equal(250, PlayerPrefs.GetInt("COIN"));
		Assert.True(Find("UnlockBtn").GetComponent<Animator>().GetBool("unlockBtnAnim"));
		Player.Do("push Result TweetBtn");
		Assert.NotNull(Find("ModalPanel"));

		for (int i = 0; i < 14; i++)
			PlayerPrefs.SetInt("ITEMLIST" + i, 1);
		Open("Result");
		// With all 14 items owned, no active UnlockBtn is left to find.
		Assert.Null(Find("UnlockBtn"));
	}

	[Fact]
	public void InterstitialShowsOnEveryFifthResultAndAnUnlockVisitDoesNotCount () {
		Reset();
		PlayerPrefs.SetInt("COIN", 1000);
		bool[] shown = new bool[7];
		for (int i = 0; i < shown.Length; i++) {
			Open("Result", 1);
			shown[i] = AdmobManager.interstitial.isShown;
			// The 1000 saved coins let the second iteration's unlock succeed and leave for Unlock.
			// The next Open returns to Result either way.
			Player.Do(i == 1 ? "push Result UnlockButtonPush" : "push Result RetryButtonPush");
		}
		// With InsteNum reset to 3, only the fourth Result shows the ad. The Unlock visit does not
		// change that.
		Assert.Equal(new[] { false, false, false, true, false, false, false }, shown);
	}

	[Fact]
	public void RetryLoadsMainWithTheRoundStartedAndDestroysTheShownAd () {
		Reset();
		Result.InsteNum = 5;
		Open("Result", 3);
		Assert.True(AdmobManager.interstitial.isShown);
		Player.Do("push Result RetryButtonPush");
		Player.Do("wait 0.04");
		Assert.Equal("Main", Engine.Scene);
		Assert.Null(Find("TitleImg"));
		Assert.False(AdmobManager.interstitial.isShown);
	}

	[Fact]
	public void RewardedAdGivesFiftyCoinsWithTwentyFiveFlyingCoins () {
		Reset();
		Open("Result");
		// The stubbed rewarded ad closes inside Show, so the 50 coins are already saved when the
		// push's frame ends.
		Player.Do("push GetCoinBtn GetCoinButtonPush");
		Assert.Equal(150, PlayerPrefs.GetInt("COIN"));
		Assert.False(Find("GetCoinBtn").GetComponent<Image>().enabled);
		Player.Do("wait 1");
		// After 50 frames, 13 coins are in flight. CoinText reaches 150 after 100 frames, and all
		// coins are gone by 175.
		Assert.Equal(13, Engine.Objects.Count(o => o.name == "Coin(Clone)"));
		Assert.Equal(Find("CoinImg").transform.position.x, Find("Coin(Clone)").transform.position.x);
		Player.Do("wait 1");
		Assert.Equal("150", Text("CoinText"));
		Player.Do("wait 1.5");
		Assert.Null(Find("Coin(Clone)"));
	}

	[Fact]
	public void UnlockPaysForARandomNewItemWithConfettiAndReturnsToResult () {
		Reset();
		Open("Result");
		// A fresh install has 100 coins, below the 250 price, so the unlock fails and the scene
		// stays Result.
		Player.Do("push Result UnlockButtonPush");
		Assert.True(Find("UnlockNGText").GetComponent<Text>().enabled);
		Assert.Equal("Result", Engine.Scene);

		PlayerPrefs.SetInt("COIN", 295);
		Open("Result", 5);
		Player.Do("push Result UnlockButtonPush");
		Player.Do("push Unlock GiftBoxPush");
		Assert.Equal(50, PlayerPrefs.GetInt("COIN"));
		// Single also checks that the draw granted exactly one item.
		int item = Enumerable.Range(0, 14).Single(i => PlayerPrefs.GetInt("ITEMLIST" + i) == 1);
		Player.Do("wait 2");
		Assert.Null(Find("GiftBox"));
		Assert.Equal(30, Engine.Objects.Count(o => o.name == "Confetti(Clone)"));
		Player.Do("wait 1");
		Assert.Equal(1f, Find(Player.ItemNames[item]).transform.localScale.x);
		Assert.Equal(Player.ItemNames[item], Text("NewItemLabel"));
		Assert.NotNull(Find("RetryBtn"));
		Player.Do("wait 1.2");
		Assert.Null(Find("Confetti(Clone)"));
		Player.Do("push Unlock RetryBtnPush");
		Assert.Equal("Result", Engine.Scene);
		Assert.Equal("50", Text("CoinText"));
	}

	[Fact]
	public void TheDrawNeverGivesAnOwnedItem () {
		Reset();
		for (int i = 0; i < 14; i++)
			PlayerPrefs.SetInt("ITEMLIST" + i, i == 6 ? 0 : 1);
		// Result.coin is set directly because Unlock is loaded here without Result. With only item
		// 6 unowned, the draw can give nothing else, and 250 − 250 leaves 0.
		Result.coin = 250;
		// Loaded with no frame, so GiftBoxPush reaches Unlock before Unlock's Start has run.
		Engine.Load("Unlock");
		Player.Do("push Unlock GiftBoxPush");
		Assert.Equal(1, PlayerPrefs.GetInt("ITEMLIST6"));
		Assert.Equal(0, PlayerPrefs.GetInt("COIN"));
	}

	[Fact]
	public void PushingAnOwnedItemPicksItForTheNextRoundAndTheScrollComesBack () {
		Reset();
		PlayerPrefs.SetInt("ITEMLIST3", 1);
		Open("Result");
		Player.Do("push Tree ItemButtonPush");
		// Mop, item 2, is not owned, so pushing it must leave Tree, item 3, as the choice.
		Player.Do("push Mop ItemButtonPush");
		Player.Do("drag ItemScroll -4");
		Player.Do("wait 0.02");
		Assert.Equal(3, Item.playerItem);
		Assert.Equal("Tree", Text("ItemNameText"));
		Open("Result");
		// The scroll's dragged x of −4 must survive a reload of Result.
		Assert.Equal(-4f, Find("ItemScroll").transform.position.x);
		Player.Do("push Result RetryButtonPush");
		Player.Do("wait 0.02");
		Assert.Equal("Tree", TheItem().GetComponent<SpriteRenderer>().sprite.name);
	}
}
