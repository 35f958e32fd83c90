// A plain stand-in for the Unity engine API, not the engine: only the members that the scripts in
// src/ call, and what the host and the tests need to drive them. The host sets the input each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { Escape, Mouse0, Mouse1 }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 back => new Vector3(0, 0, -1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		/// <summary>
		/// A zero vector gives NaN components here, whereas Unity's normalized returns the zero
		/// vector.
		/// </summary>
		internal Vector3 normalized => this * (1f / MathF.Sqrt(x * x + y * y + z * z));
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		// Degrees, applied about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);

		private static Quaternion Axis(Vector3 axis, float degrees)
		{
			float half = degrees * MathF.PI / 360f;
			Vector3 v = axis * MathF.Sin(half);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component { }

	public class GameObject
	{
		private readonly List<Component> components = new List<Component>();
		public string name { get; set; }
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity calls Awake on a new MonoBehaviour here; this stub calls nothing.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		// Calls the method of that name, private or not, on every component that has one.
		public void SendMessage(string methodName)
		{
			// A component without the method is skipped silently, whereas Unity logs an error when
			// no component receives the message.
			foreach (Component component in components)
				component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
		}
	}

	public class Transform : Component
	{
		private readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		/// <summary>
		/// This is a plain value: a child does not move with its parent here, unlike a Unity
		/// transform.
		/// </summary>
		public Vector3 position { get; set; }
		public Vector3 right { get; private set; } = new Vector3(1, 0, 0);
		public Vector3 up { get; private set; } = Vector3.up;
		public Vector3 forward { get; private set; } = new Vector3(0, 0, 1);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only a direct child with exactly that name matches; Unity's Find also takes a
		/// slash-separated path.
		/// </summary>
		public Transform Find(string n) => children.Find(child => child.name == n);

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public void Translate(Vector3 translation, Transform relativeTo) =>
			position += relativeTo.right * translation.x + relativeTo.up * translation.y + relativeTo.forward * translation.z;

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			forward = (worldPosition + -position).normalized;
			right = Vector3.Cross(worldUp, forward).normalized;
			up = Vector3.Cross(forward, right);
		}
	}

	public class Mesh
	{
		public Vector3[] vertices = new Vector3[0];
		public int vertexCount => vertices.Length;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public static class Input
	{
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		public static float mouseX, mouseY;
		public static Vector2 mouseScrollDelta;
		public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
		/// <summary>
		/// An unknown axis gives 0 here, whereas Unity throws an ArgumentException.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Application
	{
		public static event Action quitting;
		/// <summary>
		/// Only raises quitting; unlike a Unity player, the process keeps running.
		/// </summary>
		public static void Quit() => quitting?.Invoke();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}

namespace UnityEngine.SceneManagement
{
	// Nothing is called from here: the scripts only import the namespace, which needs a type to exist.
	public static class SceneManager { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}

	public class UnityEvent<T0>
	{
		private UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) => calls += call;
		public void RemoveAllListeners() => calls = null;
		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		// Set by the host, standing in for the UI raycast under the pointer.
		public bool pointerOverUI;
		public bool IsPointerOverGameObject() => pointerOverUI;
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}
