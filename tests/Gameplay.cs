/*
 * Plays the game through Play's typed commands (waits, taps, clicks and shows) and checks each
 * feature by what the scene prints and by the state of the runner, the camera and the static game
 * managers. Each test starts from a new scene built by Play's constructor with the random seed 1,
 * so the positions, scores and scenery sets it asserts come from the same course each time. Until
 * runs single frames when a step must wait for a condition instead of a fixed time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, as a player plays it.</summary>
public class Gameplay : Play
{
	[Fact]
	public void StartRun_ATapOnceTheCameraHasSettledStartsTheRun()
	{
		// A tap only 0.02 s in, before the camera has settled, leaves the runner at x 0.
		Run("wait 0.02", "tap", "wait 0.5");
		Assert.Equal(0f, player.transform.position.x);

		// The instruction text is white on background set 1 and black on the other set.
		string colour = BackgroundRandomizer.currentEnvSet_ == 1 ? "white" : "black";
		Assert.Contains("text Instructions (" + colour + "): TAP on screen / to START!", Run("wait 1", "show"));

		string shown = Run("tap", "wait 0.5", "show");
		Assert.DoesNotContain("Instructions", shown);
		Assert.Contains("score 0,", shown);
		Assert.True(player.transform.position.x > 2f);
	}

	[Fact]
	public void RunAndJump_ATapOnTheGroundJumpsTheGap()
	{
		// The first tap starts the run and the second, at 0.6 s, jumps. The third comes 0.3 s
		// later while the runner is still in the air, so the log holds a single jump sound.
		string log = Run("wait 1", "tap", "wait 0.6", "tap", "wait 0.3", "tap", "wait 0.3");
		Assert.Single(Regex.Matches(log, "sound jump"));
		Assert.True(player.transform.position.y > 1f);

		Until(() => GameStateManager.Score == 1);
	}

	[Fact]
	public void RunAndJump_NotMovingForwardDropsTheRunnerThroughThePath()
	{
		Run("wait 1", "tap", "wait 0.2");
		// Forward motion is turned off directly, so over the next second x stays fixed while the
		// runner drops below y -2, and the camera follows it down to the same y.
		player.MovingForward(false);
		float x = player.transform.position.x;
		Run("wait 1");

		Assert.Equal(x, player.transform.position.x);
		Assert.True(player.transform.position.y < -2f);
		Assert.Equal(player.transform.position.y, scene_.camera_.transform.position.y);
	}

	[Fact]
	public void Portal_TheExitSendsTheRunnerToTheNextGroupsEntry()
	{
		// The second tap, at 0.6 s, jumps into group 0's portal, and the runner's sprite is hidden
		// while it teleports.
		Run("wait 1", "tap", "wait 0.6", "tap");
		Until(() => player.playerDir_ == PlayerControl.PlayerDirection.PD_Teleporting);
		Assert.False(player.anim.renderer.enabled);

		Until(() => GameStateManager.Score == 1);
		// Group 1's entry is at x 40, the group spacing that Rules checks. There the runner heads
		// up, gravity turns to (0.5, 0) and the maximum speed rises from the starting 0.1 to
		// 0.102.
		Assert.Equal(new Vector3(40f, 0f, 0f), player.transform.position);
		Assert.Equal(PlayerControl.PlayerDirection.PD_Up, player.playerDir_);
		Assert.Equal(new Vector2(0.5f, 0f), Physics2D.gravity);
		Assert.Equal(0.102f, player.maxSpeed, 4);

		Run("wait 0.5");
		Assert.True(player.anim.renderer.enabled);
		Assert.True(player.transform.position.y > 0.5f);
	}

	[Fact]
	public void Death_AFallEndsTheGameAndSlidesInTheEndButtons()
	{
		// Without a jump the runner falls into group 0's gap within 3 s. The banner goes up and
		// the death sound plays, but this first end shows no interstitial.
		string log = Run("wait 1", "tap", "wait 3");
		Assert.Contains("ad: banner up", log);
		Assert.Contains("sound death", log);
		Assert.False(player.gameObject.activeSelf);
		Assert.DoesNotContain("AdBuddizAd Shown", log);

		string shown = Run("wait 2", "show");
		Assert.Contains("sprite RestartButton", shown);
		Assert.Contains("sprite RankingsButton", shown);
		Assert.Contains("sprite GiftizButton", shown);
	}

	[Fact]
	public void Scores_ABeatenHighScoreIsKeptAndShown()
	{
		// After clearing group 0's gap, 60 s is enough to fall at group 20, which gives a score of
		// 20 and a new high score.
		string shown = Run("wait 1", "tap", "wait 0.6", "tap", "wait 60", "show");
		Assert.Contains("text Score (white): 20", shown);
		Assert.Contains("text HighScore (white): 20", shown);
		Assert.Contains("text NewHighscore (white): New Highscore!", shown);

		Run("click RestartButton");
		// The next run falls at score 0, so the high score of 20 is still shown but without the
		// new-highscore text.
		shown = Fall() + Run("show");
		Assert.Contains("text Score (white): 0", shown);
		Assert.Contains("text HighScore (white): 20", shown);
		Assert.DoesNotContain("NewHighscore", shown);
	}

	[Fact]
	public void Restart_PutsTheRunnerBackAtTheStart()
	{
		FallAt20();
		Run("click RankingsButton", "wait 1");
		GameObject restart = GameObject.Find("RestartButton");
		// The button's world position is turned into a screen point, so the camera's ray from the
		// mouse lands on the button.
		Input.mousePosition = Camera.main.WorldToScreenPoint(restart.transform.position);
		Input.mouseHeld_ = true;
		Host.Frame();
		// Holding the mouse on the button for one frame scales it to 0.9 times the hover size.
		Assert.Equal(GameManager.buttonHoverSize_ * 0.9f, restart.transform.localScale.x, 4);
		// A frame with the mouse up, so the click below is a new hover.
		Host.Frame();

		// The click starts a new hover and plays its sound. It then puts the runner back at the
		// origin, facing right at speed 0.1, with the end screen hidden and the banner down.
		Assert.Contains("sound hover", Run("click RestartButton"));
		Assert.True(player.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.Equal(PlayerControl.PlayerDirection.PD_Right, player.playerDir_);
		Assert.Equal(0.1f, player.maxSpeed);
		Assert.False(scene_.gameManager_.gameObject.activeSelf);
		Assert.False(AdBanner.IsUp);

		// A second later the rankings are hidden and no button shows, and a new run can still
		// clear the gap and score.
		string shown = Run("wait 1", "show");
		Assert.False(scene_.rankings_.gameObject.activeSelf);
		Assert.DoesNotContain("Button", shown);
		Run("wait 1", "tap", "wait 0.6", "tap");
		Until(() => GameStateManager.Score == 1);
	}

	[Fact]
	public void Rankings_SignedOutTheyInviteAndOfferFacebook()
	{
		Fall();
		// Play's constructor empties the friends' list, so the signed-out page shows the
		// invitation and the Facebook button instead of a scroll control.
		string shown = Run("click RankingsButton", "wait 0.5", "show");
		Assert.True(GameStateManager.inRankings_);
		Assert.Contains("text RankingWarning (white): Invite your Friends / to play!", shown);
		Assert.Contains("sprite FacebookButton", shown);
		Assert.Contains("sprite GiftizButton", shown);
		Assert.DoesNotContain("sprite Scroll", shown);
	}

	[Fact]
	public void Scroll_PagesOfEightDownAndUp()
	{
		// Seventeen friends scoring 0 to 16 fill three pages of eight, whose first rows are
		// Friend16, Friend8 and Friend0.
		Friends(17);
		Fall();
		// The second ScrollDown comes with no wait in between, so the list moves only one page, to
		// Friend8.
		Run("click RankingsButton", "wait 0.5", "click ScrollDown", "click ScrollDown");
		Assert.StartsWith("Friend8", scene_.rankings_.rankingNameText_.text);

		// After a 0.2 s wait the next click reaches the last page, where the down button is gone.
		string shown = Run("wait 0.2", "click ScrollDown", "show");
		Assert.StartsWith("Friend0", scene_.rankings_.rankingNameText_.text);
		Assert.DoesNotContain("sprite ScrollDown", shown);
		Assert.Contains("sprite ScrollUp", shown);

		shown = Run("click ScrollUp", "wait 0.2", "click ScrollUp", "show");
		Assert.StartsWith("Friend16", scene_.rankings_.rankingNameText_.text);
		Assert.DoesNotContain("sprite ScrollUp", shown);
		Assert.Contains("sprite ScrollDown", shown);
	}

	[Fact]
	public void SignIn_LoadsThenRefillsTheRankings()
	{
		Fall();
		Run("click RankingsButton", "wait 0.5");
		string shown = Run("click FacebookButton", "show");
		Assert.Contains("text RankingNames (white): Loading...", shown);
		Assert.Contains("sprite FacebookWarning", shown);

		shown = Run("wait 2", "show");
		// Two seconds after the click, the names from Play's fb_users.json replace the loading
		// text.
		Assert.Contains("text RankingNames (white): Hana /  / Goran /  / Farah", shown);
		Assert.DoesNotContain("Facebook", shown);
		Assert.NotNull(GameStateManager.UserTexture);

		// After a restart the signed-in user's picture is shown on the course.
		Assert.Contains("sprite UserPic ", Run("click RestartButton", "wait 2", "show"));
	}

	[Fact]
	public void FriendsOnTheCourse_EachPhotoGoesOnTheGroupOfItsScore()
	{
		Fall();
		Run("click RankingsButton", "wait 0.5", "click FacebookButton", "wait 2");
		// With the signed-in friends' scores, group n shows one photo for each friend whose score
		// is n: three on group 1 and none on group 4.
		Assert.Equal(1, PhotosOn(0));
		Assert.Equal(3, PhotosOn(1));
		Assert.Equal(1, PhotosOn(2));
		Assert.Equal(0, PhotosOn(4));
		Assert.Equal(1, PhotosOn(13));
	}

	[Fact]
	public void Scenery_OnePlatformAndOneGrassTileOfTheSetAGroup()
	{
		Run("wait 0.1");
		int first = BackgroundRandomizer.currentEnvSet_;
		AssertScenery();
		// Restarts up to ten times until the background set differs from the first one.
		for(int i = 0; i < 10 && BackgroundRandomizer.currentEnvSet_ == first; i++)
		{
			Fall();
			Run("click RestartButton");
		}
		Assert.NotEqual(first, BackgroundRandomizer.currentEnvSet_);
		AssertScenery();
	}

	void AssertScenery()
	{
		// The two sets are numbered from 1 here, so 3 - set names the other one; for set 1 this
		// checks that Background2 is off.
		int set = BackgroundRandomizer.currentEnvSet_ + 1;
		Assert.True(Find("Main Camera/Background" + set).activeSelf);
		Assert.False(Find("Main Camera/Background" + (3 - set)).activeSelf);
		for(int n = 0; n < Scene.groupCount_; n++)
		{
			Transform platform = Find("Group" + n + "/Platform").transform;
			// The active tiles are sorted by name so that they compare in a fixed order.
			string[] shown = Enumerable.Range(0, platform.childCount).Select(platform.GetChild)
				.Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(name => name).ToArray();
			Assert.Equal(new[] { "GrassTile" + set, "PlatformTile" + set }, shown);
		}
	}

	[Fact]
	public void Camera_LeadsTheRunnerAndSitsOnItWhileItTeleports()
	{
		Run("wait 1");
		Assert.True(scene_.camera_.reachedTarget_);
		// Idle for 1 s, the camera settles at x 3, ahead of the runner at x 0.
		Assert.Equal(3f, scene_.camera_.transform.position.x, 1);

		Run("tap", "wait 0.6", "tap");
		Until(() => player.playerDir_ == PlayerControl.PlayerDirection.PD_Teleporting);
		Run("wait 0.1");
		Assert.Equal(player.transform.position.x, scene_.camera_.transform.position.x);

		Until(() => GameStateManager.Score == 1);
		Run("wait 1.5");
		// 1.5 s after the runner reaches group 1, the camera is back on its x to one decimal place
		// and sits more than 2 units above it.
		Assert.Equal(player.transform.position.x, scene_.camera_.transform.position.x, 1);
		Assert.True(scene_.camera_.transform.position.y > player.transform.position.y + 2f);
	}
}
