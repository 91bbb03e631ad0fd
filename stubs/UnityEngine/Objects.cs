// Stand-in for the Unity 4 engine (UnityEngine): the object model. GameObjects with tags, layers and
// components, a Transform hierarchy, behaviours, renderers, text, sprites, box colliders and the
// CharacterController, the camera and the animator, with only the members that are called.
// Colliders are boxes aligned with the axes; scale and rotation do not change them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string name_;

		public virtual string name { get { return name_; } set { name_ = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }

		/// <summary>The active objects' components of a type.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Host.objects_.Where(go => go.activeInHierarchy).SelectMany(go => go.components_.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components_ = new List<Component>();
		bool active_ = true;

		public GameObject(string name)
		{
			this.name = name;
			Host.objects_.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get { return active_; } }

		public bool activeInHierarchy { get { return active_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Behaviours that go inactive get OnDisable and lose their coroutines.</summary>
		public void SetActive(bool value)
		{
			List<MonoBehaviour> running = Host.Behaviours().Where(b => b.enabled && b.awoken_).ToList();
			active_ = value;
			foreach(MonoBehaviour b in running.Where(b => !b.gameObject.activeInHierarchy))
			{
				Host.coroutines_.RemoveAll(c => c.owner_ == b);
				Host.Send(b, "OnDisable", null);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components_.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components_.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name)
		{
			return Host.objects_.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.objects_.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		Transform parent_;
		readonly List<Transform> children_ = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parent_; }
			set
			{
				if(parent_ != null) parent_.children_.Remove(this);
				parent_ = value;
				if(value != null) value.children_.Add(this);
			}
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}

		public int childCount { get { return children_.Count; } }

		public Transform GetChild(int index) { return children_[index]; }

		public Transform FindChild(string name) { return children_.FirstOrDefault(c => c.name == name); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken_, started_;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Host.Send(this, methodName, null));
		}
	}

	public class Renderer : Behaviour
	{
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	/// <summary>Drawn by the Renderer on its GameObject.</summary>
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Texture : Object { }

	/// <summary>Blank: there are no pixels to draw.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object
	{
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.rect = rect;
			return sprite;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Debug.Log("sound " + clip.name);
		}
	}

	/// <summary>Keeps its parameters; a trigger stays set, as no state machine consumes it.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters_ = new Dictionary<string, object>();

		public bool GetBool(string name)
		{
			object value;
			return parameters_.TryGetValue(name, out value) && (bool)value;
		}

		public void SetTrigger(string name) { parameters_[name] = true; }

		public void SetFloat(string name, float value) { parameters_[name] = value; }
	}

	/// <summary>An orthographic camera looking along +z at a 1280x720 screen.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 offset = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f) * unitsPerPixel;
			return new Ray(transform.position + offset, Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 offset = (position - transform.position) / unitsPerPixel;
			return new Vector3(offset.x + Screen.width / 2f, offset.y + Screen.height / 2f);
		}
	}

	public class Collider : Behaviour
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		internal Vector3 min { get { return transform.position + center - size / 2f; } }
		internal Vector3 max { get { return transform.position + center + size / 2f; } }

		/// <summary>How deep the two boxes overlap on each axis; all positive when they touch.</summary>
		internal Vector3 Overlap(Collider other)
		{
			Vector3 a = max - other.min, b = other.max - min;
			return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		}

		internal bool Overlaps(Collider other)
		{
			Vector3 o = Overlap(other);
			return o.x > 0f && o.y > 0f && o.z > 0f;
		}
	}

	public class BoxCollider : Collider { }

	public class ControllerColliderHit
	{
		public GameObject gameObject;
		public Collider collider;
	}

	public class CharacterController : Collider
	{
		public float stepOffset = 0.3f;

		/// <summary>
		/// Moves by the motion, then pushes out of each solid box on the axis of least overlap, or up
		/// onto a box whose top is at most stepOffset above its bottom, and sends
		/// OnControllerColliderHit for it.
		/// </summary>
		public void Move(Vector3 motion)
		{
			transform.position += motion;
			foreach(Collider solid in Host.Colliders().Where(c => !c.isTrigger && c != this && !Physics.Ignored(gameObject.layer, c.gameObject.layer)))
			{
				Vector3 o = Overlap(solid);
				if(!Overlaps(solid)) continue;
				Vector3 away = transform.position - solid.transform.position - solid.center;
				if(o.x < o.y && !(away.y > 0f && o.y <= stepOffset))
					transform.position += new Vector3(Math.Sign(away.x) * o.x, 0f);
				else
					transform.position += new Vector3(0f, Math.Sign(away.y) * o.y);

				ControllerColliderHit hit = new ControllerColliderHit();
				hit.gameObject = solid.gameObject;
				hit.collider = solid;
				Host.Send(gameObject, "OnControllerColliderHit", hit);
			}
		}
	}
}
