// Stand-in for the Unity 4 engine (UnityEngine): the player loop that the host program drives, and
// the static services the scripts call. Host is not Unity's: the program that plays Unity's part
// builds the scene, sets Input and calls Host.Frame once for each fixed 0.02 s frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects_ = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		/// <summary>Run once a frame after the coroutines until they return false.</summary>
		internal static readonly List<Func<bool>> tickers_ = new List<Func<bool>>();
		static HashSet<(Collider, Collider)> touching_ = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods_ = new Dictionary<(Type, string), MethodInfo>();
		static int frame_;

		/// <summary>Drops the scene and the stand-ins' state, as a new start of the program.</summary>
		public static void Reset()
		{
			objects_.Clear();
			coroutines_.Clear();
			tickers_.Clear();
			touching_.Clear();
			frame_ = 0;
			Input.Clear();
			Physics.ignored_.Clear();
			Physics2D.gravity = new Vector2(0f, -9.81f);
			FB.LogOut();
			AdBanner.IsUp = false;
		}

		/// <summary>
		/// One frame: Awake for newly active behaviours, Start for newly enabled ones, FixedUpdate,
		/// the trigger checks, Update, the coroutines and the tickers. Input lasts this one frame.
		/// </summary>
		public static void Frame()
		{
			foreach(MonoBehaviour b in Behaviours().Where(b => !b.awoken_))
			{
				b.awoken_ = true;
				Send(b, "Awake", null);
			}
			foreach(MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started_))
			{
				b.started_ = true;
				Send(b, "Start", null);
			}
			Call("FixedUpdate");
			CheckTriggers();
			Call("Update");

			foreach(Coroutine c in coroutines_.Where(c => c.resumeFrame_ <= frame_).ToList())
			{
				if(coroutines_.Contains(c)) Resume(c);
			}
			foreach(Func<bool> ticker in tickers_.ToList())
			{
				if(!ticker()) tickers_.Remove(ticker);
			}

			frame_++;
			Input.Clear();
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Object.FindObjectsOfType<MonoBehaviour>();
		}

		internal static IEnumerable<Collider> Colliders()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
		}

		static void Call(string message)
		{
			foreach(MonoBehaviour b in Behaviours())
			{
				if(b.enabled && b.started_ && b.gameObject.activeInHierarchy) Send(b, message, null);
			}
		}

		/// <summary>Calls the behaviour's method of that name, if it has one.</summary>
		internal static object Send(MonoBehaviour b, string message, object arg)
		{
			MethodInfo method;
			if(!methods_.TryGetValue((b.GetType(), message), out method))
			{
				method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods_[(b.GetType(), message)] = method;
			}
			if(method == null) return null;
			return method.Invoke(b, method.GetParameters().Length == 1 ? new object[] { arg } : null);
		}

		internal static void Send(GameObject go, string message, object arg = null)
		{
			foreach(MonoBehaviour b in go.components_.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
		}

		/// <summary>OnTriggerEnter to both sides when a CharacterController comes into a trigger box.</summary>
		static void CheckTriggers()
		{
			List<Collider> colliders = Colliders().ToList();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			foreach(CharacterController mover in colliders.OfType<CharacterController>())
			{
				foreach(Collider trigger in colliders.Where(c => c.isTrigger && mover.Overlaps(c)))
				{
					touching.Add((mover, trigger));
					if(touching_.Contains((mover, trigger))) continue;
					Send(trigger.gameObject, "OnTriggerEnter", mover);
					Send(mover.gameObject, "OnTriggerEnter", trigger);
				}
			}
			touching_ = touching;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner_ = owner;
			c.routine_ = routine;
			coroutines_.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			if(!c.routine_.MoveNext())
			{
				coroutines_.Remove(c);
				return;
			}
			WaitForSeconds wait = c.routine_.Current as WaitForSeconds;
			c.resumeFrame_ = frame_ + (wait == null ? 1 : Math.Max(1, Frames(wait.seconds_)));
		}

		static int Frames(float seconds)
		{
			return (int)Math.Ceiling(seconds / Time.deltaTime - 1e-3);
		}

		/// <summary>Runs the action after that many seconds of frames.</summary>
		internal static void Later(float seconds, Action action)
		{
			int frame = frame_ + Frames(seconds);
			tickers_.Add(() =>
			{
				if(frame_ < frame) return true;
				action();
				return false;
			});
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner_;
		internal IEnumerator routine_;
		internal int resumeFrame_;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;

		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
	}

	/// <summary>The host sets the fields for the frame it is about to run.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool jumpDown_, mouseHeld_, mouseUp_;

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetButtonDown(string name) { return name == "Jump" && jumpDown_; }

		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld_; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp_; }

		internal static void Clear()
		{
			touches = new Touch[0];
			jumpDown_ = mouseHeld_ = mouseUp_ = false;
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<(int, int)> ignored_ = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if(ignore)
				ignored_.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
			else
				ignored_.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
		}

		internal static bool Ignored(int layer1, int layer2)
		{
			return ignored_.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
		}

		/// <summary>The nearest enabled box that a ray along +z goes through.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin;
			hit.collider = Host.Colliders()
				.Where(c => c.min.x <= o.x && o.x <= c.max.x && c.min.y <= o.y && o.y <= c.max.y && c.max.z >= o.z)
				.OrderBy(c => c.min.z).FirstOrDefault();
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
