using UnityEngine;

// Token: 0x020001F4 RID: 500
public class AttachToCamera : MonoBehaviour
{
	// Token: 0x0600119D RID: 4509 RVA: 0x00066A9C File Offset: 0x00064C9C
	private void Start()
	{
		this.ObjToAttach = GameObject.Find(this.Objname);
		if (Camera.main != null)
		{
			this.ObjToAttach.transform.parent = Camera.main.transform;
		}
		this.ObjToAttach.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	// Token: 0x0600119E RID: 4510 RVA: 0x00066B04 File Offset: 0x00064D04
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

	// Token: 0x04000FB1 RID: 4017
	public GameObject ObjToAttach;

	// Token: 0x04000FB2 RID: 4018
	public string Objname;
}
