// Stand-in for the Unity engine: Camera. Nothing is drawn; it keeps its settings and projects points between
// world, viewport and screen space from its transform (a perspective view), as Unity's does.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture;
		private float m_Aspect = -1f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		private float Width { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		private float Height { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : Width / Height; }
			set { m_Aspect = value; }
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; depth = other.depth;
			cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
			targetTexture = other.targetTexture; m_Aspect = other.m_Aspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		/// <summary>
		/// Draws nothing, whereas Unity's Camera.Render renders the view to the screen or
		/// targetTexture.
		/// </summary>
		public void Render() { }
		/// <summary>
		/// Always reports success and leaves the cubemap untouched; Unity renders the faces and
		/// returns false when it cannot.
		/// </summary>
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask) { return true; }

		// half the view's height and width at the given depth
		private Vector2 HalfSize(float z)
		{
			float h = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(h * aspect, h);
		}

		/// <summary>
		/// Always projects in perspective; this stub has no orthographic mode as Unity's Camera
		/// does.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(p.z);
			return new Vector3(0.5f + p.x / (2f * half.x), 0.5f + p.y / (2f * half.y), p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSize(position.z);
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Width, position.y / Height, position.z); }
		public Vector3 WorldToScreenPoint(Vector3 position) { Vector3 v = WorldToViewportPoint(position); return new Vector3(v.x * Width, v.y * Height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public enum CameraClearFlags { Skybox = 1, Depth = 3, Nothing = 4 }
}
