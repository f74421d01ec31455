// Stand-in for NGUI, the UI widget package: widgets keep the values the game sets; nothing is
// drawn. A touch reaches a widget's object as SendMessage("OnPress", true), then ("OnPress", false).
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public Color color = Color.white;
    public string spriteName = string.Empty;
    public int width;
}

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public static class NGUITools
{
    /// <summary>The screen size in pixels.</summary>
    public static Vector2 screenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }
}
