// How the host lays out a scene's objects, as the Unity editor would have: one object per script the
// game expects once in the scene (shared by every reference to its type), children for the leaf
// references (Transforms, sprites, texts, colliders) that nothing more specific fills, and the plain
// tuning values of the inspector, written as "field=value" text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SpiderWayHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Maps a type to the one component that every field of that type, or of a base of it,
        /// receives. One and MainScene register entries here, and Leaf looks here before anything
        /// else.
        /// </summary>
        static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
        /// <summary>
        /// Holds the components still waiting for Fill. Made appends game scripts, FillAll drains
        /// the list, and Prefab sets it aside while a prefab is built.
        /// </summary>
        static readonly List<Component> toFill = new List<Component>();

        /// <summary>Array sizes the code needs ("Type.field"); others get DefaultSize elements.</summary>
        static readonly Dictionary<string, int> sizes = new Dictionary<string, int>();
        /// <summary>
        /// Used when an empty array field has no sizes entry, or an entry of 0.
        /// </summary>
        const int DefaultSize = 3;

        /// <summary>Fields the host leaves alone (the game fills them itself).</summary>
        static readonly HashSet<string> leave = new HashSet<string>();

        /// <summary>Components that must sit on the same object as the script (it calls GetComponent for them).</summary>
        static readonly Dictionary<Type, Type[]> beside = new Dictionary<Type, Type[]>();

        /// <summary>
        /// Collects the beside entries of the type and of each base class up to MonoBehaviour, so
        /// one entry for a base covers all its subclasses. Duplicates do no harm, because callers
        /// add a companion only when GetComponent finds none.
        /// </summary>
        static Type[] Beside(Type t)
        {
            var list = new List<Type>();
            for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                if (beside.TryGetValue(b, out var more)) list.AddRange(more);
            return list.ToArray();
        }

        /// <summary>A scene object holding T (and what T needs beside it) at a world position, on a touch layer.</summary>
        static T Add<T>(string name, float x, float y, Layers layer = Layers.None, Transform parent = null) where T : Component
        {
            return (T)Add(typeof(T), name, x, y, layer, parent);
        }

        /// <summary>
        /// The new object gets its world position with the parent's z (0 without a parent).
        /// Layers.None takes the parent's layer, or 0 without a parent. Companions go on first, and
        /// the script itself is reused if it is already there. Every component passes through Made,
        /// which queues game scripts for filling.
        /// </summary>
        static Component Add(Type type, string name, float x, float y, Layers layer, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            go.transform.position = new Vector3(x, y, parent != null ? parent.position.z : 0);
            go.layer = layer == Layers.None ? (parent != null ? parent.gameObject.layer : 0) : Layer(layer);
            foreach (Type t in Beside(type)) if (go.GetComponent(t) == null) Made(go.AddComponent(t));
            return Made(go.GetComponent(type) ?? go.AddComponent(type));
        }

        /// <summary>The one object of its type in the scene: every field of that type points at it.</summary>
        static T One<T>(string name, float x = 0, float y = 0, Layers layer = Layers.None, Transform parent = null) where T : Component
        {
            // A later One of the same type replaces this registration, so only the last object is
            // shared.
            var c = Add<T>(name, x, y, layer, parent);
            shared[typeof(T)] = c;
            return c;
        }

        /// <summary>Fills every empty reference of the objects added so far (and of those it adds).</summary>
        static void FillAll()
        {
            // Indexed rather than foreach because Fill makes children whose scripts Made appends
            // to toFill during the loop. Those are filled in the same pass before the list is
            // cleared.
            for (int i = 0; i < toFill.Count; i++) Fill(toFill[i]);
            toFill.Clear();
        }

        /// <summary>
        /// Walks from the type up to the first class from Unity's own assembly and takes each
        /// level's declared fields once. A field qualifies if it is public or [SerializeField], and
        /// not [HideInInspector].
        /// </summary>
        static IEnumerable<FieldInfo> Inspector(Type t)
        {
            for (; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || Attribute.IsDefined(f, typeof(SerializeField))) && !Attribute.IsDefined(f, typeof(HideInInspector)))
                        yield return f;
        }

        /// <summary>
        /// Only Unity object references that are still empty are set, so anything assigned before
        /// FillAll stays. Plain values such as ints and floats are left to Set.
        /// </summary>
        static void Fill(Component owner)
        {
            foreach (var f in Inspector(owner.GetType()))
            {
                // Keys use the declaring class, so an entry such as Spider.web holds for every
                // subclass of Spider.
                if (leave.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
                Type t = f.FieldType;
                // For an array of Unity objects, a null or empty array is replaced by one of the
                // configured size; Counting.numbers, for example, gets 4 slots. An array that is
                // already assigned keeps its length.
                if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                {
                    var arr = (Array)f.GetValue(owner);
                    if (arr == null || arr.Length == 0)
                    {
                        sizes.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int n);
                        arr = Array.CreateInstance(t.GetElementType(), n == 0 ? DefaultSize : n);
                        f.SetValue(owner, arr);
                    }
                    // The `o && o` test uses Unity's bool conversion, so slots holding destroyed
                    // objects count as empty too. Each empty slot gets a leaf named after the
                    // field and its index, such as numbers0 to numbers3.
                    for (int i = 0; i < arr.Length; i++)
                        if (!(arr.GetValue(i) is Object o && o)) arr.SetValue(Leaf(owner, f.Name + i, t.GetElementType()), i);
                }
                else if (typeof(Object).IsAssignableFrom(t) && !(f.GetValue(owner) is Object o && o))
                    f.SetValue(owner, Leaf(owner, f.Name, t));
            }
        }

        /// <summary>
        /// Field types that can't be added as they stand get this concrete component instead.
        /// </summary>
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
        {
            { typeof(NSpriteBase), typeof(NSprite) }, { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Collider), typeof(BoxCollider) },
        };

        /// <summary>
        /// A name starting with "my" (in any case) means the owner's own object: its GameObject,
        /// its Transform, or a component already on it.
        /// </summary>
        static Object Leaf(Component owner, string name, Type t)
        {
            bool mine = name.StartsWith("my", StringComparison.OrdinalIgnoreCase);
            if (t == typeof(GameObject)) return mine ? owner.gameObject : Child(owner, name).gameObject;
            if (t == typeof(Transform)) return mine ? owner.transform : Child(owner, name);
            if (typeof(Component).IsAssignableFrom(t))
            {
                // A shared component wins over everything else, even for a "my" field.
                var one = shared.Where(p => t.IsAssignableFrom(p.Key)).Select(p => p.Value).FirstOrDefault();
                if (one != null) return one;
                bool besideIt = Beside(owner.GetType()).Any(b => t.IsAssignableFrom(b));
                // The owner's own component is taken only for a "my" field or a declared
                // companion, and never the owner itself.
                if ((mine || besideIt) && owner.GetComponent(t) is Component own && own != owner) return own;
                Type make = concrete.TryGetValue(t, out var c) ? c : t;
                // An abstract type with no concrete entry and no shared instance can't be made, so
                // loading stops here with the owner and the field named.
                if (make.IsAbstract) throw new InvalidOperationException("The scene has no " + t.Name + " for " + owner.GetType().Name + "." + name);
                // Otherwise the component is made on a new child named after the field, together
                // with its own companions.
                var go = Child(owner, name).gameObject;
                foreach (Type b in Beside(make)) if (go.GetComponent(b) == null) Made(go.AddComponent(b));
                return Made(go.GetComponent(make) ?? go.AddComponent(make));
            }
            // Assets get blank ones: a new material, a 1x1 texture or an empty text asset. Any
            // other type returns null, and the field stays empty.
            if (t == typeof(Material)) return new Material();
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(1, 1);
            if (t == typeof(TextAsset)) return new TextAsset { name = name, text = "" };
            return null;
        }

        /// <summary>A component just added: game scripts get filled; blank art gets the frames the editor would have cut.</summary>
        static Component Made(Component c)
        {
            // Only scripts from outside Unity's assembly are queued, and each one only once.
            if (c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly && !toFill.Contains(c)) toFill.Add(c);
            // These are eight equal columns of the texture: frame i spans x from i/8 to (i+1)/8 at
            // full height, so frame 3 runs from 0.375 to 0.5.
            var rects = Enumerable.Range(0, 8).Select(i => new Rect(i / 8f, 0, 1 / 8f, 1)).ToArray();
            // Frames are set only where none exist, so frames given explicitly are kept.
            if (c is FSprite f && f.FrameRects == null) { f.FrameRects = rects; f.framesGUID = new string[8]; }
            // An animated sprite without animations gets six, each at 12 FPS, played once, over
            // the same eight frames.
            if (c is ASprite a && a.Animations == null)
                a.Animations = Enumerable.Range(0, 6).Select(i => new AnimFrame { FPS = 12, PlayCount = 1, framesGUID = new string[8], FrameRect = rects }).ToArray();
            // A newly added box has Unity's unit size, which becomes 80 by 80 by 20. A box that
            // was already resized keeps its size.
            if (c is BoxCollider box && box.size == Vector3.one) box.size = new Vector3(80, 80, 20);
            return c;
        }

        static Transform Child(Component owner, string name)
        {
            // The child takes the owner's layer and sits at the owner's origin.
            var go = new GameObject(name) { layer = owner.gameObject.layer };
            go.transform.parent = owner.transform;
            go.transform.localPosition = Vector3.zero;
            return go.transform;
        }

        // ------------------------------------------------------------ inspector values

        /// <summary>Sets the inspector values written as "field=value ..." (arrays a|b|c, vectors x,y[,z], colours r,g,b[,a]).</summary>
        static T Set<T>(T target, string values)
        {
            // Pairs are split on whitespace, so a value can't contain a space; MainScene writes
            // underscores and replaces them afterwards. Pairs are applied left to right, so a
            // field that is named twice ends with its last value.
            foreach (string pair in values.Split(new[] { ' ', '\n', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A pair without '=' gives -1 here, and Substring then throws.
                int eq = pair.IndexOf('=');
                string name = pair.Substring(0, eq), value = pair.Substring(eq + 1);
                // The declared type T is searched first, then the object's runtime type, so a
                // field of a subclass passed as its base is still found.
                var f = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // An unknown field name throws instead of being skipped.
                if (f == null) throw new ArgumentException(typeof(T).Name + " has no field " + name);
                f.SetValue(target, Parse(f.FieldType, value));
            }
            return target;
        }

        static object Parse(Type t, string s)
        {
            // Arrays split on '|' and drop empty parts, so "x=" yields an empty array and
            // "minimumItem=1" a one-element array.
            if (t.IsArray) return ToArray(t.GetElementType(), s.Split('|').Where(x => x.Length > 0).Select(x => Parse(t.GetElementType(), x)));
            // Numbers are split on commas and read with the invariant culture, so decimals use a
            // point whatever the machine's culture is. Strings, bools and enums skip this step.
            float[] n = t == typeof(string) || t == typeof(bool) || t.IsEnum ? null : s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (t == typeof(string)) return s;
            // bool.Parse ignores case, so the True and False that bool.ToString writes are
            // accepted.
            if (t == typeof(bool)) return bool.Parse(s);
            // An enum value must match a member name exactly.
            if (t.IsEnum) return Enum.Parse(t, s);
            // Truncates toward zero, so 2.7 becomes 2.
            if (t == typeof(int)) return (int)n[0];
            if (t == typeof(float)) return n[0];
            if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            // A missing alpha is 1, so "0.5,1,0.5" is an opaque colour.
            if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            throw new ArgumentException("no inspector value of type " + t.Name);
        }

        /// <summary>
        /// Builds an array of the real element type, since a field typed float[] or Color[] can't
        /// hold the object[] the parsed items arrive in.
        /// </summary>
        static Array ToArray(Type element, IEnumerable<object> items)
        {
            var list = items.ToList();
            var arr = Array.CreateInstance(element, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return arr;
        }
    }
}
