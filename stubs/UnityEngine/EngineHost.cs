// Stand-in for the Unity player loop: the scene's objects, the lifecycle messages, coroutines and
// the frame order. EngineHost is the stand-in's own host API (not Unity's): the example and the
// tests run frames, reset the engine and press the virtual buttons through it; scripts never do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static List<GameObject> roots = new List<GameObject>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static string pendingScene;
		internal static string sceneName = "";

		public const float DefaultDeltaTime = 1f / 60f;

		// Script exceptions are logged and the frame goes on, as in Unity; tests read them here.
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal static event Action Updated;

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go))
				roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static GameObject[] Roots() { return roots.ToArray(); }

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				AddTree(root, all);
			return all;
		}

		static void AddTree(GameObject go, List<GameObject> all)
		{
			if (go.destroyed)
				return;
			all.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				AddTree(child.gameObject, all);
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled)
							list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void SendAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			Awake(b);
			if (b.enabled && !b.destroyed)
				Messages.Send(b, "OnEnable", null);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken)
				return;
			b.awoken = true;
			Messages.Send(b, "Awake", null);
		}

		internal static void SendActivation(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed)
					continue;
				if (active)
				{
					Awake(b);
					if (b.enabled && go.activeInHierarchy)
						Messages.Send(b, "OnEnable", null);
				}
				else
				{
					b.StopAllCoroutines();
					if (b.enabled && b.awoken)
						Messages.Send(b, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					SendActivation(child.gameObject, active);
		}

		internal static void SendEnabled(Behaviour behaviour, bool value)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null)
				return;
			if (value)
			{
				Awake(b);
				Messages.Send(b, "OnEnable", null);
			}
			else if (b.awoken)
				Messages.Send(b, "OnDisable", null);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj.destroyQueued)
				return;
			if (t <= 0)
				obj.destroyQueued = true;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>
		/// Neither this method nor DestroyTree sends OnDestroy, while Unity calls OnDestroy on a
		/// destroyed script whose object has been active.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				if (go.activeInHierarchy && !go.isAsset)
					SendActivation(go, false);
				DestroyTree(go);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component)
			{
				Component c = (Component)obj;
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.enabled && b.awoken && c.gameObject.activeInHierarchy)
				{
					b.StopAllCoroutines();
					Messages.Send(b, "OnDisable", null);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour)
					((MonoBehaviour)c).StopAllCoroutines();
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		/// <summary>Runs one frame of the player loop, dt seconds long (scaled by Time.timeScale).</summary>
		public static void Frame(float dt = DefaultDeltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += dt;

			foreach (MonoBehaviour b in ActiveBehaviours())
				if (!b.started && Alive(b))
				{
					b.started = true;
					Messages.Send(b, "Start", null);
				}
			foreach (MonoBehaviour b in ActiveBehaviours())
				if (b.started && Alive(b))
					Messages.Send(b, "Update", null);
			if (Updated != null)
				Updated();
			StepCoroutines();
			foreach (MonoBehaviour b in ActiveBehaviours())
				if (b.started && Alive(b))
					Messages.Send(b, "LateUpdate", null);
			// Physics is stepped once per frame, after LateUpdate and with the frame's scaled
			// delta, while Unity steps physics at fixed intervals before Update.
			Physics.Step(Time.deltaTime);
			Renderer.UpdateVisibility();
			// OnGUI is sent once per frame here, while Unity may call it several times in a frame,
			// once for each GUI event.
			foreach (MonoBehaviour b in ActiveBehaviours())
				if (Alive(b))
					Messages.Send(b, "OnGUI", null);

			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
				if (d.Value <= Time.time)
				{
					pendingDestroys.Remove(d);
					DestroyNow(d.Key);
				}

			if (pendingScene != null)
				SceneManagement.SceneManager.FinishLoad();
		}

		internal static void LoadScene(string name)
		{
			foreach (GameObject root in roots.ToArray())
				DestroyNow(root);
			pendingDestroys.RemoveAll(d => d.Key.destroyed);
			sceneName = name;
		}

		/// <summary>Runs n frames.</summary>
		public static void RunFrames(int n, float dt = DefaultDeltaTime)
		{
			for (int i = 0; i < n; i++)
				Frame(dt);
		}

		/// <summary>Runs frames until the given unscaled time has passed.</summary>
		public static void RunSeconds(float seconds, float dt = DefaultDeltaTime)
		{
			float end = Time.unscaledTime + seconds - dt * 0.01f;
			while (Time.unscaledTime < end)
				Frame(dt);
		}

		/// <summary>Runs frames until the condition holds or maxSeconds pass; true when it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = DefaultDeltaTime)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end)
					return false;
				Frame(dt);
			}
			return true;
		}

		/// <summary>Starts the engine afresh, as a new launch: an empty scene of the given name, time at
		/// zero, no cached resources, input released. PlayerPrefs are written, then read back from their file.</summary>
		public static void Reset(string scene = "")
		{
			foreach (GameObject root in roots.ToArray())
				DestroyNow(root);
			roots.Clear();
			pendingDestroys.Clear();
			pendingScene = null;
			sceneName = scene;
			Time.time = Time.unscaledTime = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Resources.ClearCache();
			Input.Reset();
			Screen.Reset();
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			Application.Reset();
			Physics.Reset();
			EventSystems.EventSystem.current = null;
			exceptions.Clear();
			PlayerPrefs.Save();
			PlayerPrefs.Reload();
		}

		/// <summary>Presses a virtual button of Input (such as "Cancel"); Input.GetButtonDown sees it in the next frame.</summary>
		public static void PressButton(string name) { Input.Press(name); }

		public static void SetMousePosition(Vector3 screenPosition) { Input.mousePosition = screenPosition; }

		internal static void StepCoroutines()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.coroutines.Count == 0)
						continue;
					foreach (Coroutine co in b.coroutines.ToArray())
					{
						if (co.finished || co.lastStep == Time.frameCount)
							continue;
						if (b.destroyed || !go.activeInHierarchy)
						{
							b.StopCoroutine(co);
							continue;
						}
						if (Time.time < co.resumeTime)
							continue;
						StepCoroutine(co);
					}
				}
		}

		internal static void StepCoroutine(Coroutine co)
		{
			co.lastStep = Time.frameCount;
			while (!co.finished)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.stack.Clear();
				}
				if (!more)
				{
					if (co.stack.Count > 0)
						co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.finished = true;
						co.owner.coroutines.Remove(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				// Anything else than WaitForSeconds resumes next frame.
				co.resumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
				return;
			}
		}
	}

	// Finds and calls the message methods (Awake, Update, OnTriggerEnter, ...) of a script by name,
	// public or not; a method returning IEnumerator runs as a coroutine.
	internal static class Messages
	{
		static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= argCount && !m.IsGenericMethod);
			cache[key] = found;
			return found;
		}

		internal static void Send(MonoBehaviour target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name, arg == null ? 0 : 1);
			if (m == null)
				return;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
				object result = m.Invoke(target, args);
				if (result is IEnumerator)
					target.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
