/*
 * Exercises scene scripts frame by frame: friend markers, the mini-map camera, difficulty-coloured
 * particles, the drifting menu arrow and a sprite that copies another's colour. Each test loads a
 * fresh scene and drives it with timed waits, direct handler taps and static flags set by hand.
 */
using UnityEngine;
using Xunit;

public class SceneTests {
	[Fact]
	public void FriendMarkerSetsThePictureThenFadesIn() {
		Play.Load("Menu");
		// Logging in first lets Init fetch the friend's picture, which arrives as a 50-pixel-wide
		// texture before the fade.
		Play.Tap("MenuController.LoginoutButtonPressed");
		Play.Tap("FriendMarker.Init", "1234");
		FriendProgressController friend = Play.Find<FriendProgressController>("FriendMarker");
		Assert.Equal(50, ((Texture2D)friend.profilePic.mainTexture).width);
		Play.Wait(1f);
		Assert.InRange(friend.sprite.alpha, 0.999f, 1.1f);
	}

	[Fact]
	public void FriendPictureErrorIsLoggedAndNothingFades() {
		Play.Load("Menu");
		Play.Tap("MenuController.LoginoutButtonPressed");
		// With no network the picture fetch fails, an ERROR line is printed and the marker stays
		// fully transparent.
		Application.internetReachability = NetworkReachability.NotReachable;
		string log = Play.Log(() => Play.Tap("FriendMarker.Init", "1234"));
		Assert.Contains("ERROR", log);
		Play.Wait(1f);
		Assert.Equal(0f, Play.Find<UISprite>("Marker").alpha);
	}

	[Fact]
	public void MiniMapFollowsStartThenTheCharacterThenStartOnDeath() {
		Play.Load("Game");
		Transform map = GameObject.Find("MiniMap").transform;
		// The map sits at (0,0,-10) for the first half second and has moved to the start point by
		// 1.1 seconds. Starting moves it to the character, and a wall hit sends it back.
		Play.Wait(0.5f);
		Assert.Equal(new Vector3(0f, 0f, -10f), map.position);
		Play.Wait(0.6f);
		Assert.Equal(new Vector3(-2f, -3f, -10f), map.position);
		Play.Tap("StartButton.OnClick");
		Assert.Equal(new Vector3(1f, 2f, -10f), map.position);
		Play.Tap("Wall.OnTriggerEnter");
		Assert.Equal(new Vector3(-2f, -3f, -10f), map.position);
	}

	[Fact]
	public void MiniMapGoesBackToStartOnRestart() {
		Play.Load("Game");
		Play.Tap("StartButton.OnClick");
		// Clearing pressed and raising restartedLevel mimics a restart; one frame returns the map
		// to the start and clears the flag.
		StartPress.pressed = false;
		MiniMapCameraFollow.restartedLevel = true;
		Play.Wait(1f / 30f);
		Assert.Equal(new Vector3(-2f, -3f, -10f), GameObject.Find("MiniMap").transform.position);
		Assert.False(MiniMapCameraFollow.restartedLevel);
	}

	[Theory]
	[InlineData("Game:Very Easy", 0f, 0.42352942f, 0.65882355f)]
	[InlineData("Game:Easy", 0.1254902f, 0.5882353f, 0.33333334f)]
	[InlineData("Game:Moderate", 0.37254903f, 0.28235295f, 0.5764706f)]
	[InlineData("Game:Hard", 0.83137256f, 0.7176471f, 0.16078432f)]
	[InlineData("Game:Very Hard", 0.8784314f, 0.5254902f, 0.101960786f)]
	[InlineData("Game:Super Hard", 0.8509804f, 0.27450982f, 0.21960784f)]
	[InlineData("Menu", 0f, 0f, 0f)]
	public void ParticlesTakeTheDifficultysColourOutsideTheMenu(string scene, float r, float g, float b) {
		// The Game scene names carry the difficulty after the colon; the menu keeps black
		// particles.
		Play.Load(scene);
		Play.Wait(0.5f);
		Color c = Play.Find<ParticleSystem>("Particles").startColor;
		Assert.Equal(new[] { r, g, b }, new[] { c.r, c.g, c.b });
	}

	[Fact]
	public void MenuArrowDriftsByTimeAndWraps() {
		Play.Load("Menu");
		for (int i = 0; i < 10; i++) {
			// Ten 0.1-second frames make one second, so x is 1000 + 0.07 × 568 ≈ 1039.8, checked
			// to one decimal.
			Host.Frame(0.1f);
		}
		Transform arrow = GameObject.Find("MenuArrow").transform;
		Assert.Equal(1000f + 0.07f * 568f, arrow.localPosition.x, 1);
		Assert.Equal(0f, arrow.localPosition.y, 3);
		// After 1.6 more seconds the arrow has wrapped to about -1295, with z at -300.
		Play.Wait(1.6f);
		Assert.InRange(arrow.localPosition.x, -1300f, -1290f);
		Assert.Equal(-300f, arrow.localPosition.z, 2);
	}

	[Fact]
	public void SpriteTakesTheOtherSpritesColourWhileActive() {
		Play.Load("Menu");
		UISprite source = Play.Find<UISprite>("ColorSource");
		UISprite follower = Play.Find<UISprite>("ColorFollower");
		Play.Wait(0.1f);
		Assert.Equal(source.color, follower.color);
		// While inactive the follower keeps the colour it last held, (1, 0.5, 0); on reactivation
		// it takes the source's white.
		follower.gameObject.SetActive(false);
		source.color = Color.white;
		Play.Wait(0.1f);
		Assert.Equal(new Color(1f, 0.5f, 0f), follower.color);
		follower.gameObject.SetActive(true);
		Play.Wait(0.1f);
		Assert.Equal(Color.white, follower.color);
	}
}
