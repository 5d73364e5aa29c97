using UnityEngine;

// UnityEngine.Input with what the UI takes for itself: once MUISystem has consumed the mouse (a drag) or the wheel,
// the game sees them as idle for the rest of the frame. Touch 0 is the mouse.
public static class InputEx
{
	public const float defaultSensitivity = 0.5f;
	static float sensitivity = -1f;
	static int frame = -1;
	static bool mouseConsumed, wheelConsumed;
	static Vector3 downPos;

	// Called once a frame by MUISystem: lets the UI take its input first.
	public static void UpdateInput()
	{
		NewFrame();
		MUISystem.instance.CheckInput();
	}

	static void NewFrame()
	{
		if (frame == Time.frameCount)
			return;
		frame = Time.frameCount;
		mouseConsumed = wheelConsumed = false;
		if (Input.GetMouseButtonDown(0))
			downPos = Input.mousePosition;
	}

	public static void ConsumeMouseButtons()
	{
		NewFrame();
		mouseConsumed = true;
	}

	public static void ConsumeMouseWheel()
	{
		NewFrame();
		wheelConsumed = true;
	}

	// Reads the "Mouse Sensitivity" setting, which scales the mouse axes.
	public static void SetSensitivity()
	{
		sensitivity = PlayerPrefs.GetFloat("Mouse Sensitivity", defaultSensitivity);
	}

	static float MouseAxis(string axisName, float value)
	{
		if (!axisName.StartsWith("Mouse"))
			return value;
		NewFrame();
		if (axisName == "Mouse ScrollWheel" && wheelConsumed)
			return 0f;
		if (sensitivity < 0f)
			SetSensitivity();
		return value * sensitivity / defaultSensitivity;
	}

	public static float GetAxis(string axisName)
	{
		return MouseAxis(axisName, Input.GetAxis(axisName));
	}

	public static float GetAxisRaw(string axisName)
	{
		return MouseAxis(axisName, Input.GetAxisRaw(axisName));
	}

	public static bool GetButton(string buttonName)
	{
		return Input.GetButton(buttonName);
	}

	public static bool GetButtonDown(string buttonName)
	{
		return Input.GetButtonDown(buttonName);
	}

	public static bool GetButtonUp(string buttonName)
	{
		return Input.GetButtonUp(buttonName);
	}

	public static bool GetKey(KeyCode key)
	{
		return Input.GetKey(key);
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	public static bool GetMouseButton(int button)
	{
		NewFrame();
		return !mouseConsumed && Input.GetMouseButton(button);
	}

	public static bool GetMouseButtonDown(int button)
	{
		NewFrame();
		return !mouseConsumed && Input.GetMouseButtonDown(button);
	}

	public static Vector3 mousePosition
	{
		get { return Input.mousePosition; }
	}

	// Where the last press of the left button began.
	public static Vector3 mouseDownPos
	{
		get { NewFrame(); return downPos; }
	}

	public static bool GetTouchPressed(int touch)
	{
		return touch == 0 && GetMouseButton(0);
	}

	public static Vector3 GetTouchPos(int touch)
	{
		return touch == 0 ? mousePosition : Vector3.zero;
	}

	public static Vector3 GetTouchDownPos(int touch)
	{
		return touch == 0 ? mouseDownPos : Vector3.zero;
	}
}
