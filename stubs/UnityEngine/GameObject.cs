// Stand-in for the Unity engine, not Unity's code: the objects and components that the game's
// scripts use, with just the behaviour that they rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Clones a GameObject with its children and components. Fields of the clone's components
		/// that pointed inside the original point at the matching clones.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject clone = ((GameObject)original).Clone(map);
			clone.name += "(Clone)";
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object to))
							f.SetValue(c, to);
			return clone;
		}
	}

	public class GameObject : Object
	{
		public Transform transform = new Transform();
		List<Component> m_components = new List<Component>();
		bool m_active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform.gameObject = this;
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Activating wakes the behaviours that are active in a loaded hierarchy for the first time.
		/// </summary>
		public void SetActive(bool value)
		{
			m_active = value;
			Transform top = transform;
			while (top.parent != null)
				top = top.parent;
			if (activeInHierarchy && EngineHost.roots.Contains(top.gameObject))
				Wake();
		}

		internal void Wake()
		{
			foreach (MonoBehaviour b in m_components.OfType<MonoBehaviour>().ToArray())
			{
				if (!b.awoken)
				{
					b.awoken = true;
					b.Call("Awake");
				}
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.Wake();
		}

		/// <summary>
		/// Runs a frame for this object and its active children: Start once, then Update, while
		/// enabled, and the coroutines that are due.
		/// </summary>
		internal void Tick()
		{
			foreach (MonoBehaviour b in m_components.OfType<MonoBehaviour>().ToArray())
				if (activeInHierarchy)
					b.Tick();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeInHierarchy)
					child.gameObject.Tick();
		}

		internal GameObject Clone(Dictionary<Object, Object> map)
		{
			var go = new GameObject(name) { m_active = m_active };
			map[this] = go;
			map[transform] = go.transform;
			go.transform.localPosition = transform.localPosition;
			go.transform.localScale = transform.localScale;
			foreach (Component c in m_components)
				go.m_components.Add((Component)(map[c] = c.Copy()));
			foreach (Transform child in transform.children)
				child.gameObject.Clone(map).transform.parent = go.transform;
			return go;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			m_components.Add(c);
			return c;
		}

		/// <summary>
		/// The components of this object and of its children that are active in the hierarchy, or of
		/// all of them with includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			if (activeInHierarchy || includeInactive)
				Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			found.AddRange(m_components.OfType<T>());
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf || includeInactive)
					child.gameObject.Collect(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		/// <summary>
		/// Calls the method of that name, private ones too, on each of the object's scripts: with the
		/// value when it takes one parameter, without it when it takes none.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (MonoBehaviour b in m_components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo m = b.GetType().GetMethod(methodName, MonoBehaviour.Methods);
				if (m != null)
					m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
		}
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver,
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (m_parent != null)
					m_parent.children.Remove(this);
				m_parent = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}
}
