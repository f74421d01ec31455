// Stand-in for the Unity engine API: physics with a plain step for bodies on WheelColliders (no
// suspension, no grip); other bodies are not integrated. Colliders are axis-aligned boxes around
// their transform's position; Raycast and the collision messages use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody : Component
{
    public Vector3 velocity;
    public Vector3 centerOfMass;
    public bool isKinematic;
    public float mass = 1f;
}

// A box of the given size around its transform's position plus center; rotation is left out.
public class Collider : Behaviour
{
    public Vector3 size = Vector3.one;
    public Vector3 center;
    public bool isTrigger;

    // The Rigidbody on its object or the nearest parent with one.
    public Rigidbody attachedRigidbody => Body(transform);

    static Rigidbody Body(Transform t) => t is null ? null : t.GetComponent<Rigidbody>() ?? Body(t.m_Parent);

    internal Vector3 min => transform.position + center - size * 0.5f;
    internal Vector3 max => transform.position + center + size * 0.5f;
}

public class WheelCollider : Behaviour
{
    public float motorTorque;
    public float brakeTorque;
    public float steerAngle;
    public float radius = 0.5f;

    // Its transform's pose, turned by its steer.
    public void GetWorldPose(out Vector3 pos, out Quaternion quat)
    {
        pos = transform.position;
        quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
    }
}

public struct RaycastHit
{
    public Vector3 point;
    public float distance;
    public Collider collider;
}

public class Collision
{
    public Collision(Collider other)
    {
        collider = other;
    }

    public Collider collider { get; }

    // The other object: the one with its Rigidbody, else the collider's.
    public GameObject gameObject => collider.attachedRigidbody?.gameObject ?? collider.gameObject;
}

public static class Physics
{
    const int DefaultRaycastLayers = ~(1 << 2);
    internal static HashSet<long> contacts = new HashSet<long>();

    static List<Collider> Colliders(int layerMask) => Engine.objects.Where(go => go.live && (layerMask & 1 << go.layer) != 0)
        .SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToList();

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        RaycastHit hit;
        return Raycast(origin, direction, out hit, maxDistance, layerMask);
    }

    // The nearest box the ray enters within maxDistance; a box the ray starts inside is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        hitInfo = new RaycastHit();
        Vector3 d = direction.normalized;
        float best = maxDistance;
        foreach (Collider col in d == Vector3.zero ? new List<Collider>() : Colliders(layerMask))
        {
            Vector3 lo = col.min, hi = col.max;
            float near = 0f, far = best;
            bool inside = true, miss = false;
            for (int k = 0; k < 3 && !miss; k++)
            {
                float o = origin[k], t1 = (lo[k] - o) / d[k], t2 = (hi[k] - o) / d[k];
                inside &= o > lo[k] && o < hi[k];
                // Along an axis the ray doesn't move on, t1 and t2 are infinite: both of one sign
                // when the origin lies outside the slab.
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                miss = near > far || float.IsNaN(t1) || float.IsNaN(t2);
            }
            if (!miss && !inside)
            {
                best = near;
                hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = col };
            }
        }
        return hitInfo.collider is not null;
    }

    // After each fixed step: the bodies on WheelColliders move; then, when two enabled colliders,
    // one with a Rigidbody, begin to overlap, both objects get OnTriggerEnter (if one is a trigger)
    // or OnCollisionEnter.
    internal static void Step()
    {
        foreach (Rigidbody body in Engine.objects.Where(go => go.live).SelectMany(go => go.components).OfType<Rigidbody>().ToList())
        {
            Drive(body, body.GetComponentsInChildren<WheelCollider>());
        }
        List<Collider> all = Colliders(-1);
        HashSet<long> touching = new HashSet<long>();
        List<Collider[]> began = new List<Collider[]>();
        for (int i = 0; i < all.Count; i++)
        {
            for (int j = i + 1; j < all.Count; j++)
            {
                Collider a = all[i], b = all[j];
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if ((ra is null && rb is null) || ra == rb || !Overlap(a, b))
                {
                    continue;
                }
                long key = (long)Math.Min(a.id, b.id) << 32 | (long)Math.Max(a.id, b.id);
                touching.Add(key);
                if (!contacts.Contains(key))
                {
                    began.Add(new[] { a, b, b, a });
                }
            }
        }
        contacts = touching;
        foreach (Collider[] pair in began)
        {
            for (int k = 0; k < 4; k += 2)
            {
                bool trigger = pair[0].isTrigger || pair[1].isTrigger;
                Send(pair[k], trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)pair[k + 1] : new Collision(pair[k + 1]));
            }
        }
    }

    // A body that is not kinematic, on wheels: their motor torque over their radius and the body's
    // mass speeds it along its forward axis, their brake torque slows it down to a stop; the front
    // wheels' steer turns it and its velocity by speed × tan(steer) / wheelbase; the velocity
    // moves it.
    static void Drive(Rigidbody body, WheelCollider[] wheels)
    {
        if (body.isKinematic || wheels.Length == 0)
        {
            return;
        }
        Transform t = body.transform;
        Quaternion toLocal = Quaternion.Inverse(t.rotation);
        float dt = Time.fixedDeltaTime, along = (toLocal * body.velocity).z;
        float speed = along + wheels.Sum(w => w.motorTorque / w.radius) / body.mass * dt;
        float brake = wheels.Sum(w => w.brakeTorque / w.radius) / body.mass * dt;
        speed = speed > 0f ? Math.Max(speed - brake, 0f) : Math.Min(speed + brake, 0f);
        float[] z = wheels.Select(w => (toLocal * (w.transform.position - t.position)).z).ToArray();
        double steer = wheels.Where((w, i) => z[i] == z.Max()).Average(w => w.steerAngle) * Mathf.Deg2Rad;
        Quaternion turn = Quaternion.AngleAxis((float)(speed * Math.Tan(steer) / (z.Max() - z.Min()) * dt) * Mathf.Rad2Deg, t.rotation * Vector3.up);
        body.velocity = turn * (body.velocity + t.rotation * Vector3.forward * (speed - along));
        t.rotation = turn * t.rotation;
        t.position += body.velocity * dt;
    }

    static bool Overlap(Collider a, Collider b)
    {
        Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
        return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
    }

    // To the collider's object and, if another, its Rigidbody's.
    static void Send(Collider self, string message, object arg)
    {
        self.gameObject.SendMessage(message, arg);
        GameObject body = self.attachedRigidbody?.gameObject;
        if (body is not null && body != self.gameObject)
        {
            body.SendMessage(message, arg);
        }
    }
}
