// Stand-in for the Easy Touch Controls plug-in: named virtual joysticks and buttons the host sets.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Axes and buttons are looked up by name; an unknown name reads 0 / false. Whatever the host
/// sets between frames is seen from the next frame on (Time.frameCount + 1).
/// </summary>
public static class ETCInput
{
	private class Axis
	{
		public float previous;
		public float value;
		public int frame = -1;
	}

	private class Button
	{
		public bool pressed;
		public int downFrame = -1;
	}

	private static readonly Dictionary<string, Axis> axes = new Dictionary<string, Axis>();
	private static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

	public static float GetAxis(string axisName)
	{
		Axis axis;
		if (!axes.TryGetValue(axisName, out axis))
		{
			return 0f;
		}
		return Time.frameCount >= axis.frame ? axis.value : axis.previous;
	}

	public static bool GetButtonDown(string buttonName)
	{
		Button button;
		return buttons.TryGetValue(buttonName, out button) && button.downFrame == Time.frameCount;
	}

	#region Host API

	/// <summary>Sets a virtual joystick axis (clamped to -1..1); it stays until set again.</summary>
	public static void SetAxis(string axisName, float value)
	{
		float current = GetAxis(axisName);
		Axis axis;
		if (!axes.TryGetValue(axisName, out axis))
		{
			axis = new Axis();
			axes[axisName] = axis;
		}
		axis.previous = current;
		axis.value = Math.Clamp(value, -1f, 1f);
		axis.frame = Time.frameCount + 1;
	}

	/// <summary>Touches a virtual button; it is down in the next frame. Pressing while held does nothing.</summary>
	public static void PressButton(string buttonName)
	{
		Button button;
		if (!buttons.TryGetValue(buttonName, out button))
		{
			button = new Button();
			buttons[buttonName] = button;
		}
		if (button.pressed)
		{
			return;
		}
		button.pressed = true;
		button.downFrame = Time.frameCount + 1;
	}

	/// <summary>Lifts a virtual button so that it can be pressed again.</summary>
	public static void ReleaseButton(string buttonName)
	{
		Button button;
		if (buttons.TryGetValue(buttonName, out button))
		{
			button.pressed = false;
		}
	}

	/// <summary>Forgets all axes and buttons.</summary>
	public static void Reset()
	{
		axes.Clear();
		buttons.Clear();
	}

	#endregion
}
