// A stand-in for the Unity engine: the immediate-mode GUI. Nothing is rendered: each frame's drawn
// items are kept for the host, and the host's clicks reach the buttons and sliders under them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = new Color(1, 1, 1, 1);
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public float lineHeight;
	}

	public class Texture2D : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public enum EventType { Repaint }

	/// <summary>The event of an OnGUI call. OnGUI runs once a frame here, as the frame's repaint, which
	/// also takes the frame's click.</summary>
	public class Event
	{
		public static Event current { get; } = new Event();
		public EventType type => EventType.Repaint;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static readonly Stack<Vector2> itsGroups = new Stack<Vector2>();

		/// <summary>The group's corner offsets the controls inside it.</summary>
		public static void BeginGroup(Rect position) => itsGroups.Push(Offset + new Vector2(position.x, position.y));
		public static void EndGroup() => itsGroups.Pop();

		public static void Label(Rect position, string text, GUIStyle style) => Draw("label", text, position);
		public static void DrawTexture(Rect position, Texture2D image) => Draw("texture", image.name, position);

		/// <summary>True in the frame of a click inside it.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("button", style.name, position);
			return Clicked(position) != null;
		}

		/// <summary>When clicked, the value at the click's x across it; else the value given.</summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Vector2? click = Clicked(position);
			if (click == null) return value;
			float across = Mathf.Clamp01((click.Value.x - position.x) / position.width);
			return leftValue + across * (rightValue - leftValue);
		}

		static Vector2 Offset => itsGroups.Count == 0 ? Vector2.zero : itsGroups.Peek();

		static void Draw(string kind, string text, Rect position)
		{
			Vector2 a = matrix.MapPoint(Offset.x + position.x, Offset.y + position.y);
			Vector2 b = matrix.MapPoint(Offset.x + position.x + position.width, Offset.y + position.y + position.height);
			var screen = new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
			Engine.itsDrawing.Add(new DrawnItem { kind = kind, text = text, screenRect = screen });
		}

		/// <summary>Takes the first click of this frame inside the control, in its own units; one
		/// click serves one control.</summary>
		static Vector2? Clicked(Rect position)
		{
			foreach (Vector2 click in Engine.itsClicks)
			{
				Vector2 p = matrix.UnmapPoint(click) + new Vector2(-Offset.x, -Offset.y);
				if (position.Contains(p))
				{
					Engine.itsClicks.Remove(click);
					return p;
				}
			}
			return null;
		}
	}
}
