// Stand-in of the Unity engine's player loop (not Unity's code). The host registers its scenes, loads one
// and calls Frame() once a frame: starts, physics, Update, invokes and coroutines, drag messages,
// destroys, scene load, then time moves on by 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Call { public MonoBehaviour owner; public string method; public float at, repeat; }
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float at; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Call> invokes = new List<Call>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;
        /// <summary>While a scene is built or a copy is made, nothing wakes.</summary>
        static bool loading;
        internal static string scene, pending;

        /// <summary>
        /// Time moves by exactly 1/60 s each frame, unlike Unity, where it follows the real frame
        /// time; Due allows 1e-4 s of float error, so a delay of 0.5 s falls due on frame 30.
        /// </summary>
        internal static float time => frame / 60f;
        static bool Due(float at) => time + 1e-4f >= at;

        /// <summary>The host's function that builds the named scene, as the engine would load it from its file.</summary>
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>Every object goes (with OnDisable), then the scene is built and its active objects wake.</summary>
        public static void Load(string sceneName)
        {
            foreach (var g in objects.Where(g => g.transform.parent is null).ToList()) Remove(g);
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            scene = sceneName;
            loading = true;
            scenes[sceneName]();
            loading = false;
            foreach (var g in objects.Where(g => g.transform.parent is null && g.activeSelf).ToList()) Activate(g, true);
        }

        public static void Frame()
        {
            foreach (var b in Behaviours().Where(b => b.awoken && !b.started))
                if (Alive(b)) { b.started = true; Send(b, "Start"); }
            Physics();
            foreach (var b in Behaviours()) if (b.started && Alive(b)) Send(b, "Update");
            foreach (var c in invokes.ToArray())
            {
                if (!invokes.Contains(c) || !Due(c.at)) continue;
                if (c.repeat > 0) c.at += c.repeat; else invokes.Remove(c);
                if (c.owner) Send(c.owner, c.method);
            }
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frame && Due(r.at)) Step(r);
            }
            // OnMouseDrag goes to every started behaviour while the button is held, unlike Unity,
            // which sends it only to the object whose collider the press began on.
            if (Input.mouseHeld)
                foreach (var b in Behaviours()) if (b.started && Alive(b)) Send(b, "OnMouseDrag");
            foreach (var d in destroys.Where(d => Due(d.at)).ToList())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
            if (pending != null)
            {
                var next = pending;
                pending = null;
                Load(next);
            }
            Input.EndFrame();
            frame++;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);
        static List<Behaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<Behaviour>().ToList();
        static bool Alive(Behaviour b) => b && b.enabled && b.go.activeInHierarchy;

        internal static IEnumerable<GameObject> Tree(GameObject g, bool all)
        {
            yield return g;
            foreach (var t in g.transform.children.ToArray())
                if (all || t.gameObject.activeSelf)
                    foreach (var x in Tree(t.gameObject, all)) yield return x;
        }

        /// <summary>Calls the named method, public or not, when the behaviour's class has one; a throw is logged, as Unity does.</summary>
        internal static void Send(Component c, string method, object arg = null)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, method), out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method);
                methods[(type, method)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(type.Name + "." + method + ": " + e.InnerException); }
        }

        internal static Component Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            if (c is Behaviour b && g.activeInHierarchy) Wake(b);
            return c;
        }

        static void Wake(Behaviour b)
        {
            if (loading) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.go.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>The object has just become active in the hierarchy (on) or stopped being so.</summary>
        internal static void Activate(GameObject g, bool on)
        {
            if (loading) return;
            foreach (var b in g.components.OfType<Behaviour>().ToArray())
            {
                if (g.activeInHierarchy != on || b.destroyed) continue;
                if (on) Wake(b);
                else if (b.awoken && b.enabled) Send(b, "OnDisable");
            }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) Activate(t.gameObject, on);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add((obj, time + t));
        }

        /// <summary>
        /// Nothing here sends OnDestroy, unlike Unity, which sends it to destroyed behaviours, also
        /// when their scene is unloaded.
        /// </summary>
        static void Remove(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) Activate(g, false);
                foreach (var x in Tree(g, true).ToList())
                {
                    x.destroyed = true;
                    x.components.ForEach(c => c.destroyed = true);
                    objects.Remove(x);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken && b.enabled && c.go.activeInHierarchy) Send(b, "OnDisable");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            invokes.Add(new Call { owner = owner, method = method, at = time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(c => ReferenceEquals(c.owner, owner) && c.method == method);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        /// <summary>Runs the routine to its next yield: WaitForSeconds resumes it after that much time, anything else next frame.</summary>
        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(r.owner.GetType().Name + " coroutine: " + e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            r.at = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        /// <summary>Boxes of size times scale, without rotation; two that start to overlap both get the enter message.</summary>
        static void Physics()
        {
            // Only enter messages are sent, none for stay or exit, and no Rigidbody2D is needed,
            // unlike Unity, where at least one of the two colliders needs one and Stay and Exit
            // messages follow.
            var all = Live().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var a = all[i];
                    var b = all[j];
                    if (a.go == b.go || !Overlap(a, b) || !now.Add((a, b)) || touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Message(a, "OnTriggerEnter2D", b);
                        Message(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Message(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                        Message(b, "OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 p = a.transform.position, q = b.transform.position, s = a.transform.localScale, r = b.transform.localScale;
            return Math.Abs(p.x - q.x) * 2 < a.size.x * s.x + b.size.x * r.x && Math.Abs(p.y - q.y) * 2 < a.size.y * s.y + b.size.y * r.y;
        }

        static void Message(Collider2D to, string method, object arg)
        {
            if (!to || !to.go.activeInHierarchy) return;
            foreach (var b in to.go.components.OfType<Behaviour>().ToArray()) Send(b, method, arg);
        }

        /// <summary>A copy of the object and its children: new components with the serialized fields copied,
        /// references into the original hierarchy pointing into the copy.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool was = loading;
            loading = true;
            var copy = Copy(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            loading = was;
            copy.transform.parent = parent;
            if (position.HasValue) copy.transform.position = position.Value;
            if (copy.activeInHierarchy) Activate(copy, true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, unlike Unity, which adds "(Clone)" to the name of
            // the copied root.
            var g = new GameObject(source.name) { tag = source.tag };
            g.SetActive(source.activeSelf);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localScale = source.transform.localScale;
            g.transform.eulerAngles = source.transform.eulerAngles;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = Attach(g, (Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var t in source.transform.children) Copy(t.gameObject, map).transform.parent = g.transform;
            return g;
        }

        /// <summary>Scripts' public and [SerializeField] fields, and every field of the engine's own components.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (!(value is Array a)) return value;
            a = (Array)a.Clone();
            for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
            return a;
        }
    }
}
