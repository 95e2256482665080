// Stands in for the Unity engine: objects, game objects, components and transforms, as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool Alive(Object o) { return !(o is null) && !o.m_Destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only a GameObject can be copied in this stub; any other object throws
		/// InvalidCastException, while Unity also instantiates components and other objects.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Copy((GameObject)original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, Time.time + t); }
		public static Object FindObjectOfType(Type type) { return Engine.Find(type); }
		public static T FindObjectOfType<T>() where T : Object { return (T)Engine.Find(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Asset;
		/// <summary>
		/// Any string is taken as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, new Transform()) { }

		GameObject(string name, Transform transform)
		{
			this.name = name;
			Attach(transform);
			Engine.s_Objects.Add(this);
		}

		public bool active { get { return m_Active; } set { m_Active = value; } }
		internal bool activeInHierarchy { get { return m_Active && (transform.m_Parent is null || transform.m_Parent.gameObject.activeInHierarchy); } }
		public Transform transform { get { return (Transform)m_Components[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_Components)
				if (c is T found && !c.m_Destroyed) return found;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			Engine.Added(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		internal void Collect<T>(List<T> found) where T : Component
		{
			if (!m_Active) return;
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) found.Add(t);
			foreach (Transform child in transform.m_Children) child.gameObject.Collect(found);
		}

		// Copies this object, its components and its children; the map pairs each original with its copy.
		internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
		{
			Transform t = (Transform)transform.Copy();
			t.m_Children = new List<Transform>();
			t.m_Parent = parent;
			if (!(parent is null)) parent.m_Children.Add(t);
			GameObject copy = new GameObject(name, t) { tag = tag, layer = layer, m_Active = m_Active };
			map[this] = copy;
			map[transform] = t;
			foreach (Component c in m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = c.Copy();
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.m_Children) child.gameObject.Clone(t, map);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			m_GameObject.Collect(found);
			return found.ToArray();
		}

		internal Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			if (c is MonoBehaviour b) b.m_Awoken = b.m_Started = false;
			if (c is Renderer r) r.m_Material = null;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
	}

	public sealed class Transform : Component
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		// Scale sizes this object's collider box; it is not passed on to the children.
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return m_Parent is null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition; }
			set { m_LocalPosition = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position); }
		}

		public Quaternion rotation
		{
			get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (!(m_Parent is null)) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (!(value is null)) value.m_Children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
		}

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}

	public class HideInInspector : Attribute { }

	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped in this stub, while Unity keeps it in the attribute's header
		/// field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}
}
