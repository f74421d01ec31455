using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game's scripts. It opens the scene its argument
/// names, the garage by default, reads the player's input as lines and prints what the screen
/// shows after each one.
/// </summary>
public static class Program
{
    // The room messages sent before the current line.
    static int sentBefore;

    public static void Main(string[] args)
    {
        string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(dataPath))
        {
            dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".racinggame");
        }
        Engine.Reset(dataPath);
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : Scenes.Garage);
        Engine.RunFrames(2);
        Console.Write(Show());

        string line;
        while (!Engine.quit && null != (line = Console.ReadLine()))
        {
            Console.WriteLine("> " + line);
            sentBefore = null != GooglePlayManager.Instance ? GooglePlayManager.Instance.sentMessages.Count : 0;
            Run(line.Trim());
            Console.Write(Show());
        }
        Engine.Reset(dataPath);
    }

    /// <summary>
    /// Carries out one input line: press NAME, key KEYCODE, axis NAME VALUE, type TEXT,
    /// wait SECONDS or message TEXT.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "press":
                // A touch reaches only a shown widget, as NGUI's does.
                GameObject button = GameObject.Find(arg);
                if (null == button)
                {
                    Console.WriteLine("nothing to press: " + arg);
                    return;
                }
                button.SendMessage("OnPress", true);
                button.SendMessage("OnPress", false);
                Engine.RunFrames(1);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Engine.RunFrames(2);
                break;
            case "axis":
                string[] parts = arg.Split(' ');
                float value = float.Parse(parts[1], CultureInfo.InvariantCulture);
                Input.SetAxis(parts[0], value);
                Input.SetButton(parts[0], value != 0f);
                Engine.RunFrames(1);
                break;
            case "type":
                if (null != TouchScreenKeyboard.current)
                {
                    TouchScreenKeyboard.current.text = arg;
                    TouchScreenKeyboard.current.done = true;
                }
                Engine.RunFrames(1);
                break;
            case "wait":
                Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "message":
                // The other player's message to the room.
                if (null == GooglePlayManager.Instance)
                {
                    Console.WriteLine("no room for: " + arg);
                    return;
                }
                GooglePlayManager.Instance.ReceiveFromOpponent(arg);
                Engine.RunFrames(1);
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
    }

    /// <summary>
    /// What the screen shows: the scene, the open panels, each visible label and, in a race, the
    /// player car's state, the room messages sent during the line, the traffic cars on the road and
    /// the other player's car.
    /// </summary>
    public static string Show()
    {
        StringWriter screen = new StringWriter(CultureInfo.InvariantCulture);
        screen.WriteLine("scene: " + Application.loadedLevelName);
        string panels = string.Empty;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name.EndsWith("Panel"))
            {
                panels += " " + t.name;
            }
        }
        screen.WriteLine("panels:" + panels);
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (!string.IsNullOrEmpty(label.text))
            {
                screen.WriteLine("  " + label.name + ": " + label.text);
            }
        }
        if (null != GameManager.instance && null != GameManager.instance.playerCar)
        {
            RoarCar car = GameManager.instance.playerCar;
            screen.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "race: {0}, {1:0} km/h, gear {2}, rpm {3}, distance {4:0.0}, time {5:0.00}",
                GameManager.instance.getAI(), car.Kmh, car.Gear, car.RPM, car.Distance, car.RunningTime));
            if (null != GooglePlayManager.Instance)
            {
                // The room messages sent during the line: each kind once, with its count and the last.
                foreach (IGrouping<string, string> kind in GooglePlayManager.Instance.sentMessages.Skip(sentBefore).GroupBy(m => m.Split(';')[0]))
                {
                    screen.WriteLine("  sent: {0} x{1}, last {2}", kind.Key, kind.Count(), kind.Last());
                }
            }
            screen.WriteLine("  traffic:" + string.Concat(UnityEngine.Object.FindObjectsOfType<CarAI>().Select(ai => " " + ai.name)));
            RtmPlayerSync other = UnityEngine.Object.FindObjectOfType<RtmPlayerSync>();
            if (null != other)
            {
                Vector3 pos = other.transform.position;
                screen.WriteLine(string.Format(CultureInfo.InvariantCulture, "  other player: {0} at ({1:0.0}, {2:0.0}, {3:0.0})",
                    other.name, pos.x, pos.y, pos.z));
            }
        }
        VehicleSystem.VehicleController rig = UnityEngine.Object.FindObjectOfType<VehicleSystem.VehicleController>();
        if (null != rig)
        {
            Camera view = Array.Find(rig.cameras, c => c.enabled);
            screen.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "vehicle: {0:0} km/h, rear torque {1:0}, front steer {2:0.0}, brake light {3:0.0}, camera {4} fov {5:0.0}, engine pitch {6:0.00}",
                rig.GetComponent<Rigidbody>().velocity.magnitude * 3.6f, rig.wheel_RR.motorTorque, rig.wheel_LF.steerAngle,
                rig.brakeIntensity.a, view.name, view.fieldOfView, rig.GetComponent<AudioSource>().pitch));
        }
        return screen.ToString();
    }
}
