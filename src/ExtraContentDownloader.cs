/*
 * A component whose OnGUI callback is empty, so it draws nothing.
 */
using UnityEngine;

public class ExtraContentDownloader : MonoBehaviour
{
	void OnGUI()
	{
	}
}
