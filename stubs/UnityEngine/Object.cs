// A stand-in for the Unity engine: objects, components, transforms and behaviours, with cloning,
// destroying, finding and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { DontRequireReceiver }
	public enum Space { World }

	public class Object
	{
		public string name { get; set; }
		internal bool itsDestroyed;
		internal virtual bool Alive => !itsDestroyed;

		/// <summary>False for null and for a destroyed object, as in the engine.</summary>
		public static implicit operator bool(Object o) => (object)o != null && o.Alive;
		public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && !this);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object =>
			(T)(Object)Engine.Clone((GameObject)(Object)original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);

		/// <summary>The game object and its children leave the scene at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj is GameObject g) Engine.itsPendingDestroys.Add(g); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Component>();
			foreach (GameObject g in Engine.LiveObjects())
				foreach (Component c in g.itsComponents)
					if (type.IsInstanceOfType(c)) found.Add(c);
			var result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> itsComponents = new List<Component>();
		internal bool itsActiveSelf = true;
		public Transform transform { get; }

		/// <summary>The new object joins the scene.</summary>
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.itsObjects.Add(this);
		}

		/// <summary>Active in the scene: itself and every parent active.</summary>
		internal bool ActiveInScene => itsActiveSelf && (transform.itsParent is null || transform.itsParent.gameObject.ActiveInScene);

		/// <summary>An inactive object gets no callbacks and is not found by Find, FindObjectsOfType or Raycast.</summary>
		public void SetActive(bool value) { itsActiveSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			if (Engine.itsSceneStarted && ActiveInScene) Engine.Awake(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			itsComponents.Add(c);
		}

		public Component GetComponent(Type type) => itsComponents.Find(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.LiveObjects())
				if (g.name == name) return g;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal override bool Alive => gameObject.Alive;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		/// <summary>Calls the method of that name on each component of this object; a method that
		/// returns IEnumerator is started as a coroutine of its component.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) =>
			Send(gameObject, methodName, new[] { value });

		/// <summary>Calls the method of that name on this object and on every descendant.</summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			var objects = new List<GameObject>();
			Collect(transform, objects);
			foreach (GameObject g in objects) Send(g, methodName, Array.Empty<object>());
		}

		static void Collect(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform child in t.itsChildren) Collect(child, into);
		}

		static void Send(GameObject target, string methodName, object[] args)
		{
			foreach (Component c in target.itsComponents.ToArray())
			{
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, Array.ConvertAll(args, a => a.GetType()), null);
				if (m != null) Engine.Invoke(c, m, args);
			}
		}
	}

	public class Transform : Component
	{
		internal Transform itsParent;
		internal readonly List<Transform> itsChildren = new List<Transform>();
		internal Vector3 itsLocalPosition;
		internal Quaternion itsLocalRotation = Quaternion.identity;

		/// <summary>Setting it keeps the world position and rotation.</summary>
		public Transform parent
		{
			get => itsParent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				itsParent?.itsChildren.Remove(this);
				itsParent = value;
				itsParent?.itsChildren.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => itsParent is null ? itsLocalPosition : itsParent.position + itsParent.rotation * itsLocalPosition;
			set => itsLocalPosition = itsParent is null ? value : Quaternion.Inverse(itsParent.rotation) * (value - itsParent.position);
		}

		public Quaternion rotation
		{
			get => itsParent is null ? itsLocalRotation : itsParent.rotation * itsLocalRotation;
			set => itsLocalRotation = itsParent is null ? value : Quaternion.Inverse(itsParent.rotation) * value;
		}

		public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }

		public void Translate(Vector3 translation, Space relativeTo) { position = position + translation; }
		public void Rotate(Vector3 eulers, Space relativeTo) { rotation = Quaternion.Euler(eulers) * rotation; }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>The direct child of that name.</summary>
		public Transform Find(string childName) => itsChildren.Find(c => c.gameObject.name == childName);
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool itsAwoken, itsStarted;
		public bool useGUILayout { get; set; } = true;

		/// <summary>Writes to the log.</summary>
		public static void print(object message) => Engine.Log.Add(message?.ToString() ?? "Null");

		/// <summary>Runs the routine at once to its first yield, then resumes it each frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}
}
