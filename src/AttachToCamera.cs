/*
 * Finds the object named Objname at start and keeps it parented to the main camera at local
 * position zero; when there is no main camera, it follows this object's position instead.
 */
using UnityEngine;

public class AttachToCamera : MonoBehaviour
{
	private void Start()
	{
		// Find returns null when no active object has this name.
		this.ObjToAttach = GameObject.Find(this.Objname);
		if (Camera.main != null)
		{
			this.ObjToAttach.transform.parent = Camera.main.transform;
		}
		this.ObjToAttach.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	private void Update()
	{
		if (Camera.main == null)
		{
			this.ObjToAttach.transform.position = base.gameObject.transform.position;
			return;
		}
		if (Camera.main != null)
		{
			this.ObjToAttach.transform.parent = Camera.main.transform;
		}
		this.ObjToAttach.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	public GameObject ObjToAttach;

	public string Objname;
}
