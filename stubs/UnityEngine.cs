// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here: only the members that the
// module and its example call. Objects, components and the hierarchy live in memory; Time.Pass, the stand-in's
// own call, lets frames pass for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool destroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Clones the object with its children and components, copies the components' public fields (references
		/// inside the tree point at the clone's own objects), then runs Awake on the clone.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = original.Clone(map);
			clone.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Transform || !(pair.Key is Component))
				{
					continue;
				}
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						field.SetValue(pair.Value, CloneValue(field.GetValue(pair.Key), map));
					}
				}
			}
			clone.Awaken();
			return clone;
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value is Object && map.ContainsKey(value))
			{
				return map[value];
			}
			IList list = value as IList;
			if (list == null || value is Array)
			{
				// Values that are not lists, including instances of serializable classes, are
				// shared with the original here, whereas Unity gives the clone its own copy of a
				// serialized class; lists are copied one level deep.
				return value;
			}
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list)
			{
				copy.Add(CloneValue(item, map));
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			// Destruction takes effect at once here, and the object reads as null immediately,
			// whereas Unity delays it until after the current frame's Update loop.
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.parent = null;
				go.Kill();
			}
			obj.destroyed = true;
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		private List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			Awaken();
		}

		public T GetComponent<T>() where T : class
		{
			return components.Find(c => c is T) as T;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			Attach(component);
			Awaken();
			return component;
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour)
			{
				MonoBehaviour.live.Add((MonoBehaviour)component);
			}
		}

		/// <summary>
		/// Runs Awake, once, on each behaviour of this object and its children that is active in the hierarchy.
		/// </summary>
		internal void Awaken()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.awoken)
				{
					behaviour.awoken = true;
					behaviour.Call("Awake");
				}
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Awaken();
			}
		}

		internal GameObject Clone(Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(name);
			copy.active = active;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component component in components)
			{
				if (!(component is Transform))
				{
					Component clone = (Component)Activator.CreateInstance(component.GetType());
					copy.Attach(clone);
					map[component] = clone;
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Clone(map).transform.parent = copy.transform;
			}
			return copy;
		}

		internal void Kill()
		{
			destroyed = true;
			foreach (Component component in components)
			{
				component.destroyed = true;
				if (component is MonoBehaviour)
				{
					MonoBehaviour.live.Remove((MonoBehaviour)component);
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Kill();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		private Transform mParent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			// Local position and scale are kept on reparenting here, whereas Unity's parent setter
			// keeps the world position and adjusts the local one.
			set
			{
				if ((object)mParent != null)
				{
					mParent.children.Remove(this);
				}
				mParent = value;
				if ((object)value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string childName)
		{
			// Only a direct child's plain name matches here; Unity's Find also accepts a
			// slash-separated path to deeper children.
			return children.Find(c => c.gameObject.name == childName);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal static List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal bool awoken;

		public void Invoke(string methodName, float time)
		{
			Time.pending.Add(new KeyValuePair<float, Action>(Time.time + time, () => Call(methodName)));
		}

		/// <summary>
		/// Calls a method without parameters by name, private ones and those of base classes too, as the engine does.
		/// </summary>
		internal void Call(string methodName)
		{
			if (destroyed)
			{
				return;
			}
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// The frame length is fixed at one thirtieth of a second, whereas Unity measures deltaTime
		/// and it varies from frame to frame.
		/// </summary>
		public const float deltaTime = 1f / 30;
		public static float time;
		internal static List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

		/// <summary>
		/// The stand-in's own frame loop: lets the seconds pass in frames; each runs the invokes that have come due,
		/// then Update on the active, enabled behaviours.
		/// </summary>
		public static void Pass(float seconds)
		{
			for (float end = time + seconds - deltaTime / 2; time < end; )
			{
				time += deltaTime;
				KeyValuePair<float, Action> due;
				while ((due = pending.Find(p => p.Key <= time)).Value != null)
				{
					pending.Remove(due);
					due.Value();
				}
				foreach (MonoBehaviour behaviour in MonoBehaviour.live.ToArray())
				{
					if (behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy)
					{
						// Only Update runs each frame; Start, which Unity calls once before a
						// behaviour's first Update, is never called here.
						behaviour.Call("Update");
					}
				}
			}
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1, 1, 1); }
		}

		public static Vector3 operator *(Vector3 v, float f)
		{
			return new Vector3(v.x * f, v.y * f, v.z * f);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>
		/// An int from min to max, max excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Kept in memory only.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// The sound device: it only logs the clip's name.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("AudioSource.PlayOneShot: " + clip.name);
		}
	}

	public static class Application
	{
		/// <summary>
		/// The folder of the config files, beside the program.
		/// </summary>
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
	}
}
