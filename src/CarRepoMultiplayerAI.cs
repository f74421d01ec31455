/*
 * Scene-wide list of car prefabs that spawnCar instantiates by index. Awake stores the latest
 * instance in a static field; spawnCar returns null when there is no instance or the index is out
 * of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarRepoMultiplayerAI : MonoBehaviour
{
    public List<GameObject> cars;

    private static CarRepoMultiplayerAI instance;

    private static void setInstance(CarRepoMultiplayerAI ins)
    {
        instance = ins;
    }

    public static CarRepoMultiplayerAI getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        setInstance(this);
    }

    public static GameObject spawnCar(int num)
    {
        if (null == getInstance())
        {
            return null;
        }
        if (num >= 0 && num < getInstance().cars.Count)
        {
            return Instantiate(getInstance().cars[num]);
        }
        return null;
    }
}
