using UnityEngine;
using System.Globalization;

/// <summary>
/// Sync state of the other player's car in a multiplayer race: its position, flags and steering
/// handle come from the room's state messages.
/// </summary>
public class RtmPlayerSync : MonoBehaviour
{
    public enum Flag
    {
        crash,
        club,
        boost
    }

    private int flags;
    private float handle;

    public bool GetFlag(Flag flag)
    {
        return (flags & (1 << (int)flag)) != 0;
    }

    public float GetHandle()
    {
        return handle;
    }

    /// <summary>
    /// Takes the fields of "state;carName;x;y;z;crash;club;boost;handle".
    /// </summary>
    public void Receive(string[] fields)
    {
        transform.position = new Vector3(Parse(fields[2]), Parse(fields[3]), Parse(fields[4]));
        flags = 0;
        for (int i = 0; i < 3; i++)
        {
            if (fields[5 + i] == "1")
            {
                flags |= 1 << i;
            }
        }
        handle = Parse(fields[8]);
    }

    static float Parse(string text)
    {
        float value;
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }
}
