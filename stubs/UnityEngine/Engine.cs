// Stand-in for the Unity engine's player loop: it keeps the scene's objects and calls Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and OnDestroy on active components,
// runs Invoke by method name and coroutines, moves rigidbodies and loads registered scenes.
// EngineHost is the host's side of it, for the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// What the host (the start or a test) drives: scenes, frames, input, the log.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Fixed length of one frame, in seconds of game time at time scale 1.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>When false, an exception in a script is logged and the loop goes on, as in the engine.</summary>
        public static bool ThrowExceptions = true;

        /// <summary>Everything logged, in order.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Whether Debug.Log also prints to standard output.</summary>
        public static bool PrintLog = true;

        /// <summary>Builds a scene by name; returns false when it knows no such scene.</summary>
        public static Func<string, bool> SceneBuilder;

        /// <summary>Destroys every object and clears time, input, invokes, preferences and resources.</summary>
        public static void Reset() { Engine.Reset(); }

        /// <summary>Runs a build of objects without lifecycle calls, then wakes the new active objects as a scene load does.</summary>
        public static void Build(Action build) { Engine.Build(build); }

        /// <summary>Marks an object tree as an asset (a prefab): it is not in the scene and no script on it runs.</summary>
        public static GameObject MakeAsset(GameObject gameObject) { Engine.MarkAsset(gameObject); return gameObject; }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        public static void SetAcceleration(Vector3 acceleration) { Input.accelerationValue = acceleration; }

        public static void SetButton(string buttonName, bool held) { Input.SetButton(buttonName, held); }

        public static IEnumerable<GameObject> SceneObjects() { return Engine.SceneObjects(); }

        public static string ActiveSceneName { get { return SceneManagement.SceneManager.activeSceneName; } }

        public static bool QuitRequested { get { return Application.quitRequested; } }

        public static void Call(Component target, string methodName, params object[] args) { Engine.Call(target, methodName, args); }

        /// <summary>Whether the engine keeps a field's value in scenes and prefabs (public or [SerializeField]).</summary>
        public static bool IsSerialized(FieldInfo field) { return Engine.IsSerialized(field); }
    }

    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static int suspended;
        static List<GameObject> builtWhileSuspended = new List<GameObject>();
        static bool inFrame;
        static float fixedAccumulator;
        internal static string pendingScene;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null) DestroyNow(gameObject, false);
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            suspended = 0;
            builtWhileSuspended.Clear();
            inFrame = false;
            fixedAccumulator = 0f;
            pendingScene = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            Screen.Reset();
            Physics.Reset();
            AudioSource.Reset();
            Application.quitRequested = false;
            SceneManagement.SceneManager.activeSceneName = string.Empty;
            EngineHost.Log.Clear();
        }

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
            if (suspended > 0) builtWhileSuspended.Add(gameObject);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.destroyed && !o.isAsset).ToArray();
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (GameObject gameObject in SceneObjects())
            {
                if (!gameObject.activeInHierarchy) continue;
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (!component.destroyed) yield return component;
                }
            }
        }

        internal static void MarkAsset(GameObject gameObject)
        {
            gameObject.isAsset = true;
            foreach (Transform child in gameObject.transform.children) MarkAsset(child.gameObject);
        }

        static bool Live(GameObject gameObject)
        {
            return suspended == 0 && !gameObject.isAsset && !gameObject.destroyed;
        }

        internal static void Build(Action build)
        {
            List<GameObject> outer = builtWhileSuspended;
            if (suspended == 0) builtWhileSuspended = new List<GameObject>();
            suspended++;
            try
            {
                build();
            }
            finally
            {
                suspended--;
            }
            if (suspended == 0)
            {
                List<GameObject> built = builtWhileSuspended;
                builtWhileSuspended = outer;
                foreach (GameObject gameObject in built)
                {
                    if (!gameObject.isAsset && gameObject.activeInHierarchy) Wake(gameObject);
                }
            }
        }

        // Awake (once) and OnEnable for each component of one active object.
        static void Wake(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component.destroyed || !gameObject.activeInHierarchy) continue;
                if (!component.awoken)
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && behaviour.enabled && !component.enabledCalled && gameObject.activeInHierarchy)
                {
                    component.enabledCalled = true;
                    Call(component, "OnEnable");
                }
            }
        }

        static void Sleep(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component.enabledCalled)
                {
                    component.enabledCalled = false;
                    Call(component, "OnDisable");
                }
                if (component is MonoBehaviour monoBehaviour) StopCoroutines(monoBehaviour);
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject gameObject)
        {
            yield return gameObject;
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                foreach (GameObject descendant in Hierarchy(child.gameObject)) yield return descendant;
            }
        }

        internal static void SetActive(GameObject gameObject, bool value)
        {
            if (gameObject.activeSelfValue == value) return;
            List<GameObject> wasActive = Hierarchy(gameObject).Where(o => o.activeInHierarchy).ToList();
            gameObject.activeSelfValue = value;
            if (!Live(gameObject)) return;
            foreach (GameObject member in Hierarchy(gameObject).ToList())
            {
                bool isActive = member.activeInHierarchy;
                bool was = wasActive.Contains(member);
                if (isActive && !was) Wake(member);
                else if (!isActive && was) Sleep(member);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            GameObject gameObject = behaviour.gameObject;
            if (gameObject == null || !Live(gameObject) || !gameObject.activeInHierarchy || !behaviour.awoken) return;
            if (behaviour.enabled && !behaviour.enabledCalled)
            {
                behaviour.enabledCalled = true;
                Call(behaviour, "OnEnable");
            }
            else if (!behaviour.enabled && behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static Component AddComponent(GameObject gameObject, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && gameObject.GetComponent(required) == null) AddComponent(gameObject, required);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = gameObject;
            gameObject.components.Add(component);
            if (Live(gameObject) && gameObject.activeInHierarchy) Wake(gameObject);
            return component;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject != null) gameObject.transform.root.gameObject.persistent = true;
        }

        #region Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneObject(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component component && !(component is Transform)) CopyFields(component, (Component)pair.Value, map);
                }
                if (parent != null) clone.transform.SetParent(parent, false);
                if (placed)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
            });
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeSelfValue = source.activeSelfValue;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = clone;
                clone.components.Add(copy);
                map[component] = copy;
                if (component is Behaviour behaviour) ((Behaviour)copy).enabled = behaviour.enabled;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneObject(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        // Scripts copy their serialized fields (public or [SerializeField]); the engine's own
        // components copy all their state.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            bool engineType = source.GetType().Namespace == "UnityEngine";
            for (Type type = source.GetType(); type != typeof(Behaviour) && type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !IsSerialized(field)) continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out Object mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(field)) field.SetValue(copy, CopyValue(field.GetValue(value), map));
                    }
                }
                return copy;
            }
            // Any other reference type, such as a Dictionary or a class without [Serializable], is
            // shared: the clone gets the same object as the original. Unity does not serialize
            // such fields, so a Unity clone keeps whatever its own constructor and field
            // initializers set.
            return value;
        }

        #endregion

        #region Destroy

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Outside a frame this stub destroys the object at once, so OnDisable and OnDestroy
            // run before Destroy returns. Unity always delays destruction until after the current
            // frame's update loop.
            if (inFrame) pendingDestroy.Add(obj);
            else DestroyNow(obj, true);
        }

        static void DestroyNow(Object obj, bool callScripts)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject, callScripts);
                bool live = callScripts && !gameObject.isAsset;
                if (live && gameObject.activeInHierarchy) Sleep(gameObject);
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (live && component.awoken) Call(component, "OnDestroy");
                    component.destroyed = true;
                    if (component is MonoBehaviour monoBehaviour) Forget(monoBehaviour);
                }
                gameObject.destroyed = true;
                if (gameObject.transform.parent != null) gameObject.transform.parent.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    DestroyNow(component.gameObject, callScripts);
                    return;
                }
                if (callScripts && component.enabledCalled)
                {
                    component.enabledCalled = false;
                    Call(component, "OnDisable");
                }
                if (callScripts && component.awoken) Call(component, "OnDestroy");
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour monoBehaviour) Forget(monoBehaviour);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Forget(MonoBehaviour monoBehaviour)
        {
            invokes.RemoveAll(i => i.target == (object)monoBehaviour);
            StopCoroutines(monoBehaviour);
        }

        #endregion

        #region Scene loading

        internal static void LoadScene(string sceneName)
        {
            if (inFrame)
            {
                pendingScene = sceneName;
                return;
            }
            // This stub destroys every non-persistent root and renames the active scene before it
            // knows whether SceneBuilder can build the new one. So an unknown scene name leaves an
            // empty scene behind the logged error. In Unity, a scene missing from the build
            // settings is not loaded, and the current scene stays as it was.
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.destroyed && !gameObject.isAsset && gameObject.transform.parent == null && !gameObject.persistent)
                {
                    DestroyNow(gameObject, true);
                }
            }
            SceneManagement.SceneManager.activeSceneName = sceneName;
            bool built = false;
            Build(() => built = EngineHost.SceneBuilder != null && EngineHost.SceneBuilder(sceneName));
            if (!built)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        #endregion

        #region Calls

        static MethodInfo FindMethod(Type type, string methodName, int argumentCount)
        {
            var key = (type, methodName, argumentCount);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == argumentCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool HasMethod(Component target, string methodName, int argumentCount)
        {
            return FindMethod(target.GetType(), methodName, argumentCount) != null;
        }

        internal static object Call(Component target, string methodName, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                if (EngineHost.ThrowExceptions) ExceptionDispatchInfo.Capture(inner).Throw();
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + target.GetType().Name + "." + methodName + ")");
                return null;
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time)
        {
            if (!HasMethod(target, methodName, 0))
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { target = target, method = methodName, due = Time.time + Mathf.Max(0f, time) });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            invokes.RemoveAll(i => i.target == (object)target && (methodName == null || i.method == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return invokes.Any(i => i.target == (object)target && i.method == methodName);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(entry) || entry.due > Time.time) continue;
                if (entry.target.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                invokes.Remove(entry);
                Call(entry.target, entry.method);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToArray()) StopCoroutine(coroutine);
        }

        static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    StopCoroutine(coroutine);
                    if (EngineHost.ThrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + coroutine.owner.GetType().Name + ")");
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0) StopCoroutine(coroutine);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                // Only a nested IEnumerator, a WaitForSeconds and another Coroutine are really
                // waited on here. Any other yielded value, such as WaitForFixedUpdate or
                // WaitForEndOfFrame, simply resumes on the next frame after Update. In Unity,
                // those resume after the fixed step or at the end of the frame.
                coroutine.waitFor = yielded;
                coroutine.resumeAt = yielded is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
                coroutine.frame = Time.frameCount;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.frame >= Time.frameCount) continue;
                if (coroutine.waitFor is Coroutine other && !other.done) continue;
                if (coroutine.waitFor is WaitForSeconds && Time.time < coroutine.resumeAt) continue;
                Advance(coroutine);
            }
        }

        #endregion

        #region Frame

        static void CallOnActive(string methodName)
        {
            foreach (Component component in ActiveComponents().ToArray())
            {
                if (component.destroyed || !component.gameObject.activeInHierarchy) continue;
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || !behaviour.enabled || !component.started) continue;
                Call(component, methodName);
            }
        }

        static void RunStarts()
        {
            foreach (Component component in ActiveComponents().ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || component.started || !component.awoken || !behaviour.enabled || component.destroyed) continue;
                component.started = true;
                // A Start that returns IEnumerator is called here, and the returned enumerator is
                // dropped, so none of its body runs. Unity runs such a Start as a coroutine.
                Call(component, "Start");
            }
        }

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame();
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime * 0.999f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    Time.fixedTime += Time.fixedDeltaTime;
                    CallOnActive("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Time.inFixedStep = false;
                }
                CallOnActive("Update");
                RunInvokes();
                RunCoroutines();
                AudioSource.Advance(Time.deltaTime);
                CallOnActive("LateUpdate");
            }
            finally
            {
                Time.inFixedStep = false;
                inFrame = false;
                Input.EndFrame();
            }
            foreach (Object obj in pendingDestroy.ToArray()) DestroyNow(obj, true);
            pendingDestroy.Clear();
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene(sceneName);
            }
        }

        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
