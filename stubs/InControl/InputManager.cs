// Stand-in for the InControl gamepad plugin: one attached pad whose controls the host presses and releases.
using UnityEngine;

namespace InControl
{
	public class InputControl
	{
		internal bool next;
		bool now, before;

		public bool IsPressed { get { return now; } }
		public bool WasPressed { get { return now && !before; } }
		public bool WasReleased { get { return !now && before; } }

		internal virtual void Step()
		{
			before = now;
			now = next;
		}
	}

	public class TwoAxisInputControl : InputControl
	{
		internal Vector2 nextVector;

		public Vector2 Vector { get; private set; }

		internal override void Step()
		{
			base.Step();
			Vector = nextVector;
		}
	}

	public class InputDevice
	{
		public readonly TwoAxisInputControl DPad = new TwoAxisInputControl(), LeftStick = new TwoAxisInputControl(), RightStick = new TwoAxisInputControl();
		public readonly InputControl Action1 = new InputControl(), Action2 = new InputControl(), Action3 = new InputControl(), Action4 = new InputControl();
		public readonly InputControl RightTrigger = new InputControl(), RightBumper = new InputControl(), AnyButton = new InputControl();

		/// <summary>
		/// Always true in this stub; in InControl, the active device reports false when no
		/// controller is attached.
		/// </summary>
		public bool IsAttached { get { return true; } }

		// Host input: control is a field name above (not AnyButton); the state shows from the next frame start.
		public void Press(string control, Vector2 direction = default(Vector2))
		{
			Set(control, true, direction);
		}

		public void Release(string control)
		{
			Set(control, false, default(Vector2));
		}

		void Set(string control, bool down, Vector2 direction)
		{
			InputControl c = (InputControl)GetType().GetField(control).GetValue(this);
			c.next = down;
			if (c is TwoAxisInputControl) ((TwoAxisInputControl)c).nextVector = direction;
		}

		internal void Step()
		{
			AnyButton.next = Action1.next || Action2.next || Action3.next || Action4.next || RightTrigger.next || RightBumper.next;
			foreach (var f in GetType().GetFields()) ((InputControl)f.GetValue(this)).Step();
		}
	}

	public static class InputManager
	{
		public static readonly InputDevice ActiveDevice = new InputDevice();

		static InputManager()
		{
			Host.OnFrameStart += Update;
		}

		static void Update()
		{
			ActiveDevice.Step();
		}
	}
}
