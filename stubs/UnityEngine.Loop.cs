// Stand-in for Unity's player loop, Instantiate, Resources and Input: EngineLoop runs one frame
// per Frame() call (fixed 1/60 s step) and is what a host (example/, tests/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 60f;
		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<GameObject> s_DestroyQueue = new List<GameObject>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		public static IEnumerable<GameObject> AllObjects() { return s_Roots.ToList(); }
		internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

		internal static void Call(Component c, string method, params object[] args)
		{
			var t = c.GetType();
			string key = t.FullName + "." + method;
			MethodInfo m;
			if (!s_Methods.TryGetValue(key, out m))
			{
				for (var bt = t; bt != null && m == null; bt = bt.BaseType)
				{
					m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				}
				s_Methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Register(Component c, bool active)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			if (active) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
		{
			if (activeOnly && !go.m_ActiveSelf) yield break;
			yield return go;
			foreach (var child in go.transform.m_Children.ToList())
				foreach (var g in Subtree(child.gameObject, activeOnly)) yield return g;
		}

		internal static void OnActiveChanged(GameObject go, bool nowActive)
		{
			// The object that changed is visited whatever its own activeSelf; its inactive children are not.
			var changed = new List<GameObject> { go };
			foreach (var child in go.transform.m_Children) changed.AddRange(Subtree(child.gameObject, true));
			foreach (var g in changed)
			{
				foreach (var c in g.m_Components.ToList())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (nowActive) Wake(mb);
					else
					{
						if (mb.m_Enabled) Call(mb, "OnDisable");
						StopCoroutines(mb);
					}
				}
			}
		}

		internal static void AddToScene(GameObject root)
		{
			var all = Subtree(root, false).ToList();
			foreach (var g in all) g.m_InScene = true;
			if (root.transform.parent == null) AddRoot(root);
			foreach (var g in all)
				foreach (var c in g.m_Components.ToList()) Register(c, g.activeInHierarchy);
		}

		internal static void DestroyObject(GameObject go) { if (!s_DestroyQueue.Contains(go)) s_DestroyQueue.Add(go); }

		internal static void DestroyComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && mb.isActiveAndEnabled) Call(mb, "OnDisable");
			if (mb != null) Call(mb, "OnDestroy");
			c.m_Destroyed = true;
			c.gameObject.m_Components.Remove(c);
		}

		static void FlushDestroy()
		{
			while (s_DestroyQueue.Count > 0)
			{
				var go = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				if (go.m_Destroyed) continue;
				var all = Subtree(go, false).ToList();
				foreach (var g in all)
					foreach (var c in g.m_Components.OfType<MonoBehaviour>().ToList())
						if (c.isActiveAndEnabled) Call(c, "OnDisable");
				foreach (var g in all)
				{
					foreach (var c in g.m_Components.OfType<MonoBehaviour>().ToList())
					{
						// Every behaviour in the subtree gets OnDestroy, even on objects that were
						// never active and so never got Awake; Unity sends OnDestroy only to
						// objects that have been active.
						Call(c, "OnDestroy");
						StopCoroutines(c);
					}
					foreach (var c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				s_Roots.Remove(go);
			}
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		internal static void StartCoroutine(Coroutine co)
		{
			s_Coroutines.Add(co);
			co.m_StartFrame = Time.frameCount;
			Advance(co);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var co in s_Coroutines) if (co.m_Owner == mb) co.m_Done = true;
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
				var top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
				if (!more) { co.m_Stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.m_Wait = Time.time + w.m_Seconds;
				else co.m_Wait = y;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.m_Wait == null) return true;
			if (co.m_Wait is float t) return Time.time >= t - 1e-4f;
			if (co.m_Wait is AsyncOperation op) return op.isDone;
			if (co.m_Wait is Coroutine other) return other.m_Done;
			return true;
		}

		public static void Frame()
		{
			// A paused application runs no frames until it resumes.
			if (s_Paused) return;
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			// Every frame advances by the fixed 1/60 s, scaled by Time.timeScale, whatever the
			// wall clock does; in Unity deltaTime is the measured frame time.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += FrameTime;
			// This also moves by the fixed step, so it counts simulated frames and not the real
			// seconds that Unity's realtimeSinceStartup reports.
			Time.realtimeSinceStartup += FrameTime;

			var list = s_Behaviours.ToList();
			foreach (var b in list)
			{
				if (!b.m_Destroyed && !b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Call(b, "Start"); }
			}
			foreach (var b in list) if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (var co in s_Coroutines.ToList())
			{
				if (co.m_Done || co.m_StartFrame == Time.frameCount) continue;
				if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
			DG.Tweening.DOTween.Tick(Time.deltaTime);
			foreach (var b in list) if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			FlushDestroy();
			Input.s_Down.Clear();
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void Wait(float seconds) { Frames((int)Math.Round(seconds / FrameTime)); }

		// ---- host input ----
		static bool s_Paused;

		public static void Pause(bool paused)
		{
			foreach (var b in s_Behaviours.ToList()) if (!b.m_Destroyed) Call(b, "OnApplicationPause", paused);
			s_Paused = paused;
			Frame();
		}

		/// <summary>Sends OnApplicationQuit to every behaviour (Application.Quit calls it).</summary>
		internal static void Quit()
		{
			foreach (var b in s_Behaviours.ToList()) if (!b.m_Destroyed) Call(b, "OnApplicationQuit");
		}

		public static void Key(string name)
		{
			Input.s_Down.Add((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
			Frame();
		}

		public static void Tap(float x, float y)
		{
			HedgehogTeam.EasyTouch.EasyTouch.Feed(HedgehogTeam.EasyTouch.EasyTouch.Phase.Start, new Vector2(x, y), Vector2.zero);
			Frame();
			HedgehogTeam.EasyTouch.EasyTouch.Feed(HedgehogTeam.EasyTouch.EasyTouch.Phase.End, new Vector2(x, y), Vector2.zero);
			Frame();
		}

		public static void Swipe(float x1, float y1, float x2, float y2)
		{
			const int steps = 5;
			var from = new Vector2(x1, y1);
			var step = (new Vector2(x2, y2) - from) * (1f / steps);
			HedgehogTeam.EasyTouch.EasyTouch.Feed(HedgehogTeam.EasyTouch.EasyTouch.Phase.Start, from, Vector2.zero);
			Frame();
			for (int i = 1; i <= steps; i++)
			{
				HedgehogTeam.EasyTouch.EasyTouch.Feed(HedgehogTeam.EasyTouch.EasyTouch.Phase.Swipe, from + step * i, step);
				Frame();
			}
			HedgehogTeam.EasyTouch.EasyTouch.Feed(HedgehogTeam.EasyTouch.EasyTouch.Phase.End, from + step * steps, Vector2.zero);
			Frame();
		}

		public static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		/// <summary>Finds an active object whose hierarchy path is PATH or ends with "/PATH".</summary>
		public static GameObject Find(string path)
		{
			foreach (var root in AllObjects())
				foreach (var g in Subtree(root, true))
				{
					string p = PathOf(g);
					if (p == path || p.EndsWith("/" + path)) return g;
				}
			return null;
		}

		/// <summary>Clicks the Button or Toggle at PATH as a player would; returns what happened.</summary>
		public static string Click(string path)
		{
			var go = Find(path);
			if (go == null) return "no active object " + path;
			var sel = go.GetComponent<UI.Selectable>();
			if (sel == null) return "no button or toggle at " + path;
			if (!sel.interactable) return "not interactable: " + path;
			try { sel.OnPointerClick(); }
			catch (Exception e) { Debug.LogException(e); }
			Frame();
			return "clicked " + PathOf(go);
		}

		static Camera s_DefaultCamera;
		/// <summary>Maps positions for the dump before the game has made its camera (at 0, 0, -10).</summary>
		static Camera DefaultCamera
		{
			get
			{
				if (s_DefaultCamera == null)
				{
					s_DefaultCamera = new GameObject("DefaultCamera", false).AddComponent<Camera>();
					s_DefaultCamera.transform.localPosition = new Vector3(0, 0, -10);
				}
				return s_DefaultCamera;
			}
		}

		public static string Dump()
		{
			var sb = new StringBuilder();
			foreach (var root in AllObjects())
				foreach (var g in Subtree(root, true))
				{
					sb.Append(PathOf(g));
					var t = g.GetComponent<UI.Text>();
					var tm = g.GetComponent<TextMesh>();
					if (t != null) sb.Append(" \"").Append(t.text).Append('"');
					else if (tm != null) sb.Append(" \"").Append(tm.text).Append('"');
					var cam = Camera.main ?? DefaultCamera;
					if (cam != null && (g.GetComponent<BoxCollider>() != null || g.GetComponent<SpriteRenderer>() != null))
					{
						var sp = cam.WorldToScreenPoint(g.transform.position);
						sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, " @{0:F0},{1:F0}", sp.x, sp.y));
					}
					sb.Append('\n');
				}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Only these four keys exist here, while Unity's KeyCode has many more, so EngineLoop.Key with
	/// any other name makes Enum.Parse throw.
	/// </summary>
	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) { return s_Down.Contains(k); }
	}

	internal static class Cloner
	{
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			var t = f.FieldType;
			// Delegates and UnityEvents are left out, so a clone keeps whatever its constructor
			// gives those fields; Unity serializes UnityEvent fields and Instantiate copies their
			// persistent listeners.
			return !typeof(Delegate).IsAssignableFrom(t) && !typeof(Events.UnityEventBase).IsAssignableFrom(t);
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (var bt = t; bt != null && bt != typeof(Component) && bt != typeof(Object); bt = bt.BaseType)
				foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		internal static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		internal static object MakeList(Type listType, IList items)
		{
			var et = ElementType(listType);
			if (listType.IsArray)
			{
				var arr = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
				return arr;
			}
			var list = (IList)Activator.CreateInstance(listType);
			foreach (var o in items) list.Add(o);
			return list;
		}

		public static GameObject Clone(GameObject src, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToList())
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				foreach (var f in Fields(pair.Key.GetType()))
				{
					object v = f.GetValue(pair.Key);
					f.SetValue(pair.Value, MapValue(v, map));
				}
			}
			if (parent != null)
			{
				copy.transform.m_Parent = parent;
				parent.m_Children.Add(copy.transform);
			}
			if (parent == null || parent.gameObject.m_InScene) EngineLoop.AddToScene(copy);
			return copy;
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is IList list && v.GetType() != typeof(string))
			{
				var items = new List<object>();
				foreach (var item in list) items.Add(MapValue(item, map));
				return MakeList(v.GetType(), items);
			}
			// Values other than Objects and lists come back as they are, so a field holding an
			// instance of a plain serializable class ends up shared by source and clone, where
			// Unity's Instantiate gives the clone its own copy.
			return v;
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			CopyTransform(src.transform, go.transform);
			map[src.transform] = go.transform;
			foreach (var c in src.m_Components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.m_Children)
			{
				var cc = Copy(child.gameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		static void CopyTransform(Transform a, Transform b)
		{
			b.localPosition = a.localPosition;
			b.localScale = a.localScale;
			b.localEulerAngles = a.localEulerAngles;
			if (a is RectTransform ra && b is RectTransform rb)
			{
				rb.sizeDelta = ra.sizeDelta;
				rb.offsetMin = ra.offsetMin;
				rb.offsetMax = ra.offsetMax;
			}
		}
	}

	/// <summary>
	/// Resources/ beside the build: NAME.prefab files are prefab definitions (see DESIGN), NAME.txt
	/// and NAME.bytes are TextAssets; any other asset asked for by name is a blank placeholder.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		public static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			Object o;
			string key = path + "|" + type.Name;
			if (s_Cache.TryGetValue(key, out o)) return o;
			string file = Path.Combine(root, path);
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				o = PrefabLoader.Load(file + ".prefab");
			else if (type.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(file + ".txt") || File.Exists(file + ".bytes")))
				o = new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(File.Exists(file + ".txt") ? file + ".txt" : file + ".bytes") };
			else if (type == typeof(GameObject))
				o = null;
			else
			{
				// Unity returns null for a path with no asset; here any requested type but
				// GameObject gets a fresh blank instance named after the last path segment, and
				// the cache hands that same object to later calls.
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			s_Cache[key] = o;
			return o;
		}
	}

	/// <summary>Reads a prefab definition (the indented text format of DESIGN) into an asset hierarchy.</summary>
	internal static class PrefabLoader
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			var all = typeof(PrefabLoader).Assembly.GetTypes().Where(x => typeof(Component).IsAssignableFrom(x));
			t = all.FirstOrDefault(x => x.FullName == name)
				?? all.Where(x => x.Name == name).OrderBy(x => x.Namespace != null && x.Namespace.StartsWith("UnityEngine") ? 0 : 1).FirstOrDefault();
			if (t == null) throw new Exception("prefab: unknown component type " + name);
			s_Types[name] = t;
			return t;
		}

		static List<string> Tokens(string s)
		{
			var list = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			foreach (char ch in s)
			{
				if (ch == '"') { quoted = !quoted; continue; }
				if (!quoted && (char.IsWhiteSpace(ch) || ch == ','))
				{
					if (sb.Length > 0 && (ch != ',' || !sb.ToString().Contains("="))) { list.Add(sb.ToString()); sb.Clear(); }
					else if (ch == ',') sb.Append(ch);
					continue;
				}
				sb.Append(ch);
			}
			if (sb.Length > 0) list.Add(sb.ToString());
			return list;
		}

		internal static GameObject Load(string file)
		{
			GameObject root = null;
			var stack = new List<GameObject>();
			var assigns = new List<KeyValuePair<GameObject, string>>();
			foreach (var raw in File.ReadAllLines(file))
			{
				if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
				int depth = (raw.Length - raw.TrimStart().Length) / 2;
				string line = raw.Trim();
				int colon = line.IndexOf(" :");
				string name = (colon < 0 ? line.Split(' ')[0] : line.Substring(0, colon)).Trim();
				var go = new GameObject(name, false);
				if (depth == 0) root = go;
				else
				{
					var parent = stack[depth - 1];
					go.transform.m_Parent = parent.transform;
					parent.transform.m_Children.Add(go.transform);
				}
				if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
				stack.Add(go);
				string rest = colon < 0 ? line.Substring(name.Length) : line.Substring(colon + 2);
				foreach (var tok in Tokens(rest))
				{
					if (tok.Contains("=")) assigns.Add(new KeyValuePair<GameObject, string>(go, tok));
					else
					{
						var c = (Component)Activator.CreateInstance(FindType(tok), true);
						c.m_GameObject = go;
						go.m_Components.Add(c);
					}
				}
			}
			foreach (var a in assigns) Assign(root, a.Key, a.Value);
			Bind(root, root);
			return root;
		}

		static void Assign(GameObject root, GameObject go, string tok)
		{
			int eq = tok.IndexOf('=');
			string key = tok.Substring(0, eq), val = tok.Substring(eq + 1);
			switch (key)
			{
				case "active": go.m_ActiveSelf = bool.Parse(val); return;
				case "pos": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), val); return;
				case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), val); return;
				case "layer": go.layer = int.Parse(val); return;
			}
			foreach (var c in go.m_Components)
			{
				var f = c.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?? c.GetType().BaseType?.GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null) continue;
				if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(c, Resolve(root.transform.Find(val)?.gameObject ?? FindNode(root, val), f.FieldType));
				else f.SetValue(c, Parse(f.FieldType, val));
				return;
			}
			throw new Exception("prefab: no field " + key + " on " + go.name);
		}

		static object Parse(Type t, string val)
		{
			var ci = System.Globalization.CultureInfo.InvariantCulture;
			if (t == typeof(string)) return val;
			if (t == typeof(bool)) return bool.Parse(val);
			if (t == typeof(int)) return int.Parse(val, ci);
			if (t == typeof(float)) return float.Parse(val, ci);
			if (t == typeof(double)) return double.Parse(val, ci);
			if (t.IsEnum) return Enum.Parse(t, val);
			var p = val.Split('|').Select(s => float.Parse(s, ci)).ToArray();
			if (t == typeof(Vector2)) return new Vector2(p[0], p[1]);
			if (t == typeof(Vector3)) return new Vector3(p[0], p[1], p.Length > 2 ? p[2] : 0);
			if (t == typeof(Color)) return new Color(p[0], p[1], p[2], p.Length > 3 ? p[3] : 1);
			throw new Exception("prefab: cannot set a " + t.Name);
		}

		static GameObject FindNode(GameObject from, string name)
		{
			var queue = new Queue<Transform>(from.transform.m_Children);
			while (queue.Count > 0)
			{
				var t = queue.Dequeue();
				if (t.name == name) return t.gameObject;
				foreach (var c in t.m_Children) queue.Enqueue(c);
			}
			return null;
		}

		static object Resolve(GameObject node, Type t)
		{
			if (node == null) return null;
			if (t == typeof(GameObject) || t == typeof(Object)) return node;
			return node.GetComponent(t);
		}

		static void Bind(GameObject root, GameObject go)
		{
			foreach (var c in go.m_Components)
			{
				if (c is Transform) continue;
				foreach (var f in Cloner.Fields(c.GetType()))
				{
					var cur = f.GetValue(c);
					var et = Cloner.ElementType(f.FieldType);
					if (typeof(Object).IsAssignableFrom(f.FieldType))
					{
						if (cur is Object o && o) continue;
						var node = FindNode(go, f.Name) ?? FindNode(root, f.Name);
						var v = Resolve(node, f.FieldType);
						if (v != null) f.SetValue(c, v);
					}
					else if (et != null && typeof(Object).IsAssignableFrom(et))
					{
						var node = FindNode(go, f.Name) ?? FindNode(root, f.Name);
						if (node == null) continue;
						var items = node.transform.m_Children.Select(ch => Resolve(ch.gameObject, et)).Where(x => x != null).ToList();
						f.SetValue(c, Cloner.MakeList(f.FieldType, items));
					}
				}
			}
			foreach (var child in go.transform.m_Children) Bind(root, child.gameObject);
		}
	}
}
