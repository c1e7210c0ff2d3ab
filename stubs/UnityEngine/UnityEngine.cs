// Stand-in for the Unity engine, which cannot be had here: not Unity, only the members that the
// scripts under src/ and example/ call, behaving as Unity does where the scripts rely on it
// (messages by reflection, coroutines over simulated time, parented positions, SendMessage).
// SceneLoop is this stand-in's own small loop for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.UI { }
namespace UnityEngine.EventSystems { }

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		/// <summary>
		/// Removes a component at once, sends no OnDestroy, and ignores anything that is not a
		/// component. Unity defers destruction to the end of the frame, calls OnDestroy, and also
		/// destroys a GameObject passed to it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Component component = obj as Component;
			if (component == null || component.destroyed)
				return;
			if (component is Behaviour)
				((Behaviour)component).enabled = false;
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}
	}

	public class Component : Object
	{
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		// Calls the message on this component, private ones and those of base classes too; an
		// exception is printed and ends only this call, as Unity logs it.
		internal void Send(string message)
		{
			string key = GetType().FullName + "." + message;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type type = GetType(); method == null && type != typeof(Component); type = type.BaseType)
					method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("Error in " + GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		internal void Wake()
		{
			if (!awoken)
			{
				awoken = true;
				Send("Awake");
			}
			Behaviour behaviour = this as Behaviour;
			if (behaviour != null && behaviour.enabled)
				Send("OnEnable");
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject.activeSelf)
					Send(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			// Returns nothing, and deactivating the owner's GameObject does not stop the routine.
			// Unity returns a Coroutine handle and stops coroutines when their GameObject is
			// deactivated.
			SceneLoop.Step(new SceneLoop.Routine { owner = this, steps = routine });
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool isActive = true;

		public Transform transform { get; private set; }
		public bool activeSelf { get { return isActive; } }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public static GameObject Find(string name)
		{
			return all.Find(go => go.isActive && go.name == name);
		}

		public void SetActive(bool value)
		{
			if (isActive == value)
				return;
			isActive = value;
			foreach (Component component in components.ToArray())
			{
				if (value)
					component.Wake();
				else if (component.awoken && component is Behaviour && ((Behaviour)component).enabled)
					component.Send("OnDisable");
			}
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components)
				if (component is T)
					return component as T;
			return null;
		}

		// As Unity's serializer does, public List<> fields start empty, not null.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
					field.SetValue(component, Activator.CreateInstance(field.FieldType));
			components.Add(component);
			if (isActive)
				component.Wake();
			return component;
		}

		/// <summary>
		/// A message that no component handles is skipped silently. Unity's SendMessage logs an
		/// error by default in that case.
		/// </summary>
		public void SendMessage(string message)
		{
			foreach (Component component in components.ToArray())
				component.Send(message);
		}
	}

	// Rotation and scale aside: position is the parent's position plus localPosition.
	public class Transform : Component
	{
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get { return parentTransform; } }
		/// <summary>
		/// Fixed at +z whatever localEulerAngles holds. Unity's forward turns with the rotation.
		/// </summary>
		public Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public void SetParent(Transform newParent)
		{
			Vector3 keep = position;
			parentTransform = newParent;
			position = keep;
		}

		public void Translate(float x, float y, float z)
		{
			localPosition = localPosition + new Vector3(x, y, z);
		}
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { }

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	// Screen x,y are world x,y: a ray starts at the camera's z and looks along +z.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Picks the first active object that has a Camera, without checking tags or whether the
		/// camera is enabled. Unity returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.all.Find(g => g.activeSelf && g.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			return new Ray(new Vector3(point.x, point.y, transform.position.z), transform.forward);
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Max(0, Math.Min(1, t));
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.0#}, {1:0.0#}, {2:0.0#})", x, y, z);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	public struct Plane
	{
		Vector3 normal;
		float distance;

		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal;
			distance = -Vector3.Dot(inNormal, inPoint);
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			enter = along == 0 ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / along;
			return along != 0 && enter > 0;
		}
	}

	// The host's loop: frames of simulated time, Start before the first Update, then Update,
	// then the coroutines that are due.
	public static class SceneLoop
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float resumeAt;
			public int frame;
		}

		static List<Routine> routines = new List<Routine>();
		static int frameCount;

		public static bool CoroutinesPending { get { return routines.Count > 0; } }

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds;
			Time.time += seconds;
			frameCount++;
			List<Behaviour> running = new List<Behaviour>();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeSelf)
					foreach (Component component in go.components)
						if (component is MonoBehaviour && ((Behaviour)component).enabled)
							running.Add((Behaviour)component);
			foreach (Behaviour behaviour in running)
				if (!behaviour.started && !behaviour.destroyed)
				{
					behaviour.started = true;
					behaviour.Send("Start");
				}
			foreach (Behaviour behaviour in running)
				if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeSelf)
					behaviour.Send("Update");
			foreach (Routine routine in routines.ToArray())
				if (routine.resumeAt <= Time.time && routine.frame < frameCount)
				{
					routines.Remove(routine);
					if (!routine.owner.destroyed)
						Step(routine);
				}
		}

		internal static void Step(Routine routine)
		{
			try
			{
				if (!routine.steps.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error in coroutine of " + routine.owner.GetType().Name + ": " + e);
				return;
			}
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
			routine.frame = frameCount;
			routines.Add(routine);
		}

		public static void Unload()
		{
			GameObject.all.Clear();
			routines.Clear();
		}
	}
}
