// Stands in for the Unity engine: bodies, colliders, renderers, the camera and the straight-down raycast. Nothing moves by itself.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;

		// The stand-in's bodies weigh 1: the force, turned by the rotation, over one fixed step.
		public void AddRelativeForce(float x, float y, float z)
		{
			velocity = velocity + transform.rotation * new Vector3(x, y, z) * Time.deltaTime;
		}
	}

	// A box around its transform: its scale times its size.
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class MeshCollider : Collider { }

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material m_Material;

		public Material material { get { return m_Material ?? (m_Material = new Material()); } }
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	public class MeshRenderer : Renderer { }

	public class Material
	{
		public Color color;
	}

	// No clips are played: the stand-in has no animation data.
	public class Animation : Behaviour
	{
		public bool Play() { return true; }
	}

	// The stand-in camera looks straight down: the screen point (x, y) is over the ground point (x, 0, y).
	public class Camera : Behaviour
	{
		public static Camera main { get { return (Camera)Engine.Find(typeof(Camera), c => c.tag == "MainCamera"); } }

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, 500, position.y), new Vector3(0, -1, 0)); }
	}

	public class Collision
	{
		public Transform transform;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(ray, maxDistance, layerMask, null, out hitInfo);
		}

		// The nearest active, enabled collider on the mask's layers under the (downward) ray, leaving out one object.
		internal static bool Cast(Ray ray, float maxDistance, int layerMask, GameObject leftOut, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go == leftOut || ((1 << go.layer) & layerMask) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (!(c is Collider box) || !box.enabled || c.m_Destroyed) continue;
					Vector3 center = go.transform.position, scale = go.transform.localScale;
					if (Mathf.Abs(ray.origin.x - center.x) > scale.x * box.size.x / 2 || Mathf.Abs(ray.origin.z - center.z) > scale.z * box.size.z / 2) continue;
					float top = center.y + scale.y * box.size.y / 2;
					if (ray.origin.y - top < 0 || ray.origin.y - top > best) continue;
					best = ray.origin.y - top;
					hitInfo = new RaycastHit { point = new Vector3(ray.origin.x, top, ray.origin.z), transform = go.transform };
					found = true;
				}
			}
			return found;
		}
	}
}
