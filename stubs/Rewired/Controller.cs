// Stand-in for the Rewired input plug-in: a controller (keyboard, joystick, touch) whose buttons and axes the host presses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick,
		Custom
	}

	/// <summary>
	/// One input device. The game reads it only through a Player it is assigned to; the host
	/// (tests, example) drives it with PressButton / PressNegativeButton / ReleaseButton /
	/// SetAxis. Everything the host does between frames is seen from the next frame on
	/// (Time.frameCount + 1).
	/// </summary>
	public class Controller
	{
		public ControllerType type { get; private set; }
		public int id { get; private set; }

		private readonly Dictionary<string, ButtonState> positiveButtons = new Dictionary<string, ButtonState>();
		private readonly Dictionary<string, ButtonState> negativeButtons = new Dictionary<string, ButtonState>();
		private readonly Dictionary<string, AxisState> axes = new Dictionary<string, AxisState>();

		internal Controller(ControllerType type, int id)
		{
			this.type = type;
			this.id = id;
		}

		#region Host API

		/// <summary>Presses (and holds) the positive side of an action: a button, or +1 on an axis action.</summary>
		public void PressButton(string action)
		{
			GetState(positiveButtons, action).Press();
			ReInput.controllers.lastActiveController = this;
		}

		/// <summary>Presses (and holds) the negative side of an axis action, e.g. left on "Move Horizontal" (-1).</summary>
		public void PressNegativeButton(string action)
		{
			GetState(negativeButtons, action).Press();
			ReInput.controllers.lastActiveController = this;
		}

		/// <summary>Releases both sides of an action.</summary>
		public void ReleaseButton(string action)
		{
			GetState(positiveButtons, action).Release();
			GetState(negativeButtons, action).Release();
		}

		/// <summary>Sets the analog value of an axis action (clamped to -1..1); it stays until set again. Not a button press.</summary>
		public void SetAxis(string action, float value)
		{
			AxisState axis;
			if (!axes.TryGetValue(action, out axis))
			{
				axis = new AxisState();
				axes[action] = axis;
			}
			axis.Set(Math.Clamp(value, -1f, 1f));
		}

		#endregion

		internal bool GetButton(string action, bool negative)
		{
			ButtonState state;
			return (negative ? negativeButtons : positiveButtons).TryGetValue(action, out state) && state.IsHeld();
		}

		internal bool GetButtonDown(string action, bool negative)
		{
			ButtonState state;
			return (negative ? negativeButtons : positiveButtons).TryGetValue(action, out state) && state.IsDown();
		}

		internal bool GetButtonUp(string action, bool negative)
		{
			ButtonState state;
			return (negative ? negativeButtons : positiveButtons).TryGetValue(action, out state) && state.IsUp();
		}

		/// <summary>Analog value plus +1 while the positive side is held and -1 while the negative side is held, clamped.</summary>
		internal float GetAxis(string action)
		{
			float value = 0f;
			AxisState axis;
			if (axes.TryGetValue(action, out axis))
			{
				value = axis.Get();
			}
			if (GetButton(action, false))
			{
				value += 1f;
			}
			if (GetButton(action, true))
			{
				value -= 1f;
			}
			return Math.Clamp(value, -1f, 1f);
		}

		internal bool GetAnyButtonDown()
		{
			foreach (ButtonState state in positiveButtons.Values)
			{
				if (state.IsDown())
				{
					return true;
				}
			}
			foreach (ButtonState state in negativeButtons.Values)
			{
				if (state.IsDown())
				{
					return true;
				}
			}
			return false;
		}

		private static ButtonState GetState(Dictionary<string, ButtonState> buttons, string action)
		{
			ButtonState state;
			if (!buttons.TryGetValue(action, out state))
			{
				state = new ButtonState();
				buttons[action] = state;
			}
			return state;
		}
	}

	/// <summary>
	/// A button pressed or released by the host between frames changes in the next frame:
	/// down in frame downFrame, held from downFrame until upFrame, up in frame upFrame. A release
	/// in the same gap as its press still lets the press be seen for one frame. Press and
	/// release again only after a frame has passed; a second press in the same gap is not queued.
	/// </summary>
	internal class ButtonState
	{
		private bool pressed;
		private int downFrame = -1;
		private int upFrame = -1;

		public void Press()
		{
			if (pressed)
			{
				return;
			}
			pressed = true;
			downFrame = Time.frameCount + 1;
		}

		public void Release()
		{
			if (!pressed)
			{
				return;
			}
			pressed = false;
			upFrame = Math.Max(Time.frameCount + 1, downFrame + 1);
		}

		public bool IsHeld()
		{
			int frame = Time.frameCount;
			return frame >= downFrame && (pressed || frame < upFrame);
		}

		public bool IsDown()
		{
			return Time.frameCount == downFrame;
		}

		public bool IsUp()
		{
			return Time.frameCount == upFrame;
		}
	}

	/// <summary>An analog value set by the host between frames, seen from the next frame on.</summary>
	internal class AxisState
	{
		private float previous;
		private float value;
		private int frame = -1;

		public void Set(float newValue)
		{
			previous = Get();
			value = newValue;
			frame = Time.frameCount + 1;
		}

		public float Get()
		{
			return Time.frameCount >= frame ? value : previous;
		}
	}
}
