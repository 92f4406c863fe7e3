// Stand-in for the Unity engine's player loop, which no Unity runs here. The host (the example or
// a test) calls Engine.Frame() once per frame; it runs Start, FixedUpdate, Update, coroutines,
// animators and a render step, then the frame's destroys and scene load, as Unity orders them.
// Engine.Build and Engine.BuildAsset stand in for loading a scene's or prefab's serialized objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float kFrameTime = 1f / 60f;
        internal const BindingFlags kInstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float ResumeTime;
            public bool Realtime;
            public int Frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int deferAwake;
        internal static string sceneToLoad;
        static bool _buildingAsset;
        static int _frameCount;
        static readonly List<Routine> _routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame of kFrameTime seconds.
        /// </summary>
        public static void Frame()
        {
            _frameCount++;
            Time.unscaledDeltaTime = kFrameTime;
            Time.unscaledTime += kFrameTime;
            Time.deltaTime = kFrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            ForEachBehaviour(true, b => Send(b, "Start"));
            // FixedUpdate runs exactly once per frame, and not at all while timeScale is 0, and
            // during it Time.deltaTime is still the frame's scaled step; Unity runs it on its own
            // fixed timestep, zero or more times a frame, and gives fixedDeltaTime as deltaTime
            // there.
            if (Time.timeScale > 0)
                ForEachBehaviour(false, b => Send(b, "FixedUpdate"));
            ForEachBehaviour(false, b => Send(b, "Update"));
            StepRoutines();
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator.enabled)
                    animator.Advance(Time.deltaTime);
            }
            Render();

            foreach (var destroy in _destroys.ToArray())
            {
                if (destroy.Value <= Time.time)
                {
                    _destroys.Remove(destroy);
                    DestroyNow(destroy.Key);
                }
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                SceneManager.Load(scene);
            }
        }

        /// <summary>
        /// Runs a scene's or a test's setup with Awake held back, so fields set on the new objects
        /// are in place before their Awake, as a loaded scene's serialized fields are.
        /// </summary>
        public static void Build(Action build)
        {
            deferAwake++;
            try
            {
                build();
            }
            finally
            {
                deferAwake--;
            }
            foreach (GameObject go in objects.ToArray())
                go.Activate();
        }

        /// <summary>
        /// Builds a prefab: its objects stay out of the scene and never wake; Instantiate copies them.
        /// </summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            _buildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                _buildingAsset = false;
            }
        }

        /// <summary>
        /// Destroys every object, kept ones included, and sets the clock, input and loop back to the
        /// start; registered scenes and prefabs stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyNow(go);
            _routines.Clear();
            _destroys.Clear();
            sceneToLoad = null;
            Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            Input.Clear();
        }

        internal static void Add(GameObject go)
        {
            go.isAsset = _buildingAsset;
            if (!_buildingAsset)
                objects.Add(go);
        }

        internal static void Send(Component component, string message)
        {
            var key = (component.GetType(), message);
            if (!_messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && typeof(MonoBehaviour).IsAssignableFrom(type); type = type.BaseType)
                    method = type.GetMethod(message, kInstanceFields | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[key] = method;
            }
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static void ForEachBehaviour(bool starting, Action<MonoBehaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (go.activeInHierarchy && behaviour.awake && behaviour.enabled && !behaviour.destroyed &&
                        behaviour.started != starting)
                    {
                        behaviour.started = true;
                        action(behaviour);
                    }
                }
            }
        }

        static void Render()
        {
            foreach (Camera camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
            {
                Camera.current = camera;
                // Each enabled renderer gets both messages for each enabled camera, with no
                // culling; Unity sends OnWillRenderObject only to objects that the camera sees.
                var drawn = Object.FindObjectsOfType<Renderer>().Where(r => r.enabled).ToArray();
                foreach (string message in new[] { "OnWillRenderObject", "OnRenderObject" })
                {
                    foreach (Renderer renderer in drawn)
                    {
                        foreach (MonoBehaviour behaviour in renderer.gameObject.GetComponents<MonoBehaviour>())
                        {
                            if (behaviour.enabled)
                                Send(behaviour, message);
                        }
                    }
                }
            }
            Camera.current = null;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            _routines.Add(routine);
            Step(routine);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            _routines.RemoveAll(r => ReferenceEquals(r.Owner, owner));
        }

        static void Step(Routine routine)
        {
            routine.Frame = _frameCount;
            bool more;
            try
            {
                more = routine.Body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                _routines.Remove(routine);
                return;
            }
            // Any other yielded value, a nested IEnumerator or a Coroutine included, resumes the
            // routine on the next frame; Unity waits for a yielded coroutine to finish first.
            object wait = routine.Body.Current;
            routine.Realtime = wait is WaitForSecondsRealtime;
            routine.ResumeTime = wait is WaitForSeconds scaled ? Time.time + scaled.seconds
                : wait is WaitForSecondsRealtime real ? Time.unscaledTime + real.seconds : float.NegativeInfinity;
        }

        static void StepRoutines()
        {
            foreach (Routine routine in _routines.ToArray())
            {
                if (!_routines.Contains(routine) || routine.Frame == _frameCount)
                    continue;
                if (routine.Owner.destroyed || !routine.Owner.gameObject.activeInHierarchy)
                    _routines.Remove(routine);
                else if ((routine.Realtime ? Time.unscaledTime : Time.time) >= routine.ResumeTime)
                    Step(routine);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            // Destroyed objects and their components get no OnDisable or OnDestroy message here,
            // unlike Unity, which sends them.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                foreach (Component component in go.components)
                    component.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// Copies the object's hierarchy with its serialized fields (public ones not marked
        /// NonSerialized, and SerializeField ones); references inside the copied hierarchy point to
        /// the copies. The copy wakes once its fields are set.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            deferAwake++;
            try
            {
                copy = CopyTree(source, null, copies);
                foreach (var pair in copies)
                    CopyFields(pair.Key, pair.Value, copies);
            }
            finally
            {
                deferAwake--;
            }
            copy.name = source.name + "(Clone)";
            copy.Activate();
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.SetActive(source.activeSelf);
            copies[source] = copy;
            foreach (Component component in source.components)
                copies[component] = copy.AddComponent(component.GetType());
            copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }

        static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(kInstanceFields | BindingFlags.DeclaredOnly))
                {
                    // Public fields of types Unity cannot serialize, such as a Dictionary, are
                    // copied too, where Unity's Instantiate leaves them at their initial value.
                    if (!field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        field.SetValue(copy, Remap(field.GetValue(source), copies));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), copies), i);
                return copy;
            }
            // A list or other reference value that is not an Object comes back as it is, so the
            // copy shares the original's instance; Unity's Instantiate gives the copy its own
            // serialized lists and nested serializable objects.
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        /// <summary>
        /// Empty, as in a build that isn't a web page.
        /// </summary>
        public static string absoluteURL
        {
            get { return string.Empty; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        /// <summary>
        /// Draws nothing: there is no screen.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>
    /// Axes, buttons and keys held, as the host sets them before each frame.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> _held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static HashSet<string> _heldThisFrame = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static HashSet<string> _down = new HashSet<string>();

        public static void SetAxis(string name, float value)
        {
            _axes[name] = value;
        }

        public static void SetHeld(string name, bool held)
        {
            if (held)
                _held.Add(name);
            else
                _held.Remove(name);
        }

        /// <summary>
        /// Releases every axis, button and key.
        /// </summary>
        public static void Clear()
        {
            _axes.Clear();
            _held.Clear();
        }

        internal static void BeginFrame()
        {
            _down = new HashSet<string>(_held.Except(_heldThisFrame), StringComparer.OrdinalIgnoreCase);
            _heldThisFrame = new HashSet<string>(_held, StringComparer.OrdinalIgnoreCase);
        }

        public static float GetAxis(string axisName)
        {
            // An axis never set reads 0 here, where Unity raises an ArgumentException for an axis
            // that its input settings don't define.
            return _axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetButton(string buttonName)
        {
            // A button never held reads false here, without the error that Unity raises for a
            // button its input settings don't define.
            return _heldThisFrame.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return _down.Contains(buttonName);
        }

        public static bool GetKey(string name)
        {
            // Keys and buttons share one set of held names here, so GetKey("Jump") is true while
            // the button Jump is held; Unity keeps keys apart from the virtual buttons of its
            // input settings.
            return GetButton(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // A key matches by its KeyCode name, so the host presses Return by holding "Return"
            // with SetHeld.
            return GetButtonDown(key.ToString());
        }
    }

    /// <summary>
    /// Only five keys are defined, with Unity's numbers; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode
    {
        Return = 13,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    /// <summary>
    /// Assets by path, without regard to case: the prefabs the host registered, and blank
    /// placeholders named after the path for sprites and audio clips (no art or sound ships).
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string path, Func<GameObject> build)
        {
            _assets[path] = Engine.BuildAsset(build);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (!_assets.TryGetValue(path, out Object asset))
            {
                if (typeof(T) == typeof(Sprite))
                    asset = new Sprite { name = path };
                else if (typeof(T) == typeof(AudioClip))
                    asset = new AudioClip { name = path };
                else
                    return null;
                _assets[path] = asset;
            }
            return asset as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static Scene _active;

        /// <summary>
        /// Registers the code that builds a scene, standing in for the scene file.
        /// </summary>
        public static void Register(string sceneName, Action build)
        {
            _scenes[sceneName] = build;
        }

        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the scene.
        /// </summary>
        internal static void Load(string sceneName)
        {
            if (!_scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parent is null && !go.persistent)
                    Engine.DestroyNow(go);
            }
            _active.name = sceneName;
            Engine.Build(build);
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        /// <summary>
        /// True: there is no splash screen.
        /// </summary>
        public static bool isFinished
        {
            get { return true; }
        }
    }
}
