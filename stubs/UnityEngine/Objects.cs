// Stand-in for the Unity engine, which can't be had here (not Unity's code): the objects, components
// and behaviours that the scripts, the example and the tests use, under Unity's old API names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here or removed in Destroy; a component throws on
			// the cast, unlike Unity, which accepts components too.
			GameObject clone = ((GameObject)original).Copy(null);
			clone.name += "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Print("show " + clone.name);
			return clone;
		}

		public static void Destroy (Object obj, float t = 0f)
		{
			Engine.doomed.Add(((GameObject)obj, Time.time + t));
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return Engine.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.live.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			if(value != activeSelf)
				Engine.Print((value ? "show " : "hide ") + name);
			activeSelf = value;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Engine.live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		// Instantiate's copy of a whole hierarchy: each component's fields are copied as they stand.
		internal GameObject Copy (Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.parent = parent;
			foreach(Component component in components.Skip(1))
				copy.components.Add(component.CopyTo(copy));
			foreach(Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Collider collider => gameObject.collider;
		public AudioSource audio => gameObject.GetComponent<AudioSource>();

		public string tag => gameObject.tag;

		public void SendMessage (string methodName)
		{
			// A method that no component has is skipped without a word here, unlike Unity's
			// default SendMessage, which logs an error.
			foreach(Component component in gameObject.components.ToList())
				Engine.Call(component, methodName);
		}

		internal Component CopyTo (GameObject copy)
		{
			// Fields pointing into the copied hierarchy still point at the original objects,
			// unlike Unity, which remaps them to the clone.
			Component component = (Component)MemberwiseClone();
			component.gameObject = copy;
			return component;
		}
	}

	public class Transform : Component
	{
		Vector3 localPosition;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		/// <summary>
		/// A parent's rotation and scale do not carry to its children here, unlike Unity; positions
		/// are world positions that only drag children along.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Moving a transform moves its children with it.
		public Vector3 position
		{
			get { return localPosition; }
			set
			{
				foreach(Transform child in children)
					child.position += value - localPosition;
				localPosition = value;
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
			}
		}

		public Transform root => parent == null ? this : parent.root;
		public Vector3 forward => rotation * Vector3.forward;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Resume(routine);
		}

		public void StartCoroutine (string methodName)
		{
			StartCoroutine((IEnumerator)Engine.Call(this, methodName));
		}
	}

	// A sphere is enough for the scenes here.
	public class Collider : Behaviour
	{
		public float radius = 0.5f;
	}

	public class Rigidbody : Component
	{
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public class Animation : Component
	{
		string playing;

		public void Play (string animation)
		{
			playing = animation;
			Engine.Print("play " + animation);
		}

		public bool IsPlaying (string name)
		{
			return playing == name;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
			Engine.Print("play " + clip.name);
		}

		public void Stop ()
		{
			isPlaying = false;
		}

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume)
		{
			Engine.Print("play " + clip.name);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

		// fieldOfView is the vertical angle; the screen's centre looks along the camera's forward.
		public Ray ScreenPointToRay (Vector3 position)
		{
			float scale = (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height / 2f);
			Vector3 direction = new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, 1);
			return new Ray(transform.position, (transform.rotation * direction).normalized);
		}
	}
}
