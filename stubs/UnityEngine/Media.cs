// Stand-in for the Unity engine API: audio and rendering. Nothing is heard or drawn; the
// components keep what the game sets.
using System.Collections.Generic;

namespace UnityEngine;

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    // Plays made with PlayClipAtPoint, for the host.
    public static int clipAtPointCount;

    public AudioClip clip;
    public float pitch = 1f;
    public float volume = 1f;
    public float spatialBlend;
    public bool loop;

    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => clipAtPointCount++;
}

public class AudioListener : Behaviour
{
    public static float volume = 1f;
}

public class Material : Object
{
    readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
    readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

    public Material()
    {
    }

    public Material(Material source)
    {
        name = source.name + " (Instance)";
        m_Floats = new Dictionary<string, float>(source.m_Floats);
        m_Colors = new Dictionary<string, Color>(source.m_Colors);
    }

    public void SetFloat(string name, float value) => m_Floats[name] = value;
    public float GetFloat(string name) => m_Floats.GetValueOrDefault(name);
    public void SetColor(string name, Color value) => m_Colors[name] = value;
    public Color GetColor(string name) => m_Colors.GetValueOrDefault(name);
}

// materials and material are the renderer's own copies of the materials it was given, made on
// first access; materials set on it directly are its own.
public class Renderer : Behaviour
{
    [SerializeField]
    Material[] m_Materials = { new Material() };
    bool m_Own;

    public Material material => materials[0];

    public Material[] materials
    {
        get
        {
            if (!m_Own)
            {
                m_Materials = System.Array.ConvertAll(m_Materials, m => new Material(m));
                m_Own = true;
            }
            return (Material[])m_Materials.Clone();
        }
        set
        {
            m_Materials = (Material[])value.Clone();
            m_Own = true;
        }
    }
}

public class LensFlare : Behaviour
{
    public float brightness = 1f;
    public Color color = Color.white;
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    public int cullingMask = -1;
}
