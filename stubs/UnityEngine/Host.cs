/*
 * Stand-in for the Unity host program: the one world of objects, the frame loop (Start, Update,
 * coroutines, deferred destroys, end-of-frame coroutines), the registry of prefabs that Resources
 * serves, Instantiate's clone with references remapped, a helper that fills a component's missing
 * public fields with blank placeholders (scenes and prefab files are not rebuilt), and the console
 * that delivers taps as `Type.Method [argument]` commands. The editor, renderer, physics and input
 * devices are not rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Simulates Unity's engine loop over one static world. GameObjects and their behaviours are
    /// kept in lists, and lifecycle messages are found by reflection and invoked by name. Step
    /// advances time, sends Start and Update, resumes coroutines according to what they last
    /// yielded, then applies deferred destroys. Coroutines are Routine records that Advance drives
    /// to each yield, with nested ones run as child routines. Clone copies a prefab's tree with a
    /// map from originals to copies, and Remap uses that map so inner references point into the
    /// clone. Fill gives empty public fields blank placeholders, and Run feeds console lines to
    /// Execute between real-time frames.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Every error logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => o.InScene).ToList(); }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (methods.TryGetValue((type, name), out method))
                return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly);
            return methods[(type, name)] = method;
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = FindMethod(behaviour.GetType(), message);
            if (method != null && method.GetParameters().Length == args.Length)
                Call(behaviour, method, args);
        }

        /// <summary>Calls a message or a tap's handler; one that returns an IEnumerator runs as a coroutine.</summary>
        static void Call(MonoBehaviour behaviour, MethodInfo method, object[] args)
        {
            try
            {
                if (method.Invoke(behaviour, args) is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            var list = root.components.OfType<MonoBehaviour>().ToList();
            foreach (Transform child in root.transform.children.ToList())
                list.AddRange(Behaviours(child.gameObject));
            return list;
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject go in Tree(child.gameObject))
                    yield return go;
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.go.InScene && b.go.activeInHierarchy; }

        #region Lifecycle
        internal static void Attached(Component component)
        {
            if (component is MonoBehaviour behaviour && Live(behaviour))
                Enter(behaviour);
        }

        static void Enter(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed)
                Send(behaviour, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono && Live(mono))
            {
                if (mono.enabled)
                    Enter(mono);
                else
                    Send(mono, "OnDisable");
            }
        }

        /// <summary>
        /// Applies a change of activity or parent, then sends Awake/OnEnable to what became live and
        /// OnDisable to what stopped being live; a behaviour whose object goes inactive loses its
        /// coroutines.
        /// </summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            var before = Behaviours(root).ToDictionary(b => b, Live);
            change();
            foreach (var pair in before)
            {
                bool live = Live(pair.Key);
                if (live && !pair.Value)
                    Enter(pair.Key);
                else if (!live && pair.Value)
                {
                    if (pair.Key.enabled)
                        Send(pair.Key, "OnDisable");
                    StopRoutines(pair.Key, r => true);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!doomed.Contains(obj))
                doomed.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            // A Transform passed to Destroy is silently skipped in this stub, unlike Unity, which
            // logs an error and keeps it.
            if (obj is Transform)
                return;
            if (obj is Component component)
            {
                if (component is MonoBehaviour mono)
                    Leave(mono);
                component.destroyed = true;
                component.go.components.Remove(component);
                return;
            }
            if (obj is GameObject go)
            {
                foreach (MonoBehaviour behaviour in Behaviours(go))
                    Leave(behaviour);
                foreach (GameObject part in Tree(go).ToList())
                {
                    part.destroyed = true;
                    foreach (Component c in part.components)
                        c.destroyed = true;
                    objects.Remove(part);
                }
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                return;
            }
            obj.destroyed = true;
        }

        static void Leave(MonoBehaviour behaviour)
        {
            if (Live(behaviour))
            {
                if (behaviour.enabled)
                    Send(behaviour, "OnDisable");
                Send(behaviour, "OnDestroy");
            }
            StopRoutines(behaviour, r => true);
        }
        #endregion

        #region Frames
        /// <summary>
        /// Runs one frame of the given length: Start for behaviours new to the scene, Update for the
        /// active enabled ones, the coroutines whose wait is over, the deferred destroys, then the
        /// coroutines waiting for the end of the frame.
        /// </summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.frameCount++;

            var behaviours = SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.enabled && Live(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // Only Start and Update are sent here; this stub never sends LateUpdate or
            // FixedUpdate, which Unity calls after each Update pass and on each physics step.
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.enabled && Live(behaviour))
                    Send(behaviour, "Update");
            }

            foreach (Routine routine in routines.Where(r => !r.endOfFrame).ToList())
            {
                if (!routine.done && routine.Ready())
                    Advance(routine);
            }

            foreach (Object obj in doomed.ToList())
                DestroyNow(obj);
            doomed.Clear();

            foreach (Routine routine in routines.Where(r => r.endOfFrame).ToList())
            {
                if (!routine.done)
                {
                    routine.endOfFrame = false;
                    Advance(routine);
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationPause to every live behaviour, as the device does when the app goes to
        /// the background or comes back.
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (GameObject go in SceneObjects().Where(o => o.activeInHierarchy))
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                    if (behaviour.enabled)
                        Send(behaviour, "OnApplicationPause", paused);
        }

        /// <summary>Destroys every object and forgets prefabs, tweens, ads and errors: a fresh world.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            prefabs.Clear();
            Errors.Clear();
            LeanTween.ResetAll();
            RewardBasedVideoAd.ResetAll();
            Time.time = 0;
            Time.frameCount = 0;
        }
        #endregion

        #region Coroutines
        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public Coroutine handle;
            public bool done, running, stopped, endOfFrame;
            public float resumeAt = float.NegativeInfinity;
            public Routine child;
            public WWW www;

            public bool Ready()
            {
                if (child != null)
                    return child.done;
                if (www != null)
                    return www.isDone;
                return Time.time >= resumeAt - 1e-5f;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (!Live(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var routine = new Routine { owner = owner, body = body, name = name };
            routine.handle = new Coroutine { routine = routine };
            routines.Add(routine);
            Advance(routine);
            return routine.handle;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Routine, bool> which)
        {
            foreach (Routine routine in routines.Where(r => r.owner == (object)owner && which(r)).ToList())
                Stop(routine);
        }

        static void Stop(Routine routine)
        {
            routine.stopped = true;
            if (routine.child != null)
                Stop(routine.child);
            if (!routine.running)
                Finish(routine);
        }

        static void Finish(Routine routine)
        {
            routine.done = true;
            routines.Remove(routine);
        }

        /// <summary>
        /// Runs the routine up to its next yield and records what it waits for. A nested routine
        /// runs at once, and the parent goes on in the same pass when the nested one is already done.
        /// </summary>
        static void Advance(Routine routine)
        {
            while (true)
            {
                if (routine.stopped || !Live(routine.owner))
                {
                    Finish(routine);
                    return;
                }
                routine.child = null;
                routine.www = null;
                routine.resumeAt = float.NegativeInfinity;
                bool more;
                routine.running = true;
                try
                {
                    more = routine.body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                routine.running = false;
                if (!more || routine.stopped)
                {
                    Finish(routine);
                    return;
                }
                object current = routine.body.Current;
                if (current is WaitForSeconds wait)
                    routine.resumeAt = Time.time + wait.seconds;
                else if (current is WaitForEndOfFrame)
                    routine.endOfFrame = true;
                else if (current is WWW www)
                    routine.www = www;
                else if (current is Coroutine coroutine && coroutine.routine != null)
                    routine.child = coroutine.routine;
                else if (current is IEnumerator nested)
                {
                    var child = new Routine { owner = routine.owner, body = nested };
                    child.handle = new Coroutine { routine = child };
                    routines.Add(child);
                    routine.child = child;
                    Advance(child);
                }
                if (routine.child != null && routine.child.done)
                    continue;
                return;
            }
        }
        #endregion

        #region Prefabs
        /// <summary>
        /// Makes the given object a prefab served by Resources.Load(path): a template outside the
        /// scene, with everything parented under it.
        /// </summary>
        public static GameObject RegisterPrefab(string path, GameObject root)
        {
            root.isAsset = true;
            prefabs[path] = root;
            return root;
        }

        internal static Object Prefab(string path)
        {
            Object prefab;
            return prefabs.TryGetValue(path, out prefab) && prefab ? prefab : null;
        }

        /// <summary>
        /// Clones the object's GameObject with its children and components. References to objects
        /// inside the clone point at their copies, as do a scroll rect's listeners; delegates and
        /// non-public fields of game scripts are not copied, as Unity copies only serialized fields.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            ChangeHierarchy(copy, () =>
            {
                copy.isAsset = false;
                if (parent != null)
                    copy.transform.Reparent(parent);
            });
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { isAsset = true };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.go = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.isAsset = false;
                childCopy.transform.Reparent(copy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo field in type.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    if (!engine && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return obj != null && map.TryGetValue(obj, out Object copy) ? copy : value;
            if (value is ScrollRect.ScrollRectEvent scrollEvent)
            {
                var copy = new ScrollRect.ScrollRectEvent();
                foreach (Action call in scrollEvent.listeners)
                    copy.AddListener(call.Target is Object target && map.ContainsKey(target)
                        ? (Action)Delegate.CreateDelegate(typeof(Action), map[target], call.Method) : call);
                return copy;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
        #endregion

        #region Placeholders
        static bool Fillable(Type type)
        {
            return type == typeof(GameObject) || type == typeof(Sprite) || type == typeof(AudioClip)
                || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
        }

        /// <summary>
        /// Fills every null public field of the component whose type is GameObject, a component type,
        /// Sprite or AudioClip, or an array of those (10 elements, or the null elements of a given
        /// array), with blank children under the parent. A script type gets one instance, shared by
        /// every field of that type; its own fields are filled under its object.
        /// </summary>
        public static void Fill(Component component, Transform parent)
        {
            Fill(component, parent, new Dictionary<Type, Component> { { component.GetType(), component } });
        }

        static void Fill(Component component, Transform parent, Dictionary<Type, Component> scripts)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (type.IsArray && Fillable(type.GetElementType()))
                {
                    var array = (Array)field.GetValue(component) ?? Array.CreateInstance(type.GetElementType(), 10);
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) as Object == null)
                            array.SetValue(Blank(type.GetElementType(), field.Name + " " + i, parent, scripts), i);
                    field.SetValue(component, array);
                }
                else if (Fillable(type) && field.GetValue(component) as Object == null)
                    field.SetValue(component, Blank(type, field.Name, parent, scripts));
            }
        }

        static Object Blank(Type type, string name, Transform parent, Dictionary<Type, Component> scripts)
        {
            if (type == typeof(Sprite))
                return new Sprite { name = name };
            if (type == typeof(AudioClip))
                return new AudioClip { name = name };
            bool script = typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Host).Assembly;
            Component shared;
            if (script && scripts.TryGetValue(type, out shared))
                return shared;
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (type == typeof(GameObject))
                return go;
            if (typeof(Transform).IsAssignableFrom(type))
                return go.transform;
            Component component = go.AddComponent(type);
            if (script)
            {
                scripts[type] = component;
                Fill(component, go.transform, scripts);
            }
            return component;
        }
        #endregion

        #region Console
        /// <summary>
        /// Runs frames in real time (60 a second) and, between frames, the commands read from the
        /// input, one a line: `Type.Method [argument]` calls that method on the active component of
        /// that type, as a tap or the device's native code does; `show` prints every shown Text;
        /// `quit`, or the end of the input, ends.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            const float frame = 1f / 60f;
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (true)
            {
                string command;
                while (lines.TryTake(out command))
                {
                    if (command.Trim() == "quit")
                        return;
                    Execute(command, output);
                }
                if (lines.IsCompleted)
                    return;
                Step(frame);
                next += frame;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Runs one console command and writes what it answers.</summary>
        public static void Execute(string command, TextWriter output)
        {
            command = command.Trim();
            if (command.Length == 0)
                return;
            if (command == "show")
            {
                foreach (Text text in FindObjectsOf<Text>())
                    if (text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text))
                        output.WriteLine(text.name + ": " + text.text.Replace("\n", " / "));
                return;
            }
            int space = command.IndexOf(' ');
            string target = space < 0 ? command : command.Substring(0, space);
            string argument = space < 0 ? null : command.Substring(space + 1);
            int dot = target.LastIndexOf('.');
            if (dot < 0)
            {
                output.WriteLine("unknown command: " + command);
                return;
            }
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            MonoBehaviour behaviour = FindObjectsOf<MonoBehaviour>().FirstOrDefault(b => b.enabled && b.GetType().Name == typeName);
            if (behaviour == null)
            {
                output.WriteLine("no active " + typeName);
                return;
            }
            var method = FindMethod(behaviour.GetType(), methodName);
            if (method == null)
            {
                output.WriteLine("no method " + target);
                return;
            }
            var parameters = method.GetParameters();
            var args = parameters.Select((p, i) => i == 0 && argument != null ? Convert(argument, p.ParameterType)
                : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            Call(behaviour, method, args);
        }

        static T[] FindObjectsOf<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

        /// <summary>
        /// Converts a console argument; a drag's argument is its horizontal distance.
        /// </summary>
        static object Convert(string argument, Type type)
        {
            if (type == typeof(PointerEventData))
                return new PointerEventData { delta = new Vector2(float.Parse(argument), 0) };
            if (type.IsEnum)
                return Enum.Parse(type, argument);
            return System.Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
