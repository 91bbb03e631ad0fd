// Stand-in for the Facebook SDK for Unity: Init, IsLoggedIn, Login and API. Login signs in the first
// user of a JSON file of users, {"users": [{"id", "name", "score"}, ...]}, whose path is the setting
// FB.UsersFile: the FB_USERS environment variable, else fb_users.json beside the program. A file
// that cannot be read refuses the sign-in. API answers "/me/picture", "/ID/picture" (a blank
// 128x128 texture), "/app/scores" (every user's score, as {"data": [{"score", "user": {"id",
// "name"}}]}) and a POST of "/me/scores", whose score it keeps until the program ends. Every
// answer comes 0.5 s later, as over a network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

public enum HttpMethod { GET, POST }

public class FBResult
{
	public string Text;
	public string Error;
	public Texture2D Texture;
}

public static class FB
{
	public static string UsersFile = Environment.GetEnvironmentVariable("FB_USERS") ?? Path.Combine(AppContext.BaseDirectory, "fb_users.json");
	const float delay_ = 0.5f;
	static JsonArray users_;

	public static bool IsLoggedIn { get { return users_ != null; } }

	internal static void LogOut() { users_ = null; }

	public static void Init(Action onInitComplete) { onInitComplete(); }

	public static void Login(string scope, Action<FBResult> callback)
	{
		Host.Later(delay_, () =>
		{
			FBResult result = new FBResult();
			try
			{
				users_ = JsonNode.Parse(File.ReadAllText(UsersFile))["users"].AsArray();
			}
			catch(Exception e)
			{
				result.Error = e.Message;
			}
			callback(result);
		});
	}

	public static void API(string query, HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null)
	{
		Host.Later(delay_, () =>
		{
			FBResult result = Answer(query, method, formData);
			if(callback != null) callback(result);
		});
	}

	static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
	{
		FBResult result = new FBResult();
		string[] path = query.Split('?')[0].Split('/');
		if(users_ == null || path.Length != 3)
		{
			result.Error = users_ == null ? "not signed in" : "unknown query " + query;
			return result;
		}
		JsonNode user = path[1] == "me" ? users_[0] : users_.FirstOrDefault(u => (string)u["id"] == path[1]);

		if(path[2] == "picture" && user != null)
			result.Texture = new Texture2D(128, 128);
		else if(path[2] == "scores" && path[1] == "me" && method == HttpMethod.POST)
			user["score"] = int.Parse(formData["score"]);
		else if(path[2] == "scores" && path[1] == "app")
			result.Text = new JsonObject { ["data"] = new JsonArray(users_.Select(u => (JsonNode)new JsonObject {
				["score"] = (int)u["score"],
				["user"] = new JsonObject { ["id"] = (string)u["id"], ["name"] = (string)u["name"] }
			}).ToArray()) }.ToJsonString();
		else
			result.Error = "unknown query " + query;
		return result;
	}
}
