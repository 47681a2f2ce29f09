// Stand-in for the Unity engine (UnityEngine): the object model, transforms, maths, time, prefs,
// camera and physics that the game calls, run headless by UnityEngine.EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

	public class Object
	{
		internal bool m_Destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : ReferenceEquals(o, null) && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object o)
		{
			if (IsNull(o)) return;
			if (o is Component c && !(o is Transform)) { EngineLoop.DestroyComponent(c); return; }
			GameObject go = o is GameObject g ? g : ((Component)o).gameObject;
			EngineLoop.DestroyObject(go);
		}

		public static Object Instantiate(Object original) { return Instantiate(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		/// <summary>
		/// worldPositionStays is ignored in this stub, whereas Unity uses it to decide whether the
		/// copy keeps its world position under the new parent.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			GameObject src = original is GameObject g ? g : ((Component)original).gameObject;
			GameObject copy = Cloner.Clone(src, parent);
			if (original is GameObject) return copy;
			return copy.GetComponent(original.GetType());
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t)
		{
			foreach (var go in EngineLoop.AllObjects())
			{
				var c = go.GetComponent(t);
				if (c != null) return c;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		public int layer;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_InScene = inScene;
			// Every new GameObject gets a RectTransform here; in Unity a plain GameObject gets a
			// Transform, and only UI objects carry a RectTransform.
			transform = new RectTransform();
			transform.m_GameObject = this;
			m_Components.Add(transform);
			if (inScene) EngineLoop.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (m_InScene && before != activeInHierarchy) EngineLoop.OnActiveChanged(this, !before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_InScene) EngineLoop.Register(c, activeInHierarchy);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (var c in m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive, true);
			return list.ToArray();
		}
		// Like Unity, the object asked is searched whatever its own activity; inactive children are not.
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool first = false)
		{
			if (!includeInactive && !first && !go.m_ActiveSelf) return;
			foreach (var c in go.m_Components) if (!c.m_Destroyed && c is T t) list.Add(t);
			foreach (var child in go.transform.m_Children) Collect(child.gameObject, list, includeInactive);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable on the script when the value
		/// changes on an active object.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal MonoBehaviour m_Owner;
		internal object m_Wait;
		internal bool m_Done;
		internal int m_StartFrame;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal bool m_Awoken;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { m_Owner = this };
			co.m_Stack.Push(routine);
			EngineLoop.StartCoroutine(co);
			return co;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int i) { return m_Children[i]; }
		public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}
		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles
		{
			// Angles add up component by component in this stub, whereas Unity composes parent and
			// child rotations as quaternions.
			get { return m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
		}

		/// <summary>
		/// Rotation is ignored here, so the point is only scaled and offset, while Unity's
		/// TransformPoint also rotates it.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = p - position;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (m_Parent == p) return;
			Vector3 world = position, scale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else EngineLoop.RemoveRoot(gameObject);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			else if (gameObject.m_InScene) EngineLoop.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			if (gameObject.m_InScene && before != gameObject.activeInHierarchy) EngineLoop.OnActiveChanged(gameObject, !before);
		}

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (var part in path.Split('/'))
			{
				cur = cur.m_Children.FirstOrDefault(c => c.name == part);
				if (cur == null) return null;
			}
			return cur;
		}
		public void SetAsLastSibling() { if (m_Parent != null) { m_Parent.m_Children.Remove(this); m_Parent.m_Children.Add(this); } }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		/// <summary>
		/// Maps straight to localPosition and ignores anchors and pivot, which Unity takes into
		/// account.
		/// </summary>
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return LerpUnclamped(a, b, t); }
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Abs(float v) { return Math.Abs(v); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public const float PI = (float)Math.PI;
	}

	public static class Random
	{
		internal static System.Random s_Rand = new System.Random();
		public static void InitState(int seed) { s_Rand = new System.Random(seed); }
		public static float Range(float min, float max) { return min + (float)s_Rand.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_Rand.Next(min, max); }
		public static float value { get { return (float)s_Rand.NextDouble(); } }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 here; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static int sleepTimeout;
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string persistentDataPath
		{
			get
			{
				// Unity returns a fixed per-platform folder; here the path comes from
				// GAME_DATA_DIR or a folder under the user profile, and it is created on each
				// read.
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dairyfarm");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// Only logs the URL; Unity opens it in the browser or a matching app.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static event Action quitting;
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.Quit();
			if (quitting != null) quitting();
		}
	}

	public static class Debug
	{
		public static void Log(object o) { Console.WriteLine(o); }
		public static void LogWarning(object o) { Console.WriteLine("[W] " + o); }
		public static void LogError(object o) { Console.WriteLine("[E] " + o); }
		public static void LogException(Exception e) { Console.WriteLine("[E] " + e); }
	}

	public static class Handheld
	{
		public static int vibrateCount;
		/// <summary>
		/// Only counts and logs the call; Unity makes the device vibrate.
		/// </summary>
		public static void Vibrate() { vibrateCount++; Debug.Log("Handheld.Vibrate"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string s_File;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
				if (s_Values == null || s_File != file)
				{
					s_File = file;
					s_Values = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (var line in File.ReadAllLines(file))
						{
							int i = line.IndexOf('\t');
							if (i > 0) s_Values[line.Substring(0, i)] = line.Substring(i + 1);
						}
					}
				}
				return s_Values;
			}
		}

		/// <summary>
		/// Every set writes the whole file at once; Unity keeps changes in memory until Save or a
		/// normal quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save() { File.WriteAllLines(s_File ?? Path.Combine(Application.persistentDataPath, "playerprefs.txt"), Values.Select(p => p.Key + "\t" + p.Value)); }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
		public static void SetFloat(string key, float v) { Set(key, v.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { string s; return Values.TryGetValue(key, out s) && int.TryParse(s, out int v) ? v : def; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float def)
		{
			string s;
			return Values.TryGetValue(key, out s) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : def;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string def) { string s; return Values.TryGetValue(key, out s) ? s : def; }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string name)
		{
			// Only these three names are known here; Unity looks up the project's layer settings,
			// so other defined layers give -1 only in this stub.
			switch (name)
			{
				case "Default": return 0;
				case "UI": return 5;
				case "OutOfCam": return 8;
				default: return -1;
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component { public bool enabled = true; }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (var go in EngineLoop.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var box in go.GetComponentsInChildren<BoxCollider>())
				{
					if (!box.enabled) continue;
					Vector3 c = box.transform.TransformPoint(box.center);
					Vector3 half = Vector3.Scale(box.transform.lossyScale, box.size) * 0.5f;
					// Only enabled BoxColliders under active objects are tested, and the ray is
					// taken to run along z: the distance is the z gap, and the hit point is
					// checked against the box's x and y half sizes with rotation ignored; Unity
					// casts along the real direction against every collider type.
					float dz = c.z - ray.origin.z;
					if (dz < 0 || dz > maxDistance || dz >= best) continue;
					Vector3 p = ray.origin + ray.direction * dz;
					if (Math.Abs(p.x - c.x) <= Math.Abs(half.x) && Math.Abs(p.y - c.y) <= Math.Abs(half.y))
					{
						best = dz;
						hit = new RaycastHit { collider = box, point = p, distance = dz };
					}
				}
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 9.6f;
		public static Camera main
		{
			get
			{
				// Takes the first enabled Camera found; Unity's Camera.main returns the first
				// enabled camera tagged MainCamera.
				foreach (var go in EngineLoop.AllObjects())
					foreach (var cam in go.GetComponentsInChildren<Camera>()) if (cam.enabled) return cam;
				return null;
			}
		}
		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
		/// <summary>
		/// The ray always points along +z from the mapped screen point, as for an orthographic
		/// camera looking down z; Unity builds the ray from the camera's own projection and
		/// rotation.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public class Material : Object { }
	public class Shader : Object { }
	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class AudioClip : Object { public float length = 1f; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool mute;
		internal bool m_Playing;
		float m_Start;
		// A source that does not loop stops once its clip's length has passed since Play().
		public bool isPlaying { get { return m_Playing && (loop || clip == null || Time.unscaledTime - m_Start < clip.length); } }
		public void Play() { m_Playing = true; m_Start = Time.unscaledTime; }
		public void Stop() { m_Playing = false; }
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = Vector2.one;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		internal bool m_Playing;
		public float duration = 1f;
		float m_Start;
		public bool isPlaying { get { return m_Playing && Time.time - m_Start < duration; } }
		public void Play() { m_Playing = true; m_Start = Time.time; }
		public void Stop() { m_Playing = false; }
	}
}

namespace AOT
{
	// Stand-in for Unity's AOT attribute namespace (used by the ad SDK fragments).
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : System.Attribute
	{
		public MonoPInvokeCallbackAttribute(System.Type t) { }
	}
}
