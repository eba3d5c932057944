// Part of the stand-in for the Unity engine, which is not here: the object model (Object,
// GameObject, Component, Behaviour, MonoBehaviour, Coroutine) and the attributes the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null, as in Unity.
	/// </summary>
	public class Object
	{
		private string m_name = string.Empty;
		internal bool m_isDestroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		/// <summary>
		/// The GameObject is cloned with its children and components into the scene, at the
		/// original's world position, and its Awake messages are sent.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return ((GameObject)original)._Instantiate();
		}

		/// <summary>
		/// Takes effect at the end of the current frame (see Player.Frame).
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Player.s_destroyQueue.Add(obj);
		}

		internal virtual void _DestroyNow()
		{
			m_isDestroyed = true;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aIsNull = (object)a == null || a.m_isDestroyed;
			bool bIsNull = (object)b == null || b.m_isDestroyed;
			if ((object)a == null || (object)b == null)
				return aIsNull && bIsNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			Object obj = other as Object;
			if ((object)obj == null && other != null)
				return false;
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	/// <summary>
	/// Something attached to a GameObject. Its name is the GameObject's name.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		/// <summary>
		/// Unity 4 shortcuts for GetComponent.
		/// </summary>
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)m_gameObject._GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// The copy that Instantiate puts on the cloned GameObject.
		/// </summary>
		internal virtual Component _Clone(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.m_gameObject = owner;
			return copy;
		}

		internal override void _DestroyNow()
		{
			if (m_isDestroyed)
				return;
			m_gameObject.m_components.Remove(this);
			base._DestroyNow();
		}
	}

	/// <summary>
	/// A component that can be switched off.
	/// </summary>
	public class Behaviour : Component
	{
		private bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}

	/// <summary>
	/// Base of the game's scripts. The player loop finds their messages (Awake, Start, Update,
	/// OnPostRender, OnApplicationPause/Focus/Quit, OnDestroy) by name, at any access level.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

		internal bool m_hasAwoken;
		internal bool m_hasStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutine._Resume();
			if (!coroutine.m_isDone)
				Player.s_coroutines.Add(coroutine);
			return coroutine;
		}

		internal void _Awake()
		{
			m_hasAwoken = true;
			_Send("Awake");
		}

		/// <summary>
		/// Calls the named message, taking the arguments given, if the script has it. An exception
		/// is logged and the loop goes on, as in Unity.
		/// </summary>
		internal void _Send(string message, params object[] args)
		{
			MethodInfo method = _FindMessage(GetType(), message, args);
			if (method == null)
				return;
			try
			{
				method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		private static MethodInfo _FindMessage(Type type, string message, object[] args)
		{
			MethodInfo method;
			if (!s_messages.TryGetValue((type, message), out method))
			{
				Type[] parameters = Array.ConvertAll(args, arg => arg.GetType());
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				s_messages[(type, message)] = method;
			}
			return method;
		}

		internal override Component _Clone(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base._Clone(owner);
			copy.m_hasAwoken = false;
			copy.m_hasStarted = false;
			return copy;
		}

		internal override void _DestroyNow()
		{
			if (!m_isDestroyed && m_hasAwoken)
				_Send("OnDestroy");
			base._DestroyNow();
		}
	}

	/// <summary>
	/// A running StartCoroutine. It waits a frame on anything it yields, until done on a WWW,
	/// until finished on another Coroutine, and runs a yielded IEnumerator to its end first.
	/// </summary>
	public sealed class Coroutine
	{
		private readonly MonoBehaviour m_owner;
		private readonly Stack<IEnumerator> m_routines = new Stack<IEnumerator>();
		internal object m_waitFor;
		internal int m_frame;
		internal bool m_isDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routines.Push(routine);
		}

		/// <summary>
		/// True when the coroutine may go on in this frame of the player loop. A WWW being waited
		/// on is waited for here, in real time, so that runs do not depend on the network's speed.
		/// </summary>
		internal bool _CanResume()
		{
			if (m_owner == null || !m_owner.gameObject.activeInHierarchy)
			{
				m_isDone = true;
				return false;
			}
			WWW www = m_waitFor as WWW;
			if (www != null)
			{
				www._Wait();
				return true;
			}
			Coroutine other = m_waitFor as Coroutine;
			if (other != null)
				return other.m_isDone;
			return m_frame < Player.s_frameCount;
		}

		internal void _Resume()
		{
			while (m_routines.Count > 0)
			{
				IEnumerator routine = m_routines.Peek();
				bool hasNext;
				try
				{
					hasNext = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!hasNext)
				{
					m_routines.Pop();
					continue;
				}
				IEnumerator nested = routine.Current as IEnumerator;
				if (nested != null)
				{
					m_routines.Push(nested);
					continue;
				}
				m_waitFor = routine.Current;
				m_frame = Player.s_frameCount;
				return;
			}
			m_isDone = true;
		}
	}

	/// <summary>
	/// An object of the scene: a Transform plus components. Objects made with new GameObject are
	/// in the scene; placeholder assets from Resources are not, but their clones are. A
	/// placeholder (and each clone or child of one) answers every lookup: a missing component is
	/// added, a missing child is made (see Transform.FindChild and GetChild).
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		private readonly Transform m_transform;
		private bool m_activeSelf = true;
		private int m_layer;
		internal readonly bool m_isInScene;
		internal readonly bool m_isPlaceholder;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true, false)
		{
		}

		internal GameObject(string name, bool isInScene, bool isPlaceholder)
		{
			this.name = name;
			m_isInScene = isInScene;
			m_isPlaceholder = isPlaceholder;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (isInScene)
				Player.s_objects.Add(this);
		}

		// Properties
		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && ((object)m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Scripts of a scene object that becomes active for the first time get Awake.
		/// </summary>
		public void SetActive(bool value)
		{
			m_activeSelf = value;
			if (value)
				_AwakeAll();
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)_GetComponent(typeof(T));
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)_AddComponent(typeof(T));
		}

		/// <summary>
		/// The components of this object and its children that are active in the hierarchy, depth
		/// first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<Component> found = new List<Component>();
			_FindInChildren(typeof(T), found);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; ++i)
				result[i] = (T)found[i];
			return result;
		}

		internal Component _GetComponent(Type type)
		{
			Component comp = _FindComponent(type);
			if ((object)comp == null && m_isPlaceholder)
				comp = _AddComponent(_ConcreteType(type));
			return comp;
		}

		internal Component _GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			_FindInChildren(type, found);
			if (found.Count > 0)
				return found[0];
			return m_isPlaceholder ? _AddComponent(_ConcreteType(type)) : null;
		}

		private void _FindInChildren(Type type, List<Component> found)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component comp in m_components)
			{
				if (type.IsInstanceOfType(comp))
					found.Add(comp);
			}
			foreach (Transform child in m_transform.m_children)
				child.m_gameObject._FindInChildren(type, found);
		}

		/// <summary>
		/// The component a placeholder adds when a base type is asked for.
		/// </summary>
		private Type _ConcreteType(Type type)
		{
			if (type == typeof(Renderer))
				return _HasComponent(typeof(TextMesh)) ? typeof(MeshRenderer) : typeof(SpriteRenderer);
			if (type == typeof(Collider2D))
				return typeof(BoxCollider2D);
			return type;
		}

		private Component _FindComponent(Type type)
		{
			foreach (Component comp in m_components)
			{
				if (type.IsInstanceOfType(comp))
					return comp;
			}
			return null;
		}

		private bool _HasComponent(Type type)
		{
			return (object)_FindComponent(type) != null;
		}

		/// <summary>
		/// A TextMesh brings its MeshRenderer along. A script added to an active scene object gets
		/// Awake at once.
		/// </summary>
		internal Component _AddComponent(Type type)
		{
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.m_gameObject = this;
			_Attach(comp);
			if (comp is TextMesh && !_HasComponent(typeof(MeshRenderer)))
				_AddComponent(typeof(MeshRenderer));
			MonoBehaviour script = comp as MonoBehaviour;
			if (script != null && m_isInScene && activeInHierarchy)
				script._Awake();
			return comp;
		}

		private void _Attach(Component comp)
		{
			m_components.Add(comp);
			if (!m_isInScene)
				return;
			if (comp is MonoBehaviour)
				Player.s_scripts.Add((MonoBehaviour)comp);
			if (comp is Camera)
				Player.s_cameras.Add((Camera)comp);
		}

		internal void _AwakeAll()
		{
			if (!m_isInScene || !activeInHierarchy)
				return;
			foreach (Component comp in m_components.ToArray())
			{
				MonoBehaviour script = comp as MonoBehaviour;
				if (script != null && !script.m_hasAwoken)
					script._Awake();
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject._AwakeAll();
		}

		internal GameObject _Instantiate()
		{
			GameObject copy = _Clone(null);
			copy.name = name + " (Clone)";
			copy.m_transform.localPosition = m_transform.position;
			copy._AwakeAll();
			return copy;
		}

		private GameObject _Clone(Transform parent)
		{
			GameObject copy = new GameObject(name, true, m_isPlaceholder);
			copy.m_activeSelf = m_activeSelf;
			copy.m_layer = m_layer;
			m_transform._CopyTo(copy.m_transform, parent);
			for (int i = 1; i < m_components.Count; ++i)
				copy._Attach(m_components[i]._Clone(copy));
			foreach (Transform child in m_transform.m_children)
				child.m_gameObject._Clone(copy.m_transform);
			return copy;
		}

		/// <summary>
		/// Children go first; then the components, scripts getting OnDestroy.
		/// </summary>
		internal override void _DestroyNow()
		{
			if (m_isDestroyed)
				return;
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject._DestroyNow();
			for (int i = m_components.Count - 1; i > 0; --i)
				m_components[i]._DestroyNow();
			m_transform._Detach();
			m_transform.m_isDestroyed = true;
			Player.s_objects.Remove(this);
			base._DestroyNow();
		}
	}

	/// <summary>
	/// Marks a field for the editor; nothing to do here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Marks a script the editor allows once per GameObject; nothing to do here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}
}
