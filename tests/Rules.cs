/*
 * Checks the rules under the gameplay through the same typed commands: ranking order, name cutting
 * and paging, portal spacing and the last group's exit, when the interstitial ad shows, and how a
 * failed sign-in ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules the gameplay rests on.</summary>
public class Rules : Play
{
	[Fact]
	public void Rankings_BestFirstLongNamesCutAndADownButtonOnlyPastEight()
	{
		// Eight friends fill exactly one page, so no down button shows.
		Friends(8);
		Fall();
		Assert.DoesNotContain("sprite ScrollDown", Run("click RankingsButton", "wait 0.5", "show"));

		// Friends(1) adds a second Friend0 with score 0, making nine rows and bringing the down
		// button. Friend5's long name is cut to its first 18 characters, followed by "...".
		Friends(1);
		Run("click RestartButton");
		Fall();
		string shown = Run("click RankingsButton", "wait 0.5", "show");
		string[] rows = scene_.rankings_.rankingNameText_.text.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(new[] { "Friend7", "Friend6", "A Name Longer Than...", "Friend4", "Friend3", "Friend2", "Friend1", "Friend0" }, rows);
		Assert.Contains("sprite ScrollDown", shown);
		Assert.DoesNotContain("sprite ScrollUp", shown);
	}

	[Fact]
	public void Portal_EachGroupsEntryScoresAndTheLastExitWrapsTo39()
	{
		List<float> entries = new List<float>();
		Run("wait 1", "tap", "wait 0.6", "tap");
		Until(() =>
		{
			// Records x each time the score rises, so entry n lands at x 40 n.
			if(GameStateManager.Score > entries.Count) entries.Add(player.transform.position.x);
			return entries.Count == 20;
		});
		Assert.Equal(Enumerable.Range(1, 20).Select(n => 40f * n), entries);

		// A tap past x 802.5 in group 20 jumps into its exit, scores 21 and leaves the runner at
		// (800, 0, 0).
		Until(() => player.transform.position.x > 802.5f);
		Run("tap");
		Until(() => GameStateManager.Score == 21);
		Assert.Equal(new Vector3(800f, 0f, 0f), player.transform.position);
	}

	[Fact]
	public void Interstitial_OnTheThirdEndOrLaterWithAScoreOfSix()
	{
		string[] logs = new string[5];
		for(int i = 0; i < 5; i++)
		{
			// Three ends at score 0 come first, then two at score 20. Only the fourth shows the
			// interstitial, naming AdBuddiz once, and the fifth shows none.
			logs[i] = i < 3 ? Fall() : FallAt20();
			Run("click RestartButton");
		}
		Assert.Equal(new[] { false, false, false, true, false }, logs.Select(log => log.Contains("AdBuddizAd Shown")).ToArray());
		Assert.Single(Regex.Matches(logs[3], "ad: AdBuddiz interstitial"));
	}

	[Fact]
	public void SignIn_ClicksWaitWhileItLoadsAndARefusalEndsIt()
	{
		// With no users file the sign-in fails. The restart click made while it loads does
		// nothing, and afterwards the page is signed out again and a restart works.
		FB.UsersFile = "missing.json";
		Fall();
		Run("click RankingsButton", "wait 0.5", "click FacebookButton", "click RestartButton");
		Assert.False(player.gameObject.activeSelf);

		string shown = Run("wait 1", "show");
		Assert.False(FB.IsLoggedIn);
		Assert.DoesNotContain("Loading", shown);
		Assert.Contains("text RankingWarning (white): Invite your Friends / to play!", shown);
		Assert.Contains("sprite FacebookButton", shown);

		Run("click RestartButton");
		Assert.True(player.gameObject.activeSelf);
	}
}
