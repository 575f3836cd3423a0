// Stand-in for the UnityEngine members the mod calls; the host sets the mouse and the cursor.
using System;

namespace UnityEngine;

public struct Vector2(float x, float y) {
	public float x = x, y = y;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
}

public struct Color(float r, float g, float b, float a) {
	public float r = r, g = g, b = b, a = a;
	public static Color white => new(1, 1, 1, 1);
}

public static class Mathf {
	public static float Max(float a, float b) => Math.Max(a, b);
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public static class Input {
	// 0,0 is bottom left
	public static Vector2 mousePosition;
	public static bool[] mouseButtons = new bool[3];
	public static bool GetMouseButton(int button) => mouseButtons[button];
}

public static class Cursor {
	public static bool visible = true;
}
