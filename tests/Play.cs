using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's and the game's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a new start of the game, in the scene of example/, with its typed commands.
/// </summary>
public abstract class Play
{
	protected readonly Scene scene_;

	protected Play()
	{
		GameStateManager.HighScore = 0;
		GameStateManager.inRankings_ = false;
		GameStateManager.UserTexture = null;
		GameManager.friendDataList = new List<GameManager.FriendData>();
		UnityEngine.Random.seed = 1;
		FB.UsersFile = Path.Combine(AppContext.BaseDirectory, "fb_users.json");
		scene_ = new Scene();
	}

	protected PlayerControl player { get { return scene_.player_; } }

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			foreach(string command in commands) scene_.Command(command);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>Runs frames until done, for at most 100 s.</summary>
	protected void Until(Func<bool> done)
	{
		for(int i = 0; i < 5000 && !done(); i++) Host.Frame();
		Assert.True(done());
	}

	/// <summary>Starts a run that falls into group 0's gap, and waits for the end buttons.</summary>
	protected string Fall() { return Run("wait 2", "tap", "wait 5"); }

	/// <summary>Starts a run that jumps group 0's gap and falls into group 20's, score 20.</summary>
	protected string FallAt20() { return Run("wait 2", "tap", "wait 0.6", "tap", "wait 60"); }

	protected static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		Transform t = GameObject.Find(names[0]).transform;
		foreach(string name in names.Skip(1)) t = t.FindChild(name);
		return t.gameObject;
	}

	protected static int PhotosOn(int group)
	{
		Transform signs = Find("Group" + group + "/Signs").transform;
		return Enumerable.Range(0, signs.childCount).Count(i => signs.GetChild(i).GetComponent<SpriteRenderer>().enabled);
	}

	/// <summary>Fills the friends' list as a sign-in would, with n friends scoring 0 to n-1.</summary>
	protected static void Friends(int n)
	{
		for(int i = 0; i < n; i++)
		{
			GameManager.FriendData friend = new GameManager.FriendData();
			friend.username = i == 5 ? "A Name Longer Than Eighteen" : "Friend" + i;
			friend.score = i;
			GameManager.friendDataList.Add(friend);
		}
	}
}
