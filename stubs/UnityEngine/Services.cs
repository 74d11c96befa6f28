// A stand-in for the Unity engine: time, input, screen, application, saved settings, physics,
// cameras and the devices. There is no sound, particle or render device here: those parts keep the
// values set and do nothing else, and a screenshot is a blank image.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float itsSeconds;
		public WaitForSeconds(float seconds) { itsSeconds = seconds; }
	}

	/// <summary>Resumes after the frame's OnGUI.</summary>
	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float time => (float)(Engine.itsFrame / 60.0);
		public static float deltaTime => 1 / 60f;
		public static int frameCount => Engine.itsFrame;
	}

	public static class Input
	{
		/// <summary>True during the one frame in which the host pressed that button.</summary>
		public static bool GetButtonDown(string buttonName) => Engine.itsPressed.Contains(buttonName);
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 600;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static bool isEditor => false;
		/// <summary>The run ends after this frame.</summary>
		public static void Quit() { Engine.HasQuit = true; }
	}

	/// <summary>Kept in the text file Engine.PrefsPath, one `key=value` a line: read at first use,
	/// written on Save and when the run ends.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> itsValues;

		static Dictionary<string, string> Values
		{
			get
			{
				if (itsValues != null) return itsValues;
				itsValues = new Dictionary<string, string>();
				if (File.Exists(Engine.PrefsPath))
					foreach (string line in File.ReadAllLines(Engine.PrefsPath))
					{
						int split = line.IndexOf('=');
						if (0 < split) itsValues[line.Substring(0, split)] = line.Substring(split + 1);
					}
				return itsValues;
			}
		}

		public static int GetInt(string key, int defaultValue) =>
			Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue) =>
			Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			if (itsValues == null) return;
			var lines = new List<string>();
			foreach (var pair in itsValues) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(Engine.PrefsPath, lines);
		}
	}

	/// <summary>A box centred on its transform, standing square to the axes.</summary>
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest box collider of an active object that the ray enters within
		/// maxDistance; a box that holds the origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject g in Engine.LiveObjects())
			{
				var box = g.GetComponent<BoxCollider>();
				if (box == null) continue;
				Vector3 c = g.transform.position;
				float enter = 0, exit = float.MaxValue;
				if (Slab(origin.x, direction.x, c.x, box.size.x, ref enter, ref exit) && Slab(origin.y, direction.y, c.y, box.size.y, ref enter, ref exit)
					&& Slab(origin.z, direction.z, c.z, box.size.z, ref enter, ref exit) && 0 < enter && enter <= maxDistance && enter < nearest)
				{
					nearest = enter;
					hitInfo.transform = g.transform;
				}
			}
			return hitInfo.transform != null;
		}

		/// <summary>Narrows the ray's span from entry to exit to one axis' slab; false when they miss.</summary>
		static bool Slab(float o, float d, float centre, float size, ref float enter, ref float exit)
		{
			float lo = centre - size / 2, hi = centre + size / 2;
			if (d == 0) return lo <= o && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			enter = System.Math.Max(enter, System.Math.Min(t1, t2));
			exit = System.Math.Min(exit, System.Math.Max(t1, t2));
			return enter <= exit;
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
	}

	public class Renderer : Behaviour { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public void Emit(int count) { }
	}

	public static class ScreenCapture
	{
		/// <summary>The renderer is not rebuilt: writes a blank PNG of the screen's size.</summary>
		public static void CaptureScreenshot(string filename)
		{
			using (FileStream stream = File.Create(filename))
				new ImageWriter().WritePng(new byte[Screen.width * Screen.height * 4], Screen.width, Screen.height,
					ColorComponents.RedGreenBlueAlpha, stream);
		}
	}
}
