// Stand-in for the Unity engine API: the player loop with its messages and coroutines, simulated
// time, Instantiate and Destroy, Input; Engine is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

// The host's part: scenes, prefabs and frames. A frame: Start for new components, FixedUpdate
// steps (each followed by collision messages and WaitForFixedUpdate coroutines), Update,
// coroutines, LateUpdate, then pending Destroy and scene loads.
public static class Engine
{
    public static float frameDelta = 1f / 60f;
    public static bool quit;
    // What the game's messages and coroutines threw; logged and passed over, as the engine does.
    public static readonly List<Exception> exceptions = new List<Exception>();

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<Object> doomed = new List<Object>();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static double now, fixedNow;
    static int frame, fixedSteps;

    // All objects are destroyed, as when the player quits; all else starts over, with PlayerPrefs
    // read from dataPath.
    public static void Reset(string dataPath)
    {
        if (Application.s_DataPath != null && System.IO.Directory.Exists(Application.s_DataPath))
        {
            PlayerPrefs.Save();
        }
        objects.FindAll(go => go.transform.m_Parent is null).ForEach(DestroyNow);
        objects.Clear();
        loads.Clear();
        coroutines.Clear();
        doomed.Clear();
        scenes.Clear();
        exceptions.Clear();
        Physics.contacts.Clear();
        Input.Clear();
        now = fixedNow = frame = fixedSteps = 0;
        frameDelta = 1f / 60f;
        quit = false;
        SetTime(0f, 0f);
        Random.rng = new System.Random(0);
        Screen.width = 1280;
        Screen.height = 720;
        AudioListener.volume = 1f;
        AudioSource.clipAtPointCount = 0;
        TouchScreenKeyboard.current = null;
        Application.lastOpenedURL = null;
        Application.loadedLevelName = string.Empty;
        Application.persistentDataPath = dataPath;
    }

    public static void RegisterScene(string name, Action build) => scenes[name] = build;

    // At once: destroys the scene's objects (not prefabs nor DontDestroyOnLoad ones), builds the new one.
    public static void LoadScene(string name)
    {
        Action build;
        if (!scenes.TryGetValue(name, out build))
        {
            Debug.LogError("Scene '" + name + "' is not registered.");
            return;
        }
        objects.FindAll(go => go.transform.m_Parent is null && !go.prefab && !go.keep).ForEach(DestroyNow);
        Application.loadedLevelName = name;
        build();
    }

    // Kept out of the scene: no message reaches it or its children; Instantiate gives an in-scene copy.
    public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

    public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / frameDelta - 1e-4));

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count && !quit; i++)
        {
            frame++;
            now += frameDelta;
            SetTime((float)now, frameDelta);
            Input.NextFrame();
            for (int pass = 0; pass < 10 && Broadcast("Start"); pass++)
            {
            }
            while (fixedNow + Time.fixedDeltaTime <= now + 1e-7)
            {
                fixedNow += Time.fixedDeltaTime;
                fixedSteps++;
                SetTime((float)fixedNow, Time.fixedDeltaTime);
                Broadcast("FixedUpdate");
                Physics.Step();
                Resume(true);
            }
            SetTime((float)now, frameDelta);
            Broadcast("Update");
            Resume(false);
            Broadcast("LateUpdate");
            Object[] batch = doomed.ToArray();
            doomed.Clear();
            batch.ForEach(DestroyNow);
            foreach (AsyncOperation op in loads.ToArray())
            {
                op.progress += 0.25f;
                if (op.progress > 0.9f)
                {
                    loads.Remove(op);
                    LoadScene(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }
    }

    static void ForEach<T>(this T[] items, Action<T> action) => Array.ForEach(items, action);

    static void SetTime(float time, float delta)
    {
        Time.time = time;
        Time.realtimeSinceStartup = (float)now;
        Time.deltaTime = delta;
    }

    // To the enabled, started components of active scene objects ("Start": those not started yet).
    static bool Broadcast(string message)
    {
        bool start = message == "Start", sent = false;
        foreach (MonoBehaviour b in objects.Where(go => go.live).SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray())
        {
            if (b.isOn && b.started != start)
            {
                b.started = true;
                sent |= Call(b, message, null);
            }
        }
        return sent;
    }

    // Awake once the object is active in the scene, then OnEnable/OnDisable as the component turns
    // on or off; its coroutines stop when the object goes inactive.
    internal static void Sync(Component c)
    {
        MonoBehaviour b = c as MonoBehaviour;
        if (b is null || b.destroyed)
        {
            return;
        }
        if (!b.gameObject.live)
        {
            coroutines.ForEach(co => co.done |= co.owner == b);
        }
        else if (!b.awoken)
        {
            b.awoken = true;
            Call(b, "Awake", null);
        }
        bool on = b.gameObject.live && b.enabled && !b.destroyed;
        if (on != b.isOn)
        {
            b.isOn = on;
            Call(b, on ? "OnEnable" : "OnDisable", null);
        }
    }

    internal static void SyncTree(GameObject go) => go.Tree().SelectMany(g => g.components).ToArray().ForEach(Sync);

    // Calls the method of that name, of any access, with the value if it takes one; an IEnumerator
    // it returns runs as a coroutine.
    internal static bool Call(Component c, string name, object value)
    {
        MethodInfo m;
        if (!methods.TryGetValue((c.GetType(), name), out m))
        {
            for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
            {
                m = Array.Find(t.GetMethods(Declared), mi => mi.Name == name && mi.GetParameters().Length <= 1);
            }
            methods[(c.GetType(), name)] = m;
        }
        try
        {
            if (m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine)
            {
                StartCoroutine((MonoBehaviour)c, routine);
            }
        }
        catch (Exception e)
        {
            Report(e is TargetInvocationException ? e.InnerException : e);
        }
        return m != null;
    }

    static void Report(Exception e)
    {
        exceptions.Add(e);
        Debug.LogException(e);
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (!owner.gameObject.live)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        Coroutine co = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(co);
        Advance(co);
        return co;
    }

    // Runs to the next yield; when it ends, a coroutine waiting for it goes on at once.
    static void Advance(Coroutine co)
    {
        bool more = false;
        try
        {
            more = co.routine.MoveNext();
        }
        catch (Exception e)
        {
            Report(e);
        }
        if (co.done)
        {
            return;
        }
        if (!more)
        {
            co.done = true;
            if (co.parent?.wait == co && !co.parent.done)
            {
                Advance(co.parent);
            }
            return;
        }
        object wait = co.routine.Current;
        if (wait is IEnumerator nested)
        {
            wait = StartCoroutine(co.owner, nested);
        }
        if (wait is Coroutine child)
        {
            wait = child.done ? null : child;
            child.parent = co;
        }
        co.wait = wait;
        co.frame = frame;
        co.step = fixedSteps;
        co.until = now + (wait is WaitForSeconds w ? w.seconds : 0f) - 1e-7;
    }

    static void Resume(bool afterFixedStep)
    {
        coroutines.RemoveAll(c => c.done);
        foreach (Coroutine co in coroutines.ToArray())
        {
            object w = co.wait;
            bool ready = w is WaitForFixedUpdate ? afterFixedStep && fixedSteps > co.step
                : !afterFixedStep && (w is Coroutine child ? child.done
                : w is AsyncOperation op ? op.isDone
                : w is WWW www ? www.isDone
                : co.frame < frame && now >= co.until);
            if (ready && !co.done)
            {
                Advance(co);
            }
        }
    }

    internal static void Destroy(Object obj) => doomed.Add(obj);

    static void DestroyNow(Object obj)
    {
        if (Object.IsNull(obj))
        {
            return;
        }
        if (obj is GameObject go)
        {
            GameObject[] tree = go.Tree().ToArray();
            go.transform.m_Parent?.children.Remove(go.transform);
            tree.SelectMany(g => g.components).ToArray().ForEach(DestroyNow);
            tree.ForEach(g => g.destroyed = true);
            objects.RemoveAll(o => o.destroyed);
            return;
        }
        if (obj is MonoBehaviour b)
        {
            coroutines.ForEach(co => co.done |= co.owner == b);
            if (b.isOn)
            {
                b.isOn = false;
                Call(b, "OnDisable", null);
            }
            if (b.awoken)
            {
                Call(b, "OnDestroy", null);
            }
        }
        if (obj is Component c && !(c is Transform) && !c.gameObject.destroyed)
        {
            c.gameObject.components.Remove(c);
        }
        obj.destroyed = true;
    }

    // Copies the object, children and components with their serialized fields; references into
    // the original point into the copy. Awake and OnEnable come once the whole copy is built.
    internal static Object Clone(Object original)
    {
        GameObject source = original as GameObject ?? (original as Component).gameObject;
        Dictionary<object, object> map = new Dictionary<object, object>();
        GameObject copy = CopyTree(source, null, map);
        copy.name = source.name + "(Clone)";
        copy.transform.m_LocalPosition = source.transform.position;
        copy.transform.localRotation = source.transform.rotation;
        foreach (KeyValuePair<object, object> pair in map)
        {
            if (pair.Key is Component c && !(c is Transform))
            {
                Serialized(c.GetType()).ForEach(f => f.SetValue(pair.Value, CopyValue(f.GetValue(c), map, 0)));
            }
        }
        copy.prefab = false;
        SyncTree(copy);
        return (Object)map[original];
    }

    static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
    {
        GameObject go = new GameObject(source.name) { layer = source.layer, active = source.active, prefab = parent is null };
        map[source] = go;
        map[source.transform] = go.transform;
        go.transform.m_Parent = parent;
        parent?.children.Add(go.transform);
        go.transform.m_LocalPosition = source.transform.localPosition;
        go.transform.localRotation = source.transform.localRotation;
        foreach (Component c in source.components.FindAll(c => !(c is Transform)))
        {
            Component n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.m_GameObject = go;
            go.components.Add(n);
            map[c] = n;
        }
        source.transform.children.ForEach(child => CopyTree(child.gameObject, go.transform, map));
        return go;
    }

    static object CopyValue(object value, Dictionary<object, object> map, int depth)
    {
        object copy;
        if (value is Object o)
        {
            return map.TryGetValue(o, out copy) ? copy : o;
        }
        if (value == null || value is string || value.GetType().IsValueType || depth > 8)
        {
            return value;
        }
        Type type = value.GetType();
        if (value is IList list)
        {
            IList items = (IList)(list is Array array ? array.Clone() : Activator.CreateInstance(type, list));
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = CopyValue(items[i], map, depth + 1);
            }
            return items;
        }
        copy = New(type);
        Serialized(type).ForEach(f => f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1)));
        return copy;
    }

    // As the engine's serializer does: null strings, arrays, lists and [Serializable] classes get empty ones.
    internal static void Fill(object target, int depth)
    {
        foreach (FieldInfo f in Serialized(target.GetType()))
        {
            Type t = f.FieldType;
            object value = f.GetValue(target);
            if (value == null && !typeof(Object).IsAssignableFrom(t))
            {
                value = t == typeof(string) ? string.Empty : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                f.SetValue(target, value);
            }
            if (value != null && depth < 8 && t.IsClass && !t.IsArray && !t.IsGenericType && !(value is string) && !(value is Object))
            {
                Fill(value, depth + 1);
            }
        }
    }

    static object New(Type type) => type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

    // Public or [SerializeField], not readonly nor [NonSerialized], of a type the engine saves.
    static List<FieldInfo> Serialized(Type type)
    {
        List<FieldInfo> list;
        if (!fields.TryGetValue(type, out list))
        {
            list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                list.AddRange(Array.FindAll(t.GetFields(Declared), f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Savable(f.FieldType)));
            }
            fields[type] = list;
        }
        return list;
    }

    static bool Savable(Type t)
    {
        if (t.IsArray || t.IsGenericType)
        {
            return t.IsArray ? t.GetArrayRank() == 1 && Savable(t.GetElementType())
                : t.GetGenericTypeDefinition() == typeof(List<>) && Savable(t.GetGenericArguments()[0]);
        }
        return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    /// <summary>
    /// Unity's realtimeSinceStartup follows the real clock and keeps moving within a frame. In this
    /// stub it is the simulated frame time: it is set at the start of each frame and stays the same
    /// during that frame's fixed steps.
    /// </summary>
    public static float realtimeSinceStartup { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
}

/// <summary>
/// Only a few of Unity's key codes are declared here. The numbers that are given match Unity's.
/// </summary>
public enum KeyCode
{
    None = 0,
    Return = 13,
    Escape = 27,
    Space = 32,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    F1 = 282,
}

// Answers what the host set: axes and buttons are held until changed; a pressed key is down
// during the next frame and up during the frame after.
public static class Input
{
    static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    static readonly HashSet<string> buttons = new HashSet<string>();
    static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

    /// <summary>
    /// An axis that was never set gives 0 in this stub, while Unity throws an ArgumentException for
    /// an axis not set up in its input settings. Unity also smooths keyboard axes over time; this
    /// stub returns the set value as it is.
    /// </summary>
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    /// <summary>
    /// A button that was never set gives false here, while Unity throws an ArgumentException for a
    /// button not set up in its input settings.
    /// </summary>
    public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    public static void SetButton(string buttonName, bool isDown) => _ = isDown ? buttons.Add(buttonName) : buttons.Remove(buttonName);
    public static void PressKey(KeyCode key) => pressed.Add(key);

    internal static void NextFrame()
    {
        up = down;
        down = pressed;
        pressed = new HashSet<KeyCode>();
    }

    internal static void Clear()
    {
        axes.Clear();
        buttons.Clear();
        pressed.Clear();
        down.Clear();
        up.Clear();
    }
}
