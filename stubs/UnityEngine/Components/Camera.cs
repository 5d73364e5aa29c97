// Stands in for UnityEngine.Camera: projection settings and the screen/viewport/world mappings they give; renders nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClip = 0.3f;
		[SerializeField] float m_FarClip = 1000f;
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_Depth;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		/// <summary>
		/// These values are only stored and copied by the property; unlike Unity, no culling reads
		/// them.
		/// </summary>
		float[] m_LayerCullDistances = new float[32];
		float m_Aspect;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClip; } set { m_NearClip = value; } }
		public float farClipPlane { get { return m_FarClip; } set { m_FarClip = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public float[] layerCullDistances { get { return (float[])m_LayerCullDistances.Clone(); } set { m_LayerCullDistances = (float[])value.Clone(); } }
		// Follows the pixel rect unless set.
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelWidth / pixelHeight; } set { m_Aspect = value; } }
		public Rect pixelRect { get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// Half height of the view at distance d along the camera's forward.
		float HalfHeight(float d) { return m_Orthographic ? m_OrthographicSize : d * (float)Math.Tan(m_FieldOfView * Math.PI / 360.0); }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z);
			return transform.position + transform.rotation * new Vector3((2f * position.x - 1f) * hh * aspect, (2f * position.y - 1f) * hh, position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight(l.z);
			return new Vector3((l.x / (hh * aspect) + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClip));
			return new Ray(o, m_Orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}

		Vector3 ScreenToViewport(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewport(position)); }
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
	}
}
