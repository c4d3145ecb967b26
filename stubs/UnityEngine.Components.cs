// STAND-IN for the Unity engine's built-in components (UnityEngine): renderers, colliders, meshes,
// the camera, rigidbodies, joints, text, animation, GUI textures, audio, and WWW. They hold the
// state the scripts set and read. Nothing is drawn or simulated: Physics.Raycast tests box
// colliders only, a velocity changes only when code sets it or calls AddForce, and WWW does a real
// HTTP GET with HttpClient on default settings (so the standard proxy setting, or
// HttpClient.DefaultProxy, decides where it goes).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material current;

		public Material material
		{
			get { return current ?? (current = new Material()); }
			set { current = value; }
		}

		// The world box around the vertices of the MeshFilter's mesh.
		public Bounds bounds
		{
			get
			{
				Vector3[] vertices = GetComponent<MeshFilter>().mesh.vertices;
				Bounds box = new Bounds();
				box.min = box.max = transform.TransformPoint(vertices[0]);
				foreach (Vector3 vertex in vertices)
				{
					Vector3 p = transform.TransformPoint(vertex);
					box.min = new Vector3(Mathf.Min(box.min.x, p.x), Mathf.Min(box.min.y, p.y), Mathf.Min(box.min.z, p.z));
					box.max = new Vector3(Mathf.Max(box.max.x, p.x), Mathf.Max(box.max.y, p.y), Mathf.Max(box.max.z, p.z));
				}
				return box;
			}
		}
	}

	public class TrailRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		// Normals serve only the renderer, which this stand-in does not have.
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
				{
					if (c.enabled && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		Vector3 CameraSpace(float viewportX, float viewportY, float distance)
		{
			float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * distance;
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((viewportX * 2 - 1) * halfHeight * aspect, (viewportY * 2 - 1) * halfHeight, distance);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * CameraSpace(position.x, position.y, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 local = CameraSpace(position.x / Screen.width, position.y / Screen.height, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		// The inverse of ViewportToWorldPoint, in pixels: z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector3 half = CameraSpace(1, 1, local.z);
			return new Vector3((local.x / half.x + 1) / 2 * Screen.width, (local.y / half.y + 1) / 2 * Screen.height, local.z);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				float distance;
				if (box.enabled && HitBox(box, ray, out distance) && distance < nearest)
				{
					nearest = distance;
					hitInfo.collider = box;
					hitInfo.point = ray.GetPoint(distance);
				}
			}
			return hitInfo.collider != null;
		}

		// Slab test in the box's local space, where the box is axis-aligned.
		static bool HitBox(BoxCollider box, Ray ray, out float distance)
		{
			Transform t = box.transform;
			Vector3 origin = t.InverseTransformPoint(ray.origin) - box.center;
			Vector3 through = t.InverseTransformPoint(ray.origin + ray.direction) - box.center;
			Vector3 dir = through - origin;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
			float near = 0, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i]) > half[i]) { distance = 0; return false; }
					continue;
				}
				float a = (-half[i] - o[i]) / d[i], b = (half[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			distance = near;
			return near <= far;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1;

		// Nothing sleeps without a physics simulation.
		public void WakeUp() { }

		// One push, as in a single physics step: mass counts except for a velocity change.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force / mass;
		}
	}

	public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring;
		public float positionDamper;
	}

	public class ConfigurableJoint : Component
	{
		public JointDrive angularXDrive;
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public int timesPlayed;

		public bool Play()
		{
			isPlaying = true;
			timesPlayed++;
			return true;
		}

		public void Stop() { isPlaying = false; }
	}

	public class Collision
	{
		public Collision(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; private set; }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public AudioClip lastPlayed { get; private set; }

		public void Play()
		{
			isPlaying = true;
			lastPlayed = clip;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			isPlaying = true;
			lastPlayed = oneShot;
		}
	}

	public class WWW
	{
		public readonly string url;
		readonly Task<Tuple<byte[], string>> request;

		public WWW(string url)
		{
			this.url = url;
			request = Get(url);
		}

		static async Task<Tuple<byte[], string>> Get(string url)
		{
			try
			{
				using (HttpClient client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(20);
					HttpResponseMessage response = await client.GetAsync(url);
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return Tuple.Create(body, error);
				}
			}
			catch (Exception e)
			{
				return Tuple.Create(new byte[0], e.Message);
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return isDone ? request.Result.Item2 : null; } }
		public byte[] bytes { get { return isDone ? request.Result.Item1 : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// A PNG's size stands in its header; other data gives an empty texture.
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(0, 0);
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}
	}
}
