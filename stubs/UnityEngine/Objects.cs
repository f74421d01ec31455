// Stand-in for the Unity engine API: objects, game objects, components, transforms, coroutine
// handles and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int s_NextId;
    internal readonly int id = ++s_NextId;
    internal bool destroyed;
    string m_Name = string.Empty;

    public virtual string name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    // As in the engine, a destroyed object compares equal to null.
    internal static bool IsNull(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => id;
    public override string ToString() => name;

    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
    /// <summary>
    /// Unity also offers an overload that delays destruction by a number of seconds; this stub has
    /// only the immediate form.
    /// </summary>
    public static void Destroy(Object obj) => Engine.Destroy(obj);

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component).gameObject;
        go.transform.root.gameObject.keep = true;
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    // The components of type T on active scene objects, in the order they were made.
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(go => go.live).SelectMany(go => go.components).OfType<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;
    // On a root: kept out of the scene (a prefab, or a copy being built); kept across loads.
    internal bool prefab, keep;
    public int layer;

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = new Transform { m_GameObject = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.m_Parent is null || transform.m_Parent.gameObject.activeInHierarchy);
    internal bool live => !destroyed && activeInHierarchy && !transform.root.gameObject.prefab;

    public void SetActive(bool value)
    {
        if (active != value && !destroyed)
        {
            active = value;
            Engine.SyncTree(this);
        }
    }

    public T AddComponent<T>() where T : Component
    {
        T c = (T)Activator.CreateInstance(typeof(T), true);
        c.m_GameObject = this;
        components.Add(c);
        Engine.Fill(c, 0);
        Engine.Sync(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree().Where(go => includeInactive || go.activeInHierarchy)
        .SelectMany(go => go.components).OfType<T>().ToArray();

    // This object and all below it.
    internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

    // Calls the method of that name, of any access, on each component that has one; an inactive
    // object gets no message.
    public void SendMessage(string methodName, object value = null)
    {
        if (live)
        {
            // With its default options, Unity's SendMessage logs an error when no component has
            // the method. This stub stays silent in that case.
            Array.ForEach(components.ToArray(), c => Engine.Call(c, methodName, value));
        }
    }

    // The active scene object of that name, else null.
    public static GameObject Find(string name) => Engine.objects.Find(go => go.live && go.name == name);
}

public class Component : Object
{
    internal GameObject m_GameObject;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.transform;

    public override string name
    {
        get { return m_GameObject.name; }
        set { m_GameObject.name = value; }
    }

    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    [SerializeField]
    bool m_Enabled = true;

    public bool enabled
    {
        get
        {
            return m_Enabled;
        }
        set
        {
            m_Enabled = value;
            Engine.Sync(this);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    // Awake called, Start called, OnEnable called without a later OnDisable.
    internal bool awoken, started, isOn;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
        {
            routine.done = true;
        }
    }
}

// Position and rotation relative to the parent; scale is left out.
public class Transform : Component
{
    internal Transform m_Parent;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 m_LocalPosition;
    Quaternion m_LocalRotation = Quaternion.identity;

    internal Transform()
    {
    }

    public Vector3 localPosition
    {
        get { return m_LocalPosition; }
        set { m_LocalPosition = value; }
    }

    public Quaternion localRotation
    {
        get { return m_LocalRotation; }
        set { m_LocalRotation = value.Normalized(); }
    }

    public Vector3 position
    {
        get { return m_Parent is null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition; }
        set { m_LocalPosition = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position); }
    }

    public Quaternion rotation
    {
        get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
        set { localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
    }

    public Vector3 eulerAngles
    {
        get { return rotation.eulerAngles; }
        set { rotation = Quaternion.Euler(value); }
    }

    public Vector3 localEulerAngles
    {
        get { return m_LocalRotation.eulerAngles; }
        set { localRotation = Quaternion.Euler(value); }
    }

    public Vector3 right => rotation * Vector3.right;

    public Transform root => m_Parent is null ? this : m_Parent.root;

    // A new parent keeps the world position and rotation.
    public Transform parent
    {
        get
        {
            return m_Parent;
        }
        set
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = value;
            value?.children.Add(this);
            position = pos;
            rotation = rot;
            Engine.SyncTree(gameObject);
        }
    }

    // About the object's own axes.
    public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

    // Along the object's own axes.
    public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

    // Turns forward to the point with no roll, so right stays level.
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        double yaw = Math.Atan2(d.x, d.z), pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
        rotation = d == Vector3.zero ? rotation : Quaternion.Euler((float)(pitch * Mathf.Rad2Deg), (float)(yaw * Mathf.Rad2Deg), 0f);
    }
}

public class YieldInstruction
{
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal Coroutine parent;
    internal int frame, step;
    internal double until;
    internal bool done;
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForFixedUpdate : YieldInstruction
{
}

public sealed class SerializeField : Attribute
{
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height)
    {
    }
}
