// Stands in for the Unity engine's player loop (headless, for running the game without Unity): object registry, lifecycle, scenes, prefabs, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class Build
		{
			internal readonly List<GameObject> created = new List<GameObject>();
			internal bool prefab;
		}

		sealed class LoadRequest
		{
			internal string name;
			internal bool additive;
			internal AsyncOperation operation;
		}

		sealed class Messages
		{
			/// <summary>
			/// No OnDisable is looked up, so it is never sent, where Unity sends it on disabling,
			/// deactivating and destroying; clearing onEnableCalled still lets OnEnable run again
			/// on re-enabling or reactivation.
			/// </summary>
			internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDestroy;
		}

		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<LoadRequest> pendingLoads = new List<LoadRequest>();
		static readonly Stack<Build> builds = new Stack<Build>();
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static double fixedTimeBehind;
		static bool inFrame;

		internal static void Reset()
		{
			foreach (GameObject go in objects) MarkDestroyed(go);
			foreach (GameObject go in templates.Values) MarkDestroyed(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			prefabBuilders.Clear();
			templates.Clear();
			coroutines.Clear();
			pendingLoads.Clear();
			builds.Clear();
			fixedTimeBehind = 0;
			inFrame = false;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- registry and lifecycle ----

		internal static void Register(GameObject go)
		{
			if (builds.Count > 0)
			{
				Build b = builds.Peek();
				go.isTemplate = b.prefab;
				go.pendingBuild = b;
				b.created.Add(go);
			}
			if (!go.isTemplate) objects.Add(go);
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && !go.isTemplate) behaviours.Add(mb);
			return c;
		}

		static bool Deferred(GameObject go) { return go.isTemplate || go.pendingBuild != null; }

		internal static void Wake(MonoBehaviour mb)
		{
			GameObject go = mb.owner;
			if (mb.destroyed || Deferred(go) || !go.activeInHierarchy) return;
			Messages m = MessagesOf(mb.GetType());
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, m.Awake, null);
			}
			if (mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && go.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Call(mb, m.OnEnable, null);
			}
		}

		static void WakeComponents(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) Wake(mb);
				else if (c is ParticleSystem) ((ParticleSystem)c).PlaySelf();
			}
		}

		internal static void Activate(GameObject go)
		{
			if (Deferred(go)) return;
			WakeComponents(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfValue && go.activeInHierarchy) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null) continue;
				StopCoroutines(mb);
				mb.onEnableCalled = false;
			}
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelfValue) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.enabledValue) mb.onEnableCalled = false;
			else if (mb.awoken) Wake(mb);
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			Call(mb, MessagesOf(mb.GetType()).Start, null);
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.onEnableCalled && mb.enabledValue && mb.owner.activeInHierarchy;
		}

		// ---- messages ----

		internal static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			byName[name] = found;
			return found;
		}

		static Messages MessagesOf(Type t)
		{
			Messages m;
			if (messageCache.TryGetValue(t, out m)) return m;
			m = new Messages
			{
				Awake = FindMessage(t, "Awake"),
				OnEnable = FindMessage(t, "OnEnable"),
				Start = FindMessage(t, "Start"),
				Update = FindMessage(t, "Update"),
				LateUpdate = FindMessage(t, "LateUpdate"),
				FixedUpdate = FindMessage(t, "FixedUpdate"),
				OnDestroy = FindMessage(t, "OnDestroy")
			};
			messageCache[t] = m;
			return m;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo method, object arg)
		{
			if (method == null) return;
			try
			{
				method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		internal static void LogException(Exception e)
		{
			EngineHost.Out.WriteLine("ERROR: " + e);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.owner.activeInHierarchy && !Deferred(mb.owner))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine };
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (c.routine.MoveNext())
				{
					c.waitFor = c.routine.Current;
					c.waitFrame = inFrame ? Time.frameCount : Time.frameCount - 1;
				}
				else c.done = true;
			}
			catch (Exception e)
			{
				c.done = true;
				LogException(e);
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, mb)) c.done = true;
		}

		static void ResumeCoroutines()
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.owner.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				AsyncOperation op = c.waitFor as AsyncOperation;
				Coroutine inner = c.waitFor as Coroutine;
				bool ready = (object)op != null ? op.isDone : (object)inner != null ? inner.done : c.waitFrame < Time.frameCount;
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- frame loop ----

		internal static void Frame()
		{
			inFrame = true;
			// Every clock, realtimeSinceStartup included, moves a fixed 1/targetFrameRate seconds
			// per frame (1/50 when that is 0 or less), where Unity measures elapsed real time; at
			// 60 each frame is about 0.0167 s.
			float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 50);
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.NextFrame();

			StartPending();
			fixedTimeBehind += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedTimeBehind >= Time.fixedDeltaTime - 1e-5)
			{
				fixedTimeBehind -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					ForEachRunning(m => m.FixedUpdate);
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
				finally { Time.inFixedStep = false; }
			}

			StartPending();
			ForEachRunning(m => m.Update);
			ResumeCoroutines();
			ForEachRunning(m => m.LateUpdate);
			EndOfFrame();
			inFrame = false;
		}

		static void StartPending()
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.started && Runs(mb)) EnsureStarted(mb);
			}
		}

		static void ForEachRunning(Func<Messages, MethodInfo> message)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!Runs(mb)) continue;
				MethodInfo m = message(MessagesOf(mb.GetType()));
				if (m == null) continue;
				EnsureStarted(mb);
				if (Runs(mb)) Call(mb, m, null);
			}
		}

		static void EndOfFrame()
		{
			Object[] destroys = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach (Object o in destroys) DestroyNow(o);

			LoadRequest[] loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (LoadRequest r in loads) Load(r);

			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			Time.frameCount++;
		}

		// ---- destruction ----

		internal static GameObject GameObjectOf(Object o)
		{
			GameObject go = o as GameObject;
			if ((object)go != null) return go;
			Component c = o as Component;
			return (object)c != null ? c.owner : null;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null) DestroyGameObject(go);
			else if (c is Transform) Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
			else if ((object)c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) Retire(mb);
				c.owner.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Retire(MonoBehaviour mb)
		{
			mb.onEnableCalled = false;
			StopCoroutines(mb);
			if (mb.awoken) Call(mb, MessagesOf(mb.GetType()).OnDestroy, null);
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			CollectTree(go, all);
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.destroyed) Retire(mb);
				}
			if ((object)go.transform.parent != null && !go.transform.parent.destroyed) go.transform.SetParent(null, false);
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children) CollectTree(child.gameObject, all);
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive, AsyncOperation operation)
		{
			pendingLoads.Add(new LoadRequest { name = name, additive = additive, operation = operation });
		}

		internal static bool SceneKnown(string name)
		{
			if (scenes.ContainsKey(name)) return true;
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		static void Load(LoadRequest r)
		{
			if (SceneKnown(r.name))
			{
				if (!r.additive)
				{
					foreach (GameObject go in objects.ToArray())
						if (!go.destroyed && !go.keepOnLoad && (object)go.transform.parent == null) DestroyGameObject(go);
					Application.loadedLevelName = r.name;
					Time.timeSinceLevelLoad = 0f;
				}
				BuildScene(r.name);
			}
			if (r.operation != null) r.operation.isDone = true;
		}

		internal static void BuildScene(string name)
		{
			RunBuild(scenes[name], false);
		}

		static GameObject RunBuild(Delegate builder, bool prefab)
		{
			Build b = new Build { prefab = prefab };
			builds.Push(b);
			GameObject result = null;
			try
			{
				Func<GameObject> f = builder as Func<GameObject>;
				if (f != null) result = f();
				else ((Action)builder)();
			}
			finally
			{
				builds.Pop();
				foreach (GameObject go in b.created) go.pendingBuild = null;
			}
			if (!prefab)
			{
				foreach (GameObject go in b.created.ToArray())
					if (!go.destroyed && go.activeInHierarchy) WakeComponents(go);
			}
			return result;
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject t;
			if (templates.TryGetValue(path, out t)) return t;
			Func<GameObject> builder;
			if (!prefabBuilders.TryGetValue(path, out builder)) return null;
			t = RunBuild(builder, true);
			templates[path] = t;
			return t;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			ArrayList found = new ArrayList();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return (Object[])found.ToArray(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object));
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			GameObject source = GameObjectOf(original);
			if (original == null || source == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairs = new List<Component>();
			GameObject root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
			if (root.activeInHierarchy) Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject g = new GameObject(source.name, source.transform.GetType());
			g.activeSelfValue = source.activeSelfValue;
			g.layer = source.layer;
			g.tag = source.tag;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.CopyValuesFrom(source.transform);
			if ((object)parent != null) g.transform.SetParent(parent.transform, false);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component d = CreateComponent(g, c.GetType());
				map[c] = d;
				pairs.Add(c);
				pairs.Add(d);
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g, map, pairs);
			return g;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			Behaviour b = source as Behaviour;
			if ((object)b != null) ((Behaviour)target).enabledValue = b.enabledValue;
			for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyDeclaredFields(t, source, target, map, 0);
		}

		static void CopyDeclaredFields(Type t, object source, object target, Dictionary<Object, Object> map, int depth)
		{
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(Declared))
			{
				object value;
				bool copied = TryCopy(f.GetValue(source), map, depth, out value);
				// Game fields are copied only when public, not [NonSerialized] and not readonly,
				// so unlike Unity a private [SerializeField] field keeps the clone's own initial
				// value; fields declared in engine stub types are all copied.
				if (engine || (copied && f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly)) f.SetValue(target, value);
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object r;
			return (object)o != null && map.TryGetValue(o, out r) ? r : value;
		}

		static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = Remap(value, map);
			if (value == null || value is Object || value is string || value is Delegate || value.GetType().IsValueType) return true;
			if (depth > 7) return false;
			Type t = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object e;
					if (TryCopy(array.GetValue(i), map, depth + 1, out e)) copy.SetValue(e, i);
				}
				result = copy;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					object e;
					copy.Add(TryCopy(item, map, depth + 1, out e) ? e : null);
				}
				result = copy;
				return true;
			}
			bool serializable = t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System.", StringComparison.Ordinal);
			if (!serializable && t.Assembly != typeof(Object).Assembly) return false;
			object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				CopyDeclaredFields(k, value, clone, map, depth + 1);
			result = clone;
			return true;
		}
	}
}
