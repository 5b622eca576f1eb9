// The host's player: what the Unity player does for the game, and no more. A new Game is a fresh start
// of the app (engine and static state reset, PlayerPrefs read from the prefs file); the scenes the game
// loads are built by Scenes.cs; frames run on request; the player's typed commands become mouse input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace SpiderWayHost
{
    public class Game
    {
        /// <summary>
        /// Filled by the first Game of the process and kept for every later one, so all later
        /// starts go back to the values seen at that first start.
        /// </summary>
        static Dictionary<FieldInfo, object> statics;
        readonly string prefsFile;

        public Game(string prefsFile = null)
        {
            // A fresh app start: the engine is reset, then the static fields are restored. The
            // first Game only records the statics, so it has to be built before any game code has
            // changed one.
            Engine.Reset();
            RestoreStatics();
            this.prefsFile = prefsFile;
            if (prefsFile != null) PlayerPrefs.Load(prefsFile);
            Engine.SceneLoader = Scenes.Load;
        }

        /// <summary>Opens the first scene, as the player does at launch, and runs its first frame.</summary>
        public void Start()
        {
            Application.LoadLevel("loading");
            Engine.Step();
        }

        /// <summary>The app is closed: Unity writes PlayerPrefs out.</summary>
        public void Quit()
        {
            if (prefsFile != null) PlayerPrefs.Save();
        }

        /// <summary>Runs one typed command; answers what it prints, or null for quit.</summary>
        public string Do(string line)
        {
            // A command word and its arguments, split on runs of spaces; a blank line answers ""
            // and runs no frame.
            string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return "";
            // Everything after the command word, with its inner spaces kept, so "tap Level 1"
            // looks for an object named "Level 1".
            string rest = line.Trim().Substring(p[0].Length).Trim();
            switch (p[0])
            {
                case "tap":
                    // Exactly two numbers are read as a screen point, so an object whose name is
                    // two numbers cannot be tapped by name.
                    if (p.Length == 3 && Number(p[1], out float x) && Number(p[2], out float y)) { Tap(new Vector2(x, y)); return ""; }
                    var target = Find(rest);
                    if (target == null) return "Nothing named '" + rest + "' can be touched now.";
                    Tap(target);
                    return "";
                case "drag":
                    if (p.Length == 5 && Number(p[1], out float x1) && Number(p[2], out float y1) && Number(p[3], out float x2) && Number(p[4], out float y2))
                    {
                        Drag(new Vector2(x1, y1), new Vector2(x2, y2));
                        return "";
                    }
                    return "drag X1 Y1 X2 Y2 (screen pixels)";
                case "hold":
                    // The last word must be the seconds. Exactly four words with two numbers
                    // before the seconds are a point; otherwise the words between are the name.
                    if (p.Length >= 3 && Number(p[p.Length - 1], out float held))
                    {
                        if (p.Length == 4 && Number(p[1], out float hx) && Number(p[2], out float hy)) { Hold(new Vector2(hx, hy), held); return ""; }
                        string holdName = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
                        var holdTarget = Find(holdName);
                        if (holdTarget == null) return "Nothing named '" + holdName + "' can be touched now.";
                        Hold(ScreenPoint(holdTarget), held);
                        return "";
                    }
                    return "hold NAME SECONDS | hold X Y SECONDS";
                case "wait":
                    if (p.Length == 2 && Number(p[1], out float s)) { Wait(s); return ""; }
                    return "wait SECONDS";
                case "type":
                    GUI.Type(rest);
                    Engine.Step();
                    return "";
                case "look":
                    return Look();
                case "pause":
                case "resume":
                    // Unity sends OnApplicationPause with true when the app leaves and false when
                    // it returns. The frame after it lets the handlers' changes show.
                    Engine.Broadcast("OnApplicationPause", p[0] == "pause");
                    Engine.Step();
                    return "";
                case "quit":
                    // Quit is not called here: a null tells the caller to stop, and the caller
                    // decides about saving.
                    return null;
            }
            return "Unknown command '" + p[0] + "'.";
        }

        /// <summary>
        /// Invariant culture, so "0.5" reads the same on any machine locale; the Float style allows
        /// a sign and an exponent.
        /// </summary>
        static bool Number(string s, out float v) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v); }

        public void Wait(float seconds) { Engine.Run(seconds); }

        /// <summary>Press and release at a screen point (pixels, origin bottom left).</summary>
        public void Tap(Vector2 screen)
        {
            // Press and release each get their own frame, so scripts that poll the mouse see one
            // frame with the button down and then one with it up.
            Input.SetMouse(screen, true);
            Engine.Step();
            Input.SetMouse(screen, false);
            Engine.Step();
        }

        public void Tap(GameObject target) { Tap(ScreenPoint(target)); }
        public void Tap(string name)
        {
            var target = Find(name);
            if (target == null) throw new ArgumentException("Nothing named '" + name + "' can be touched now.");
            Tap(target);
        }

        /// <summary>Press at a screen point, keep the finger there for that many seconds, release.</summary>
        public void Hold(Vector2 screen, float seconds)
        {
            Input.SetMouse(screen, true);
            Engine.Run(seconds);
            Input.SetMouse(screen, false);
            Engine.Step();
        }

        /// <summary>Press at a, move there to b over some frames, release at b.</summary>
        public void Drag(Vector2 a, Vector2 b, int frames = 12)
        {
            // One frame pressed at a, then steps 1..frames reaching b exactly at the last one
            // (Lerp at 1), then release at b. With 12 frames each step covers a twelfth of the
            // way; with 0 frames the finger jumps from a to b on release.
            Input.SetMouse(a, true);
            Engine.Step();
            for (int i = 1; i <= frames; i++)
            {
                Input.SetMouse(Vector2.Lerp(a, b, (float)i / frames), true);
                Engine.Step();
            }
            Input.SetMouse(b, false);
            Engine.Step();
        }

        public static Vector2 ScreenPoint(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
        /// <summary>
        /// The collider's centre is preferred, because that is what a touch has to hit, and the
        /// transform can sit elsewhere.
        /// </summary>
        public static Vector2 ScreenPoint(GameObject go) { return ScreenPoint(go.collider != null ? go.collider.bounds.center : go.transform.position); }

        /// <summary>The touchable object of that name on the screen: active, with an enabled collider, on a touch layer that is on if there is one.</summary>
        public static GameObject Find(string name)
        {
            Rect view = View();
            // Names must match exactly, and the collider's centre must be on the screen.
            var all = Touchables().Where(g => g.name == name && InView(view, g.collider.bounds.center, 0)).ToList();
            // Prefers an object on a touch layer. Otherwise it returns any match, and null if
            // there is none.
            return all.FirstOrDefault(OnTouchLayer) ?? all.FirstOrDefault();
        }

        static IEnumerable<GameObject> Touchables()
        {
            // A GameObject with several enabled colliders would come once per collider; Distinct
            // keeps one.
            return UnityEngine.Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
                .Where(c => c.enabled && c.gameObject.active).Select(c => c.gameObject).Distinct();
        }

        static bool OnTouchLayer(GameObject g)
        {
            // Culling is a layer mask: layer 8 is on when bit 256 is set. Without a FingerManager
            // every layer counts.
            return FingerManager.main == null || (FingerManager.main.Culling.value & (1 << g.layer)) != 0;
        }

        static Rect View()
        {
            var cam = Camera.main;
            // The world rectangle between the screen's bottom left (0,0) and top right (width,
            // height) corners.
            Vector3 lo = cam.ScreenToWorldPoint(Vector3.zero), hi = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            return new Rect(lo.x, lo.y, hi.x - lo.x, hi.y - lo.y);
        }

        static bool InView(Rect view, Vector3 p, float margin)
        {
            // The edges count as inside; the margin widens all four sides alike.
            return p.x >= view.xMin - margin && p.x <= view.xMax + margin && p.y >= view.yMin - margin && p.y <= view.yMax + margin;
        }

        /// <summary>What the screen shows: where the camera is, the touch layers that are on, the objects a tap reaches, the texts.</summary>
        public string Look()
        {
            var sb = new StringBuilder();
            var cam = Camera.main;
            Rect view = View();
            sb.AppendLine("camera " + (Vector2)cam.transform.position + ", showing " + Mathf.RoundToInt(view.width) + "x" + Mathf.RoundToInt(view.height));
            if (FingerManager.main != null)
            {
                int mask = FingerManager.main.Culling;
                // Layers without a name are left out, even when their bit is on.
                sb.AppendLine("touch layers: " + string.Join(", ", Enumerable.Range(0, 32).Where(i => (mask & (1 << i)) != 0 && LayerMask.LayerToName(i) != "").Select(LayerMask.LayerToName)));
            }
            var touchable = Touchables().Where(g => OnTouchLayer(g) && InView(view, g.collider.bounds.center, 0)).Select(g => g.name).Distinct();
            sb.AppendLine("touchable: " + string.Join(", ", touchable));
            // A text counts only when it would be seen: its object is active, its text is not
            // empty, its renderer (if it has one) is enabled, its x scale is not zero, and it is
            // on the screen. Line breaks become spaces, so each text stays on one line.
            var texts = UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>()
                .Where(t => t.gameObject.active && !string.IsNullOrEmpty(t.text) && (t.renderer == null || t.renderer.enabled) && t.transform.lossyScale.x != 0 && InView(view, t.transform.position, 0))
                .Select(t => "\"" + t.text.Replace("\n", " ") + "\"");
            sb.Append("texts: " + string.Join(", ", texts));
            return sb.ToString();
        }

        // A fresh app start: every static field of the game and its plugins gets the value it had at the first start.
        static void RestoreStatics()
        {
            // Types in the UnityEngine namespace are left out, and so are open generic types,
            // whose static fields cannot be read. Consts and readonly fields are never set.
            var fields = new[] { typeof(SharedManager).Assembly, typeof(MiniJSON).Assembly }
                .SelectMany(a => a.GetTypes())
                .Where(t => t.Namespace != "UnityEngine" && !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            if (statics == null)
            {
                statics = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
                return;
            }
            // The recorded values are copied again on each restore, so a run never changes the
            // record itself.
            foreach (var pair in statics) pair.Key.SetValue(null, Copy(pair.Value));
        }

        // Arrays, lists and dictionaries are copied, so that what a run adds to them does not reach the next start.
        static object Copy(object v) { return v is Array a ? a.Clone() : v is IList || v is IDictionary ? Activator.CreateInstance(v.GetType(), v) : v; }
    }
}
