// Stands in for the Green Throttle game-controller SDK: no controller is connected.
public static class GreenThrottle
{
	public static bool GetKey(int button, int controller)
	{
		return false;
	}

	public static float GetAxis(int stick, int axis, int controller)
	{
		return 0f;
	}
}
