using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sits on a button and hands NGUI's press events on: a release calls the handlers with true.
/// </summary>
public class GuiEventForwarder : MonoBehaviour
{
    List<Action<bool>> m_ReleasedHandlers = new List<Action<bool>>();

    public void AddReleasedHandler(Action<bool> handler)
    {
        m_ReleasedHandlers.Add(handler);
    }

    void OnPress(bool isPressed)
    {
        if (isPressed == false)
        {
            foreach (Action<bool> handler in m_ReleasedHandlers.ToArray())
            {
                handler(true);
            }
        }
    }
}
