// Stand-in for the Unity engine, which can't be had here (not Unity's code): the engine's loop, its
// scenes and its text "screen". The host hands in the scenes and the player's input and runs the frames;
// each thing that shows, hides, loads, plays or opens prints one line, beside Debug.Log's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static string[] scenes;
		public static Action<int> build;
		public static bool quit;
		internal static int next = -1;
		internal static bool building;
		internal static List<GameObject> live = new List<GameObject>();
		internal static List<(IEnumerator routine, float until)> routines = new List<(IEnumerator, float)>();
		internal static List<(GameObject gameObject, float at)> doomed = new List<(GameObject, float)>();

		// One frame: Start once, then Update, for enabled behaviours on active objects (also while
		// timeScale is 0); then the coroutines whose wait is over; then what was destroyed goes, and a
		// scene asked for is built in place of the last and started.
		public static void Frame (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			StartAll();
			foreach(MonoBehaviour behaviour in Running())
				if(behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
					Call(behaviour, "Update");
			foreach(var waiting in routines.ToList())
				if(Time.time >= waiting.until)
				{
					routines.Remove(waiting);
					Resume(waiting.routine);
				}
			foreach(var end in doomed.ToList())
				if(Time.time >= end.at)
				{
					doomed.Remove(end);
					Remove(end.gameObject);
				}
			Input.touches = new Touch[0];
			Input.mouseButtonDown = false;
			Input.keyDown = null;
			Input.mouseX = Input.mouseY = 0;
			if(next >= 0)
			{
				Application.loadedLevel = next;
				next = -1;
				live.Clear();
				routines.Clear();
				doomed.Clear();
				building = true;
				build(Application.loadedLevel);
				building = false;
				StartAll();
			}
		}

		// Takes an object and its children out of the live scene: a prefab, or what was destroyed.
		public static void Remove (GameObject gameObject)
		{
			live.Remove(gameObject);
			foreach(Transform child in gameObject.transform.children)
				Remove(child.gameObject);
		}

		internal static void Print (string line)
		{
			if(!building)
				Console.WriteLine(line);
		}

		internal static object Call (object target, string methodName)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(target, null);
		}

		// Runs a coroutine to its next yield; a WaitForSeconds counts in scaled time.
		internal static void Resume (IEnumerator routine)
		{
			if(routine.MoveNext())
				routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
		}

		static List<MonoBehaviour> Running ()
		{
			return live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
		}

		static void StartAll ()
		{
			foreach(MonoBehaviour behaviour in Running())
				if(!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
		}
	}

	public static class Application
	{
		public static int loadedLevel;

		public static void LoadLevel (int index)
		{
			Engine.Print("load " + Engine.scenes[index]);
			Engine.next = index;
		}

		public static void LoadLevel (string name)
		{
			LoadLevel(Array.IndexOf(Engine.scenes, name));
		}

		public static void Quit ()
		{
			Engine.Print("quit");
			Engine.quit = true;
		}

		public static void OpenURL (string url)
		{
			Engine.Print("open " + url);
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
		public static float time;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// What the player does in this frame, handed in by the host.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseButtonDown;
		public static KeyCode? keyDown;
		public static float mouseX, mouseY;

		public static int touchCount => touches.Length;

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && mouseButtonDown;
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return keyDown == key;
		}

		public static float GetAxis (string axisName)
		{
			return axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	// Kept in memory for as long as the program runs.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt (string key)
		{
			return values.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt (string key, int value)
		{
			values[key] = value;
		}

		public static bool HasKey (string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteAll ()
		{
			values.Clear();
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine(message);
		}
	}
}
