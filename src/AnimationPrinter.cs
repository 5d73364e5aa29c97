/*
 * Draws an on-screen debug list of this object's legacy Animation states, showing only those that
 * are playing, with their time, length, progress, speed and weight.
 */
using UnityEngine;

public class AnimationPrinter : MonoBehaviour
{
	private void OnGUI()
	{
		Rect position = new Rect(50f, 50f, 500f, 200f);
		GUI.Label(position, base.transform.name);
		position.y += 20f;
		position.x += 20f;
		foreach (AnimationState animationState in base.animation)
		{
			bool isPlaying = base.animation.IsPlaying(animationState.name);
			if (isPlaying)
			{
				// Blends the label colour from red at weight 0 to green at weight 1; GUI.color is
				// left set, so later labels drawn this frame also use it.
				GUI.color = Color.Lerp(Color.red, Color.green, animationState.weight);
				GUI.Label(position, animationState.name);
				Rect detailPosition = position;
				if (isPlaying)
				{
					detailPosition.x += 20f;
					detailPosition.y += 20f;
					GUI.Label(detailPosition, "Time: " + animationState.time.ToString("n4") + " / " + animationState.length.ToString("n4") + "  (" + (animationState.time / animationState.length).ToString("p2") + ")");
					detailPosition.y += 20f;
					GUI.Label(detailPosition, "Speed: " + animationState.speed.ToString("n4"));
					detailPosition.y += 20f;
					GUI.Label(detailPosition, "Weight: " + animationState.weight.ToString("n4"));
				}
				// Moves the next state's block below the three detail lines.
				position.y = detailPosition.y + 20f;
			}
		}
	}
}
