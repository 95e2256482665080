// Stands in for the Unity engine: the touch input and the immediate-mode GUI, whose drawing is recorded as the screen.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static Touch[] s_Touches = new Touch[0];
		internal static Vector2 s_Mouse;

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return s_Touches; } }

		// The Mouse axes give the touch's move in this frame.
		public static float GetAxis(string axisName)
		{
			return axisName == "Mouse X" ? s_Mouse.x : axisName == "Mouse Y" ? s_Mouse.y : 0f;
		}
	}

	public class Texture2D : Object { }

	public class GUISkin : Object { }

	public class GUIContent
	{
		public string text;
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; }

		public static bool Button(Rect position, Texture2D image)
		{
			Engine.s_Drawn.Add("[" + image.name + "]");
			return Engine.s_Clicked == image.name;
		}

		public static bool RepeatButton(Rect position, Texture2D image)
		{
			Engine.s_Drawn.Add("[" + image.name + "]");
			return Engine.s_Held == image.name;
		}

		public static void DrawTexture(Rect position, Texture2D image) { Engine.s_Drawn.Add(image.name); }

		public static void Label(Rect position, GUIContent content) { Engine.s_Drawn.Add("\"" + content.text + "\""); }
	}
}
