// Plain stand-in for the Unity engine, written from the game's calls: the frame loop the host drives (messages, coroutines, destroys, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
		static int deferAwake;
		static float fixedAccumulator;
		static GameObject mouseOver;
		static GameObject mouseDownOn;
		internal static bool inFixedUpdate;

		/// Runs one frame: Start, FixedUpdate and 2D physics, mouse messages, Update, coroutines, LateUpdate, OnGUI,
		/// end-of-frame coroutines, then the destroys and the level load that the frame asked for.
		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedUpdate = true;
				try
				{
					Call("FixedUpdate");
					Physics2D.Simulate(Time.fixedDeltaTime);
					Resume(Coroutine.Wait.FixedUpdate);
				}
				finally
				{
					inFixedUpdate = false;
				}
				RunStarts();
			}
			MouseMessages();
			Call("Update");
			Resume(Coroutine.Wait.NextFrame);
			Call("LateUpdate");
			GUI.BeginPass();
			// OnGUI is called once per frame here. Unity calls it at least twice a frame, for
			// layout and repaint, and once more for each input event.
			Call("OnGUI");
			Resume(Coroutine.Wait.EndOfFrame);
			// Destroys run here after OnGUI and the end-of-frame coroutines. Unity carries them
			// out after the Update loop and before rendering.
			ProcessDestroys();
			Input.EndFrame();
			Application.ProcessPendingLoad();
		}

		/// Runs frames for the given time (unscaled seconds).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.frameStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// Sends OnApplicationPause to every behaviour, as the player does when the app is paused or resumed.
		public static void ApplicationPause(bool pause)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Alive(mb) && mb.gameObject.activeInHierarchy) InvokeMessage(mb, "OnApplicationPause", pause, false);
		}

		/// Forgets the whole world (every object, coroutine and pending load), as a fresh start of the player.
		public static void ResetWorld()
		{
			foreach (GameObject go in GameObject.AllLiveObjects()) DestroyNow(go);
			behaviours.Clear();
			routines.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			fixedAccumulator = 0f;
			mouseOver = null;
			mouseDownOn = null;
			deferAwake = 0;
			Time.Reset();
			Random.Reset();
			Input.Reset();
			Physics2D.Reset();
			GUI.Reset();
			AudioListener.Reset();
			Application.Reset();
		}

		static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && !mb.gameObject.destroyed;
		}

		internal static void Register(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (deferAwake > 0)
			{
				mb.pendingAwake = true;
				pendingAwake.Add(mb);
			}
			else Sync(mb);
		}

		internal static void BeginDeferAwake()
		{
			deferAwake++;
		}

		internal static void EndDeferAwake()
		{
			deferAwake--;
			if (deferAwake > 0) return;
			MonoBehaviour[] list = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in list) mb.pendingAwake = false;
			foreach (MonoBehaviour mb in list) Sync(mb);
		}

		/// Brings a behaviour's messages in line with its state: Awake on first activation, OnEnable/OnDisable as it
		/// becomes active and enabled or stops being so; coroutines stop when its GameObject goes inactive.
		internal static void Sync(MonoBehaviour mb)
		{
			if (mb.pendingAwake || !Alive(mb)) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				InvokeMessage(mb, "Awake", null, false);
				if (!Alive(mb)) return;
				active = mb.gameObject.activeInHierarchy;
			}
			if (!active) StopWhere(mb, delegate(Coroutine c) { return true; });
			bool shouldBeEnabled = active && mb.enabled && mb.awoken;
			if (shouldBeEnabled && !mb.enableSent)
			{
				mb.enableSent = true;
				InvokeMessage(mb, "OnEnable", null, false);
			}
			else if (!shouldBeEnabled && mb.enableSent)
			{
				mb.enableSent = false;
				InvokeMessage(mb, "OnDisable", null, false);
			}
		}

		internal static List<MonoBehaviour> BehavioursIn(GameObject go, bool includeChildren)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) list.Add(mb);
			}
			if (includeChildren)
				foreach (Transform child in go.transform.ChildList()) list.AddRange(BehavioursIn(child.gameObject, true));
			return list;
		}

		internal static void ActivationChanged(List<MonoBehaviour> subtree, GameObject go)
		{
			foreach (MonoBehaviour mb in subtree) Sync(mb);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || !Alive(mb) || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
					mb.started = true;
					any = true;
					InvokeMessage(mb, "Start", null, false);
				}
				if (!any) break;
			}
		}

		static void Call(string message)
		{
			bool compact = false;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!Alive(mb))
				{
					compact = true;
					continue;
				}
				if (!mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				InvokeMessage(mb, message, null, false);
			}
			if (compact) behaviours.RemoveAll(delegate(MonoBehaviour mb) { return !Alive(mb); });
		}

		static void MouseMessages()
		{
			GameObject hit = Physics.PointerTarget(Input.mousePosition);
			if (mouseOver != null && mouseOver.destroyed) mouseOver = null;
			if (hit != mouseOver)
			{
				if (mouseOver != null) SendMouse(mouseOver, "OnMouseExit");
				if (hit != null) SendMouse(hit, "OnMouseEnter");
				mouseOver = hit;
			}
			if (hit != null) SendMouse(hit, "OnMouseOver");
			if (Input.GetMouseButtonDown(0) && hit != null)
			{
				mouseDownOn = hit;
				SendMouse(hit, "OnMouseDown");
			}
			else if (Input.GetMouseButton(0) && mouseDownOn != null && !mouseDownOn.destroyed)
				SendMouse(mouseDownOn, "OnMouseDrag");
			if (Input.GetMouseButtonUp(0) && mouseDownOn != null)
			{
				if (!mouseDownOn.destroyed)
				{
					SendMouse(mouseDownOn, "OnMouseUp");
					if (hit == mouseDownOn) SendMouse(hit, "OnMouseUpAsButton");
				}
				mouseDownOn = null;
			}
		}

		static void SendMouse(GameObject go, string message)
		{
			foreach (MonoBehaviour mb in BehavioursIn(go, false))
				if (mb.enabled && mb.started && go.activeInHierarchy) InvokeMessage(mb, message, null, false);
		}

		/// The message method of that name on the type (public or not, most derived first), or null. A method with one
		/// parameter is taken only where the type has no parameterless one of that name.
		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (messageCache.TryGetValue(key, out found)) return found;
			MethodInfo withParameter = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int count = m.GetParameters().Length;
					if (count == 0)
					{
						found = m;
						break;
					}
					if (count == 1 && withParameter == null) withParameter = m;
				}
			}
			if (found == null) found = withParameter;
			messageCache[key] = found;
			return found;
		}

		/// Calls a message on a behaviour as Unity does: an IEnumerator result runs as a coroutine, an exception is
		/// logged and the frame goes on. Returns whether the behaviour has such a method.
		internal static bool InvokeMessage(MonoBehaviour mb, string name, object value, bool passValue)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				if (value == null && !passValue && m.GetParameters()[0].ParameterType.IsValueType) return false;
				args = new object[] { value };
			}
			try
			{
				object result = m.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			c.lastStepFrame = Time.frameCount;
			c.wait = Coroutine.Wait.None;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				// As in the player, a routine that throws ends, and the routines waiting on it are never resumed.
				routines.Remove(c);
				return;
			}
			if (c.done) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			if (y is WaitForSeconds)
			{
				c.wait = Coroutine.Wait.Seconds;
				c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
			else if (y is WaitForFixedUpdate) c.wait = Coroutine.Wait.FixedUpdate;
			else if (y is AsyncOperation)
			{
				c.wait = Coroutine.Wait.Async;
				c.operation = (AsyncOperation)y;
			}
			else if (y is Coroutine || y is IEnumerator)
			{
				Coroutine child = y as Coroutine;
				if (child == null && Alive(c.owner)) child = StartCoroutine(c.owner, (IEnumerator)y, null);
				if (child == null || child.done) c.wait = Coroutine.Wait.NextFrame;
				else
				{
					c.wait = Coroutine.Wait.Child;
					child.waiters.Add(c);
				}
			}
			else c.wait = Coroutine.Wait.NextFrame;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			foreach (Coroutine waiter in c.waiters.ToArray())
				if (!waiter.done && waiter.wait == Coroutine.Wait.Child) Step(waiter);
		}

		static void Resume(Coroutine.Wait phase)
		{
			int frame = Time.frameCount;
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || c.lastStepFrame == frame && phase != Coroutine.Wait.EndOfFrame && phase != Coroutine.Wait.FixedUpdate) continue;
				if (!Alive(c.owner))
				{
					Stop(c);
					continue;
				}
				bool due;
				switch (c.wait)
				{
					case Coroutine.Wait.NextFrame: due = phase == Coroutine.Wait.NextFrame; break;
					case Coroutine.Wait.Seconds: due = phase == Coroutine.Wait.NextFrame && Time.time >= c.resumeAt; break;
					case Coroutine.Wait.Async: due = phase == Coroutine.Wait.NextFrame && c.operation.isDone; break;
					case Coroutine.Wait.EndOfFrame: due = phase == Coroutine.Wait.EndOfFrame; break;
					case Coroutine.Wait.FixedUpdate: due = phase == Coroutine.Wait.FixedUpdate; break;
					default: due = false; break;
				}
				if (due) Step(c);
			}
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
		}

		internal static void StopWhere(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.owner == (object)owner && match(c)) Stop(c);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time) continue;
				destroyQueue.Remove(entry);
				if (!entry.Key.destroyed) DestroyNow(entry.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.ChildList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				Transform parent = go.transform.parent;
				if (parent != null) parent.RemoveChildRaw(go.transform);
				go.destroyed = true;
				GameObject.Forget(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform does nothing here. Unity also refuses it, but it logs an
				// error.
				if (comp is Transform) return;
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed)
			{
				StopWhere(mb, delegate(Coroutine r) { return true; });
				if (mb.enableSent)
				{
					mb.enableSent = false;
					InvokeMessage(mb, "OnDisable", null, false);
				}
				if (mb.awoken) InvokeMessage(mb, "OnDestroy", null, false);
				StopWhere(mb, delegate(Coroutine r) { return true; });
			}
			c.destroyed = true;
		}

		/// Destroys every GameObject that is not marked DontDestroyOnLoad, as a level load does.
		internal static void UnloadLevelObjects()
		{
			foreach (GameObject go in GameObject.AllLiveObjects())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(delegate(KeyValuePair<Object, float> e) { return e.Key.destroyed; });
		}
	}
}
