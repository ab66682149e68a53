// Stand-in for the Unity player loop: object registry, lifecycle calls by reflection, coroutines, Invoke, destroys, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> allComponents = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<InvokeCall> invokes = new List<InvokeCall>();
		static List<Object> pendingDestroy = new List<Object>();
		static List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
		internal static List<string> pendingLoads = new List<string>();
		internal static bool inFrame, inEndOfFrame, loading;
		internal static float fixedAccumulator;
		internal static int fixedSteps;

		class InvokeCall { public MonoBehaviour owner; public string name; public float time, repeat; public bool dead; }

		internal static void Clear()
		{
			foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parentValue == null) DestroyNow(g);
			objects.Clear(); allComponents.Clear(); coroutines.Clear(); invokes.Clear();
			pendingDestroy.Clear(); timedDestroy.Clear(); pendingLoads.Clear();
			fixedAccumulator = 0; fixedSteps = 0; inFrame = inEndOfFrame = loading = false;
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static GameObject[] SceneObjects()
		{
			return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();
		}

		internal static object Create(Type type)
		{
			object o;
			try { o = Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(type); }
			if (o is Object) Cloner.FillSerialized(o);
			return o;
		}

		// ---- reflection calls ----
		static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// a method by name on the type or its bases, any visibility; argCount -1: one argument if there is one, else none
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methodCache.TryGetValue(key, out var m)) return m;
			m = null;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1).ToArray();
				if (argCount >= 0) m = ms.FirstOrDefault(x => x.GetParameters().Length == argCount);
				else m = ms.FirstOrDefault(x => x.GetParameters().Length == 1) ?? ms.FirstOrDefault();
			}
			methodCache[key] = m;
			return m;
		}
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo m = FindMethod(type, name, 1);
			if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) return m;
			return FindMethod(type, name, 0) ?? m;
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			try
			{
				object[] args = null;
				var ps = m.GetParameters();
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
					else if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) arg = Convert.ChangeType(arg, pt);
					args = new[] { arg };
				}
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject != null && mb.gameObject.activeInHierarchy)
					StartCoroutine(mb, e, null);
				return r;
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); return null; }
		}

		internal static void Report(Exception ex)
		{
			Host.Exceptions.Add(ex);
			Debug.LogException(ex);
		}

		// engine message with no argument (or the given one), if the object declares it
		internal static void Call(object target, string name, object arg = null, int argCount = 0)
		{
			MethodInfo m = FindMethod(target.GetType(), name, argCount);
			if (m != null) Invoke(target, m, arg);
		}

		// SendMessage: true when a receiver was found
		internal static bool Send(object target, string name, object arg, bool any)
		{
			MethodInfo m = FindMethod(target.GetType(), name, arg);
			if (m == null) return false;
			Invoke(target, m, arg);
			return true;
		}

		// ---- lifecycle ----
		internal static void Refresh(Component c)
		{
			if (c.destroyed || c.go == null) return;
			bool active = c.go.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed) return;
				active = c.go.activeInHierarchy;
			}
			bool want = active && (!(c is Behaviour b) || b.enabled);
			if (want && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
			else if (!want && c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
			if (!active && c is MonoBehaviour mb) StopCoroutines(mb, x => true);
		}

		internal static void RefreshHierarchy(GameObject g)
		{
			foreach (var o in g.Walk(true).ToArray())
				foreach (var c in o.components.ToArray()) Refresh(c);
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.enabledCalled && c.go != null && c.go.activeInHierarchy;
		}

		internal static void RunStarts()
		{
			foreach (var c in allComponents.ToArray())
				if (!c.started && c.awoken && Live(c))
				{
					c.started = true;
					Call(c, "Start");
				}
		}

		static void Broadcast(string name)
		{
			foreach (var c in allComponents.ToArray())
			{
				if (!Live(c)) continue;
				if (!c.started) { c.started = true; Call(c, "Start"); if (!Live(c)) continue; }
				MethodInfo m = FindMethod(c.GetType(), name, 0);
				if (m != null) Invoke(c, m, null);
			}
		}

		// ---- the frame ----
		internal static void Frame(float dt)
		{
			inFrame = true;
			try
			{
				Time.BeginFrame(dt);
				Input.BeginFrame();
				RunStarts();
				fixedAccumulator += Time.deltaTime;
				while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.inFixed = true;
					Broadcast("FixedUpdate");
					fixedSteps++;
					ResumeCoroutines(c => c.waitKind == 4 && fixedSteps > (int)c.waitUntil);
					Time.inFixed = false;
				}
				if (fixedAccumulator < 0) fixedAccumulator = 0;
				RunStarts();
				Broadcast("Update");
				ResumeCoroutines(c => c.waitKind != 3 && c.waitKind != 4 && Due(c));
				RunInvokes();
				Broadcast("LateUpdate");
				inEndOfFrame = true;
				ResumeCoroutines(c => c.waitKind == 3 && c.readyFrame <= Time.frameCount);
				inEndOfFrame = false;
				// Pending destroys run only here, after the end-of-frame coroutines above; in
				// Unity, objects given to Destroy are gone before rendering, so before
				// WaitForEndOfFrame coroutines resume.
				EndOfFrame();
			}
			finally { inFrame = false; inEndOfFrame = false; Time.inFixed = false; }
			LoadPending();
		}

		static bool Due(Coroutine c)
		{
			if (c.readyFrame > Time.frameCount) return false;
			switch (c.waitKind)
			{
				case 1: return Time.time >= c.waitUntil;
				case 2: return Time.unscaledTime >= c.waitUntil;
				case 5: return c.waitingOn.done;
				default: return true;
			}
		}

		internal static void EndOfFrame()
		{
			for (int i = timedDestroy.Count - 1; i >= 0; i--)
				if (Time.time >= timedDestroy[i].Value) { pendingDestroy.Add(timedDestroy[i].Key); timedDestroy.RemoveAt(i); }
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception ex) { Report(ex); more = false; }
				if (c.done) return;   // stopped from inside
				if (!more) { Finish(c); return; }
				object y = c.routine.Current;
				c.readyFrame = Time.frameCount + 1;
				c.waitingOn = null;
				if (y is WaitForSeconds ws) { c.waitKind = 1; c.waitUntil = Time.time + ws.seconds; }
				else if (y is WaitForEndOfFrame) { c.waitKind = 3; c.readyFrame = inEndOfFrame || !inFrame ? Time.frameCount + 1 : Time.frameCount; }
				else if (y is WaitForFixedUpdate) { c.waitKind = 4; c.waitUntil = fixedSteps; }
				else if (y is Coroutine other) { if (other.done) continue; c.waitKind = 5; c.waitingOn = other; c.readyFrame = 0; }
				else if (y is IEnumerator nested)
				{
					var child = StartCoroutine(c.owner, nested, null);
					if (child.done) continue;
					c.waitKind = 5; c.waitingOn = child; c.readyFrame = 0;
				}
				else c.waitKind = 0;
				return;
			}
		}

		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || c.owner.go == null || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				if (ready(c)) Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, owner) && which(c)) Finish(c);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			invokes.Add(new InvokeCall { owner = owner, name = name, time = Time.time + Math.Max(0f, time), repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			foreach (var i in invokes) if (ReferenceEquals(i.owner, owner) && (name == null || i.name == name)) i.dead = true;
			invokes.RemoveAll(i => i.dead);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return invokes.Any(i => !i.dead && ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.OrderBy(x => x.time).ToArray())
			{
				if (i.dead) continue;
				if (i.owner.destroyed) { i.dead = true; continue; }
				if (i.time > Time.time) continue;
				if (i.repeat > 0) i.time += i.repeat; else i.dead = true;
				MethodInfo m = FindMethod(i.owner.GetType(), i.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				else Invoke(i.owner, m, null);
			}
			invokes.RemoveAll(i => i.dead);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o, float t)
		{
			if (t > 0) { timedDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); return; }
			if (o.destroyQueued) return;
			o.destroyQueued = true;
			pendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) DestroyGameObject(g);
			else if (o is Transform tr) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); o.destroyQueued = false; }
			else if (o is Component c)
			{
				DisableForDestroy(c);
				DestroyComponent(c);
				c.go?.components.Remove(c);
			}
			else
			{
				o.destroyed = true;
				Call(o, "OnDisable");
				Call(o, "OnDestroy");
			}
		}

		static void DisableForDestroy(Component c)
		{
			if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
			if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvokes(mb, null); }
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			allComponents.Remove(c);
		}

		static void DestroyGameObject(GameObject g)
		{
			var all = g.Walk(true).ToArray();
			foreach (var o in all) foreach (var c in o.components.ToArray()) DisableForDestroy(c);
			foreach (var o in all)
			{
				foreach (var c in o.components.ToArray()) DestroyComponent(c);
				o.destroyed = true;
				objects.Remove(o);
			}
			g.transform.parentValue?.children.Remove(g.transform);
			g.transform.parentValue = null;
		}

		// ---- scenes ----
		internal static void RequestLoad(string scene)
		{
			pendingLoads.Add(scene);
			if (!inFrame && !loading) LoadPending();
		}

		static void LoadPending()
		{
			if (loading) return;
			loading = true;
			try
			{
				while (pendingLoads.Count > 0)
				{
					string scene = pendingLoads[0];
					pendingLoads.RemoveAt(0);
					SceneManager.DoLoad(scene);
				}
			}
			finally { loading = false; }
		}

		internal static void UnloadScene()
		{
			foreach (var g in SceneObjects())
				if (!g.destroyed && g.transform.parentValue == null && !g.keep) DestroyNow(g);
		}
	}
}
