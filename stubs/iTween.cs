// Stand-in for iTween: MoveTo moves an object to a position over a time, then sends onComplete to
// onCompleteTarget. The ease is linear whatever the EaseType; a newer MoveTo on an object replaces
// the one it still runs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum EaseType { easeInOutSine }

	static readonly Dictionary<GameObject, int> tweens_ = new Dictionary<GameObject, int>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		int id;
		tweens_.TryGetValue(target, out id);
		tweens_[target] = ++id;

		bool local = Equals(args["islocal"], true);
		Transform t = target.transform;
		Vector3 from = local ? t.localPosition : t.position;
		Vector3 to = (Vector3)args["position"];
		int frames = Math.Max(1, (int)Math.Round((float)args["time"] / Time.deltaTime));
		int frame = 0;
		Host.tickers_.Add(() =>
		{
			if(tweens_[target] != id) return false;
			frame++;
			Vector3 p = Vector3.Lerp(from, to, (float)frame / frames);
			if(local) t.localPosition = p; else t.position = p;
			if(frame < frames) return true;
			if(args.ContainsKey("onComplete")) Host.Send((GameObject)(args["onCompleteTarget"] ?? target), (string)args["onComplete"]);
			return false;
		});
	}
}
