// Stand-in for Unity's UnityEngine.Camera and RenderTexture: called members only. Nothing is
// rendered; the camera is a plain orthographic projection onto Screen.width x Screen.height: it looks
// along its transform's forward, orthographicSize is half the view height in world units, and a
// screen point's z is the distance in front of the camera.
namespace UnityEngine
{
	public class RenderTexture : Object
	{
	}

	public class Camera : Behaviour
	{
		[SerializeField] RenderTexture m_TargetTexture;
		[SerializeField] TransparencySortMode m_TransparencySortMode;
		[SerializeField] float m_OrthographicSize = 5f;

		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public TransparencySortMode transparencySortMode { get { return m_TransparencySortMode; } set { m_TransparencySortMode = value; } }
		/// <summary>Half the view height in world units.</summary>
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		float HalfHeight { get { return orthographicSize; } }
		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / HalfWidth + 1f) * 0.5f * Screen.width,
				(local.y / HalfHeight + 1f) * 0.5f * Screen.height,
				local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x / (0.5f * Screen.width) - 1f) * HalfWidth,
				(position.y / (0.5f * Screen.height) - 1f) * HalfHeight,
				position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>From the screen point on the camera's plane, along the camera's forward.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
		}

		/// <summary>
		/// World to camera space as Unity's: the camera at the origin looking down -z (x right, y up).
		/// </summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Vector3 right = transform.rotation * Vector3.right;
				Vector3 up = transform.rotation * Vector3.up;
				Vector3 back = -(transform.rotation * Vector3.forward);
				Vector3 p = transform.position;
				Matrix4x4 m = Matrix4x4.identity;
				m.m00 = right.x; m.m01 = right.y; m.m02 = right.z; m.m03 = -Vector3.Dot(right, p);
				m.m10 = up.x; m.m11 = up.y; m.m12 = up.z; m.m13 = -Vector3.Dot(up, p);
				m.m20 = back.x; m.m21 = back.y; m.m22 = back.z; m.m23 = -Vector3.Dot(back, p);
				return m;
			}
		}
	}
}
