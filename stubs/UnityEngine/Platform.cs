// Stand-in for the Unity 3.x engine (UnityEngine): time, input (set by the host each frame), screen,
// application (platform Android; URLs and scene loads go to the log and the host), device info,
// PlayerPrefs (in memory, the host may load/save a file), Debug, the Android Java bridge (every
// call is logged and answers a default value: the Java side is a device that is not here, but for the
// sign-in stand-ins of Swarm and Facebook below), GUI
// (buttons answer a click in their rect) and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's static platform classes for a host that drives the frames. Time and Input
    /// change only when Advance and BeginFrame run, so a mouse set by SetMouse shows up in the next
    /// frame. PlayerPrefs keep their values in memory and in a tab-separated file, and GUI controls
    /// draw nothing.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class Input
    {
        static Vector3 mouse, pendingMouse;
        static bool held, pendingHeld, down, up;
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only the left button exists here, so any other button always reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>
        /// Always empty here, even though Unity on Android reports the fingers on the screen; the
        /// mouse stands in for a touch.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
        /// <summary>
        /// Always 0 here, while Unity reads the named axis from its input settings.
        /// </summary>
        public static float GetAxis(string axis) { return 0f; }
        public static string inputString { get; internal set; } = "";

        /// <summary>The host's mouse for the next frame: where it is and whether the button is held.</summary>
        public static void SetMouse(Vector2 screenPosition, bool pressed) { pendingMouse = screenPosition; pendingHeld = pressed; }
        internal static void BeginFrame()
        {
            down = pendingHeld && !held;
            up = !pendingHeld && held;
            held = pendingHeld;
            mouse = pendingMouse;
        }
        internal static void Reset() { mouse = pendingMouse = Vector3.zero; held = pendingHeld = down = up = false; inputString = ""; acceleration = new Vector3(0, 0, -1); }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        internal static void Reset() { width = 960; height = 640; orientation = ScreenOrientation.LandscapeLeft; }
        static Screen() { Reset(); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get; private set; } = "";
        public static bool isLoadingLevel { get; private set; }

        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }

        public static void LoadLevel(string name)
        {
            Engine.UnloadScene();
            Load(name, false);
        }
        public static void LoadLevelAdditive(string name) { Load(name, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            var op = new AsyncOperation();
            // The level is built at once and the operation is already done when returned, while
            // Unity loads it over later frames.
            Load(name, true);
            op.isDone = true;
            return op;
        }
        static void Load(string name, bool additive)
        {
            isLoadingLevel = true;
            if (!additive) loadedLevelName = name;
            if (Engine.SceneLoader != null) Engine.SceneLoader(name, additive);
            else Debug.LogError("Level '" + name + "' couldn't be loaded: no host builds it.");
            isLoadingLevel = false;
        }
        internal static void Reset() { loadedLevelName = ""; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "SpiderWay Host"; } }
        public static string deviceUniqueIdentifier { get { return "0000-host"; } }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        /// <summary>Writes the values to the file the host loaded them from (Unity saves on quit).</summary>
        public static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        /// <summary>The host's player: reads the saved values of an earlier run from this file; Save writes them back.</summary>
        public static void Load(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var p = line.Split('\t');
                if (p.Length < 3) continue;
                values[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Print(message); }
        public static void LogWarning(object message) { Print(message); }
        public static void LogWarning(object message, Object context) { Print(message); }
        public static void LogError(object message) { Print(message); }
        public static void LogError(object message, Object context) { Print(message); }
        /// <summary>
        /// Warnings and errors are printed like plain logs here, with no level or stack trace, and
        /// any context object is dropped.
        /// </summary>
        static void Print(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Engine.Log.Add(line);
            Engine.Output?.Invoke(line);
        }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; Record("new " + className, args); }
        protected static void Record(string call, object[] args)
        {
            Debug.Log("[Java] " + call + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is string ? "\"" + a + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }
        public void Call(string method, params object[] args) { Record(className + "." + method, args); SignIn(method, args); }
        public T Call<T>(string method, params object[] args) { Record(className + "." + method, args); return SignIn(method, args) is T answer ? answer : default(T); }
        public void CallStatic(string method, params object[] args) { Record(className + "." + method, args); }
        /// <summary>
        /// Does nothing here; Unity releases the Java object's reference.
        /// </summary>
        public void Dispose() { }

        // The Java side of the two Galvelio sign-in agents, a stand-in (Swarm and Facebook are not here): Swarm is enabled
        // once initSwarm was called and logged in once its dashboard was shown; Facebook answers OpenSession with
        // SessionOpened and ShareStory with Succeeded through the agent's own Droid_FacebookAgentEvent message to the
        // object named in initFacebookAgent, and its session is open after that. Every other call answers nothing.
        readonly HashSet<string> called = new HashSet<string>();
        string receiver;
        object SignIn(string method, object[] args)
        {
            switch (className + "." + method)
            {
                case "com.galvelio.SwarmAgent.isEnabled": return called.Contains("initSwarm");
                case "com.galvelio.SwarmAgent.isLoggedIn": return called.Contains("ShowDashboard");
                case "com.galvelio.FacebookAgent.isSessionOpen": return called.Contains("OpenSession");
                case "com.galvelio.FacebookAgent.initFacebookAgent": receiver = (string)args[1]; break;
                case "com.galvelio.FacebookAgent.OpenSession": called.Add(method); Answer(args[0], 1); break;
                case "com.galvelio.FacebookAgent.ShareStory": Answer(args[0], 4); break;
            }
            called.Add(method);
            return null;
        }
        void Answer(object handle, int eventId)
        {
            GameObject.Find(receiver).SendMessage("Droid_FacebookAgentEvent", "{\"ID\":" + eventId + ",\"HandleID\":" + handle + "}");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class GUI
    {
        static bool click;
        static Vector2 guiMouse;
        static string typed = "";
        public static bool enabled = true;

        /// <summary>Keyboard text the host typed; the next GUI.TextField takes it.</summary>
        public static void Type(string text) { typed += text; }
        internal static void BeginFrame()
        {
            click = Input.GetMouseButtonUp(0);
            guiMouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        }
        internal static void EndFrame() { }
        internal static void Reset() { typed = ""; click = false; }
        static bool Clicked(Rect r) { return enabled && click && r.Contains(guiMouse); }

        /// <summary>
        /// Nothing is drawn, and any mouse release inside the rect in that frame counts as a click,
        /// wherever the press began; Unity also requires the press to start on the button.
        /// </summary>
        public static bool Button(Rect position, string text) { return Clicked(position); }
        public static bool Toggle(Rect position, bool value, string text) { return Clicked(position) ? !value : value; }
        /// <summary>
        /// Appends all text typed since the last call whatever the rect, while Unity edits only the
        /// field that has keyboard focus.
        /// </summary>
        public static string TextField(Rect position, string text)
        {
            string s = (text ?? "") + typed;
            typed = "";
            return s;
        }
    }

    // ---------------------------------------------------------------- attributes

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
