using UnityEngine;

/// <summary>
/// Counts frames a second and shows the rate in the BitmapTextRenderer on its object.
/// </summary>
public class SimpleFPSCounter : MonoBehaviour
{
	public float fps;
	private int frames;
	private float timer;

	void Update()
	{
		frames++;
		timer += Time.deltaTime;
		if (timer >= 1f)
		{
			fps = frames / timer;
			frames = 0;
			timer = 0f;
			BitmapTextRenderer textRenderer = GetComponent<BitmapTextRenderer>();
			if (textRenderer != null)
			{
				textRenderer.SetText(fps.ToString("F0") + " FPS");
			}
		}
	}

	/// <summary>
	/// Moves the counter onto the main camera, so it stays in view when the UI camera is off.
	/// </summary>
	public void AttachToCamera()
	{
		if (Camera.main != null)
		{
			transform.parent = Camera.main.transform;
		}
	}
}
