// A stand-in for the Unity engine: its player loop and the host side. The host starts the scene it
// built, runs frames of a fixed 1/60 s, presses buttons, clicks, reads what each frame drew and the
// log, and sees whether the game quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>One thing drawn by the GUI in a frame: its kind (label, button, texture), the label's
	/// text or the style's or texture's name, and its rectangle on the screen.</summary>
	public struct DrawnItem
	{
		public string kind, text;
		public Rect screenRect;
		public override string ToString() => kind + " " + text;
	}

	public static class Engine
	{
		/// <summary>The file that keeps PlayerPrefs; set it before the scene starts.</summary>
		public static string PrefsPath = "PlayerPrefs.txt";
		/// <summary>The messages of print and the exceptions of callbacks and coroutines.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>What the last frame drew.</summary>
		public static List<DrawnItem> Drawn { get; private set; } = new List<DrawnItem>();
		public static bool HasQuit { get; internal set; }

		internal static readonly List<GameObject> itsObjects = new List<GameObject>();
		internal static readonly List<GameObject> itsPendingDestroys = new List<GameObject>();
		internal static bool itsSceneStarted;
		internal static int itsFrame;
		internal static HashSet<string> itsPressed = new HashSet<string>(), itsNextPressed = new HashSet<string>();
		internal static List<Vector2> itsClicks = new List<Vector2>(), itsNextClicks = new List<Vector2>();
		internal static List<DrawnItem> itsDrawing = new List<DrawnItem>();
		static readonly List<Routine> itsRoutines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public double time;
			public bool endOfFrame;
		}

		/// <summary>Every active component gets Awake before any gets Start.</summary>
		public static void StartScene()
		{
			itsSceneStarted = true;
			foreach (GameObject g in LiveObjects())
				foreach (Component c in g.itsComponents.ToArray()) Awake(c);
		}

		/// <summary>The buttons are down in the next frame only.</summary>
		public static void Press(params string[] buttons) => itsNextPressed.UnionWith(buttons);

		/// <summary>A mouse click at a screen pixel, (0, 0) top left, in the next frame.</summary>
		public static void Click(float x, float y) => itsNextClicks.Add(new Vector2(x, y));

		public static void RunFrame()
		{
			(itsPressed, itsNextPressed) = (itsNextPressed, itsPressed);
			(itsClicks, itsNextClicks) = (itsNextClicks, itsClicks);
			itsDrawing = new List<DrawnItem>();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.itsStarted)
				{
					b.itsStarted = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours()) if (b.itsStarted) Call(b, "Update");
			RunRoutines(false);
			foreach (MonoBehaviour b in Behaviours()) if (b.itsStarted) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in Behaviours())
				if (b.itsStarted)
				{
					GUI.matrix = Matrix4x4.identity;
					GUI.itsGroups.Clear();
					Call(b, "OnGUI");
				}
			RunRoutines(true);
			foreach (GameObject g in itsPendingDestroys.ToArray()) DestroyNow(g.transform);
			itsPendingDestroys.Clear();
			Drawn = itsDrawing;
			itsPressed.Clear();
			itsClicks.Clear();
			itsFrame++;
		}

		/// <summary>The run ends as closing the window would: PlayerPrefs are written.</summary>
		public static void End() => PlayerPrefs.Save();

		/// <summary>Destroys the whole scene, so that the next one starts clean.</summary>
		public static void Reset()
		{
			foreach (GameObject g in itsObjects) g.itsDestroyed = true;
			itsObjects.Clear();
			itsPendingDestroys.Clear();
			itsRoutines.Clear();
			itsSceneStarted = false;
			HasQuit = false;
			itsFrame = 0;
			itsNextPressed.Clear();
			itsNextClicks.Clear();
			Drawn = new List<DrawnItem>();
			Log.Clear();
			PlayerPrefs.itsValues = null;
			Screen.width = 800;
			Screen.height = 600;
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject g in itsObjects.ToArray())
				if (!g.itsDestroyed && g.ActiveInScene) yield return g;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject g in LiveObjects())
				foreach (Component c in g.itsComponents.ToArray())
					if (c is MonoBehaviour b && b.itsAwoken) yield return b;
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.itsAwoken)
			{
				b.itsAwoken = true;
				Call(b, "Awake");
			}
		}

		/// <summary>Calls a callback; an exception goes to the log and the frame goes on.</summary>
		static void Call(MonoBehaviour b, string name)
		{
			if (!itsMethods.TryGetValue((b.GetType(), name), out MethodInfo m))
				itsMethods[(b.GetType(), name)] = m = b.GetType().GetMethod(name,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null) return;
			try { Invoke(b, m, null); }
			catch (Exception e) { LogException(e); }
		}

		/// <summary>Calls the method; one that returns IEnumerator is started as a coroutine of its component.</summary>
		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			if (m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
				StartCoroutine((MonoBehaviour)c, routine);
		}

		static void LogException(Exception e) => Log.Add(e.GetType().Name + ": " + e.Message);

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (Step(r)) itsRoutines.Add(r);
		}

		/// <summary>Runs a routine to its next yield and notes when it resumes; false once it ends.</summary>
		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e)
			{
				LogException(e);
				return false;
			}
			r.endOfFrame = r.body.Current is WaitForEndOfFrame;
			r.frame = r.endOfFrame ? itsFrame : itsFrame + 1;
			r.time = 0;
			if (r.body.Current is WaitForSeconds wait) r.time = Time.time + wait.itsSeconds;
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in itsRoutines.ToArray())
			{
				if (!r.owner)
					itsRoutines.Remove(r);
				else if (r.endOfFrame == endOfFrame && r.frame <= itsFrame && r.time <= Time.time + 1e-5 && !Step(r))
					itsRoutines.Remove(r);
			}
		}

		static void DestroyNow(Transform t)
		{
			foreach (Transform child in t.itsChildren.ToArray()) DestroyNow(child);
			t.gameObject.itsDestroyed = true;
			itsObjects.Remove(t.gameObject);
		}

		/// <summary>Clones the object with its children and components, field values copied and
		/// references into the cloned hierarchy pointing at the clones. The clone is active, placed
		/// before every component of it gets Awake.</summary>
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(original, map);
			clone.transform.position = position ?? original.transform.position;
			clone.transform.rotation = rotation ?? original.transform.rotation;
			foreach (var pair in map)
			{
				if (!(pair.Key is Component from) || from is Transform) continue;
				for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(from);
						if (value is Object o && map.TryGetValue(o, out Object inClone)) value = inClone;
						f.SetValue(pair.Value, value);
					}
				if (pair.Value is MonoBehaviour b) b.itsAwoken = b.itsStarted = false;
			}
			foreach (Object o in new List<Object>(map.Values))
				if (o is Component c) Awake(c);
			return clone;
		}

		static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(original.name + "(Clone)");
			map[original] = clone;
			map[original.transform] = clone.transform;
			foreach (Component c in original.itsComponents)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.itsChildren)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform.itsParent = clone.transform;
				clone.transform.itsChildren.Add(childClone.transform);
				childClone.transform.itsLocalPosition = child.itsLocalPosition;
				childClone.transform.itsLocalRotation = child.itsLocalRotation;
			}
			return clone;
		}
	}
}
